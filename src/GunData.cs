/// <summary>
/// One gun as the inspector holds it: clip, reload timer, primary and secondary attacks, and the
/// ammunition it takes.
/// </summary>
[System.Serializable]
public class GunData
{
    public Meter clip;
    public Meter reloadTime;
    public bool AutoFire;
    public bool PointGun;
    public AMMOTYPE AmmoType;

    public AttackInfo Attack;
    public AttackInfo SecondaryAttack;
}
