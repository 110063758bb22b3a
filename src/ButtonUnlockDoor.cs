/*
 * A door that opens when flag 0 of its PersistantObject is TRUE, in one of two modes. With
 * OpenWhenNear false, Start and every Update force it open as soon as the flag is set, with no
 * sound. With OpenWhenNear true, it opens when the player enters its trigger and closes when they
 * leave, and only while the flag is set. Opening disables the collider on CollisionObject. Opened
 * tracks which sound was last played, so each plays once per change.
 */
using UnityEngine;

public class ButtonUnlockDoor : InteractiveObject
{
    public override void Start()
    {
        // PO is taken from this GameObject, replacing any inspector value; GetActiveState reads
        // it.
        this.PO = this.GetComponent<PersistantObject>();
        if (!this.OpenWhenNear && this.GetActiveState())
        {
            this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
        }
    }

    public override void OnInteract(Character character)
    {
        // PlayerInZone is set only by the trigger handlers, which require OpenWhenNear, so this
        // path acts only in that mode.
        if (this.PlayerInZone && this.GetActiveState())
        {
            this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
            if (!this.Opened && this.OpenSound != null)
            {
                this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.OpenSound);
                this.Opened = true;
            }
        }
    }

    public override void Update()
    {
        // Reasserted every frame, so the door opens as soon as the flag is set elsewhere.
        if (!this.OpenWhenNear && this.GetActiveState())
        {
            this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
        }
        if (this.PlayerInZone && this.GetActiveState())
        {
            this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            // The animation and sound play here only on the first opening with an OpenSound
            // assigned; otherwise OnTriggerEnter has already played the animation.
            if (!this.Opened && this.OpenSound != null)
            {
                base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
                this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.OpenSound);
                this.Opened = true;
            }
        }
    }

    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (this.OpenWhenNear && other.tag == "Player")
        {
            this.PlayerInZone = true;
            // If the flag is not set, the zone is still recorded, and Update opens the door once
            // the flag is set.
            if (this.GetActiveState())
            {
                this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
                base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
                if (!this.Opened && this.OpenSound != null)
                {
                    this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.OpenSound);
                    this.Opened = true;
                }
            }
        }
    }

    private void OnTriggerExit(UnityEngine.Collider other)
    {
        if (this.OpenWhenNear && other.tag == "Player")
        {
            this.PlayerInZone = false;
            // A locked door is left as it is on exit.
            if (this.GetActiveState())
            {
                this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = true;
                base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.CloseAnimation);
                // Opened resets only when a CloseSound is assigned, so without one the open sound
                // plays only on the first entry.
                if (this.Opened && this.CloseSound != null)
                {
                    this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.CloseSound);
                    this.Opened = false;
                }
            }
        }
    }

    public bool GetActiveState()
    {
        // Any FLAGSTATE other than TRUE counts as locked.
        return this.PO.GetFlag(0) == FLAGSTATE.TRUE;
    }

    public GlobalFlag[] ActivateFlags; public GlobalFlag[] DeactivateFlags; public string OpenAnimation; public string CloseAnimation; public UnityEngine.AudioClip OpenSound; public UnityEngine.AudioClip CloseSound;
    public bool OpenWhenNear;
    public UnityEngine.Transform CollisionObject; public PersistantObject PO;
    public bool PlayerInZone;
    public bool Opened;
}
