/*
 * Scrolls a credits panel by moving its anchors from StartY to EndY over ScrollTime seconds.
 * Afterwards it returns to the Scene level on player 0's Select press, or after EndTimer more
 * seconds. Pressing Select during the scroll jumps straight to the end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsScreen : MonoBehaviour
{
    private float Timer;
    float MaxEndTimer;
    public float ScrollTime = 16;
    public RectTransform rect;
    public AudioSource audioSrc;
    public float EndY;
    public float EndTimer = 2;
    public string Scene = "Start Screen";
    public float StartY = -2.5f;
    public float SizeY = 2.5f;
    Rewired.Player p;
    public static string DialogueSelect = "Select";

    void Start()
    {
        Timer = ScrollTime;
        MaxEndTimer = EndTimer;
        p = Rewired.ReInput.players.GetPlayer(0);


    }

    // Update is called once per frame
    void Update()
    {
        if (Timer > 0f)
        {
            Timer -= Time.deltaTime;
            if (p.GetButtonDown(DialogueSelect))
            {
                Timer = 0;
            }
        }
        else
        {
            if (p.GetButtonDown(DialogueSelect))
            {
                GameManager.GoToLevel(Scene);
            }
            MaxEndTimer -= Time.deltaTime;
            if (MaxEndTimer < 0f)
            {
                GameManager.GoToLevel(Scene);
            }
        }
        // Progress is 1 - Timer/ScrollTime: with ScrollTime 16 and 4 seconds left, the anchors sit
        // 0.75 of the way, and the top anchor stays SizeY above the bottom one.
        rect.anchorMin = Vector2.Lerp(new Vector2(0, StartY), new Vector2(0, EndY), 1f - (Timer / ScrollTime));
        rect.anchorMax = Vector2.Lerp(new Vector2(1, StartY + SizeY), new Vector2(1, EndY + SizeY), 1f - (Timer / ScrollTime));
    }

}
