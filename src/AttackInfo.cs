/// <summary>
/// One attack as the inspector holds it: its shot patterns, volleys, telegraph and cooldown, and
/// the attacks (indices into AttackPattern.Attacks) that may follow it.
/// </summary>
[System.Serializable]
public class AttackInfo
{
    public ShotPattern[] ShotPatterns;
    public int[] NextAttack;

    public float AttackRate;
    public float AttackTimer;
    public float ComboTimer;
    public float TelegraphTimer;

    public int VolleyAmt = 1;
    public int VolleyCounter;
    public float VolleyRate;
    public float VolleyTimer;

    public string AttackAnimation;
    public bool FreezeMovement;
}
