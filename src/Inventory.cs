using UnityEngine;

/// <summary>
/// Ammunition carried, one count per AMMOTYPE.
/// </summary>
public class Inventory : MonoBehaviour
{
    public int[] Ammo = new int[System.Enum.GetValues(typeof(AMMOTYPE)).Length];

    public void AddAmmo(AMMOTYPE type, int amount)
    {
        Ammo[(int)type] += amount;
    }
}
