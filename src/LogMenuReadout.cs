using UnityEngine;

/// <summary>
/// The log menu: shows the player's status text and pauses the game while open. The same
/// button that opened it closes it.
/// </summary>
public class LogMenuReadout : MonoBehaviour
{
    public static LogMenuReadout Instance;
    public string CloseButton = "Inventory";
    public bool Open;
    public string Text = string.Empty;
    private bool justOpened;
    Rewired.Player p;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        p = Rewired.ReInput.players.GetPlayer(0);
    }

    public void OpenMenu()
    {
        Text = Player.instance.GetComponent<Character>().GenerateStatusText();
        Open = true;
        justOpened = true;
        GameManager.InMenu = true;
    }

    public void CloseMenu()
    {
        Open = false;
        GameManager.InMenu = false;
    }

    void Update()
    {
        // The press that opened the menu must not close it in the same frame.
        if (Open && !justOpened && p.GetButtonDown(CloseButton))
        {
            CloseMenu();
        }
        justOpened = false;
    }
}
