using UnityEngine;

/// <summary>
/// Something a character can pick up and throw. Interacting hands it to the character, which
/// carries it HoldHeight above itself; the throw (MakeProjectile) lets go and sends it off with
/// the given velocity through its Rigidbody.
/// </summary>
public class HoldableObject : InteractiveObject
{
    public float HoldHeight = 2.5f;
    Character holder;

    public override void OnInteract(Character character)
    {
        holder = character;
        character.SetHolding(transform);
        GetComponent<Rigidbody>().isKinematic = true;
    }

    void LateUpdate()
    {
        if (holder != null)
        {
            transform.position = holder.transform.position + holder.transform.up * HoldHeight;
        }
    }

    void MakeProjectile(Vector3 velocity)
    {
        holder = null;
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.velocity = velocity;
    }
}
