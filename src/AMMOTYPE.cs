/// <summary>
/// Kinds of ammunition; each indexes its slot in Inventory.Ammo.
/// </summary>
public enum AMMOTYPE
{
    PISTOL
}
