using UnityEngine;

/// <summary>
/// The in-game HUD: the hover text of the object the player can use, and the lock-on marker.
/// </summary>
public class GameUIController : MonoBehaviour
{
    public static GameUIController instance;
    public string HoverText = string.Empty;
    public Transform LockTarget;

    void Awake()
    {
        instance = this;
    }

    public void SetHoverText(string text)
    {
        HoverText = text;
    }

    void Update()
    {
        // The prompt shows only while the player touches something it can use: OnInteractCollide
        // sets onInteractive and the text again every physics step.
        if (!Player.instance.GetComponent<Character>().onInteractive)
        {
            HoverText = string.Empty;
        }
    }

    void LateUpdate()
    {
        // The marker sits on the player's locked target and hides while nothing is locked.
        LockOnTarget lockOn = Player.instance.GetComponent<LockOnTarget>();
        bool locked = lockOn.targetting && lockOn.currentTarget != null;
        LockTarget.gameObject.SetActive(locked);
        if (locked)
        {
            LockTarget.position = lockOn.GetTargetCenter();
        }
    }
}
