using UnityEngine;

/// <summary>
/// Way in to the Gun on the same object for scripts that aim from DefaultSource; it holds no gun
/// of its own, so a shot through it fires that Gun's CurrentGun.
/// </summary>
public class WeaponSwitcher : MonoBehaviour
{
    public Transform DefaultSource;

    public GunData CurrentGun
    {
        get { return GetComponent<Gun>().CurrentGun; }
    }

    public bool AttackInProgress()
    {
        return GetComponent<Gun>().AttackInProgress();
    }

    public void Attack(Vector3 direction, int AttackIndex)
    {
        GetComponent<Gun>().Attack(direction, AttackIndex);
    }
}
