/// <summary>
/// A button that, pressed while ComboSystem is idle, starts Attack.
/// </summary>
[System.Serializable]
public class ComboStarter
{
    public string InputButton;
    public AttackInfo Attack;
}
