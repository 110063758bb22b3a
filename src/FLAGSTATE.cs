/// <summary>
/// The answer of GameManager.GetFlag: UNSET for a flag never written.
/// </summary>
public enum FLAGSTATE
{
    UNSET,
    FALSE,
    TRUE
}
