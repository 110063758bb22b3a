using UnityEngine;

/// <summary>
/// The HUD's energy bar.
/// </summary>
public class EnergyBar : MonoBehaviour
{
    public static EnergyBar instance;

    void Awake()
    {
        instance = this;
    }
}
