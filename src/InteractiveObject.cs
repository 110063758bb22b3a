using UnityEngine;

/// <summary>
/// Something the player can use: while a character's interact hitbox touches this object, the
/// character is told every physics step, so its Interact reaches OnInteract.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
    public string hoverText;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnInteract(Character character)
    {
    }

    public virtual void OnInteract()
    {
    }

    /// <summary>
    /// Flag 0 of this object's PersistantObject.
    /// </summary>
    protected FLAGSTATE GetPersistantOjbect()
    {
        return GetComponent<PersistantObject>().GetFlag(0);
    }

    void OnTriggerStay(Collider other)
    {
        // Characters clear onInteractive each FixedUpdate, so this keeps it set only while touching.
        Character character = Player.instance.GetComponent<Character>();
        if (character.interactHitbox == other.transform)
        {
            character.OnInteractCollide(this);
        }
    }
}
