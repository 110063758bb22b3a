using UnityEngine;

/// <summary>
/// A cutscene plays while its object is active, and GameManager.InCutscene holds as long.
/// </summary>
public class Cutscene : MonoBehaviour
{
    void OnEnable()
    {
        GameManager.InCutscene = true;
    }

    void OnDisable()
    {
        GameManager.InCutscene = false;
    }
}
