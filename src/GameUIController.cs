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
}
