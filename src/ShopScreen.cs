using UnityEngine;

/// <summary>
/// A shop opened for one character, selling against its Inventory.
/// </summary>
public class ShopScreen : MonoBehaviour
{
    public Inventory Customer;

    public void SetCharacter(Inventory inventory)
    {
        Customer = inventory;
    }
}
