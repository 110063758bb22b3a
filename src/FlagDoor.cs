/// <summary>
/// A door whose openness follows GetActiveState, which combines an optional key count, the
/// boss-fight state, ActivateFlags and DeactivateFlags. With OpenWhenNear false, Start snaps to the
/// settled pose, and Update plays the open or close transition and sound when the state changes.
/// Opened records which way it last went. With OpenWhenNear true, the trigger handlers open and
/// close it as the player enters and leaves, except during cutscenes. OnInteract does nothing, so
/// using the door never opens it.
/// </summary>
public class FlagDoor : InteractiveObject
{
    public override void Start()
    {
        if (!this.OpenWhenNear)
        {
            if (this.GetActiveState())
            {
                // When ToggleCollisionObject is false, this class never changes whether
                // CollisionObject blocks.
                if (this.ToggleCollisionObject)
                {
                    this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
                }
                this.Opened = true;

                // The settled OpenedAnimation is used here rather than OpenAnimation, so a door
                // already open at load shows no transition and plays no sound.
                base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenedAnimation);
            }
            else
            {
                base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.ClosedAnimation);
                this.Opened = false;
            }
        }
    }

    public override void OnInteract(Character character)
    {
    }

    public override void Update()
    {
        if (!this.OpenWhenNear)
        {
            if (this.GetActiveState())
            {
                // Checking Opened makes Update act on changes only, so the transition and sound
                // fire once rather than every frame.
                if (!this.Opened)
                {
                    if (this.ToggleCollisionObject)
                    {
                        this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
                    }
                    if (!this.Opened)
                    {
                        base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
                        if (this.OpenSound != null)
                        {
                            this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.OpenSound);
                        }
                        this.Opened = true;
                    }
                }
            }
            else if (this.Opened)
            {
                if (this.ToggleCollisionObject)
                {
                    this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = true;
                }
                if (this.Opened)
                {
                    base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.CloseAnimation);
                    if (this.CloseSound != null)
                    {
                        this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.CloseSound);
                    }
                    this.Opened = false;
                }
            }
        }
        // The text is set only here, while inactive; this method never changes it back.
        if (!this.GetActiveState())
        {
            this.hoverText = "Requires Keycard";
        }
    }

    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        if (this.OpenWhenNear && other.tag == "Player" && !GameManager.InCutscene && this.GetActiveState())
        {
            if (this.ToggleCollisionObject)
            {
                this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            }
            // The animation plays on every qualifying entry, but the sound and Opened change only
            // when not already Opened.
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
            if (!this.Opened && this.OpenSound != null)
            {
                this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.OpenSound);
                this.Opened = true;
            }
        }
    }

    private void OnTriggerExit(UnityEngine.Collider other)
    {
        // An exit during a cutscene, or while inactive, leaves the door open.
        if (this.OpenWhenNear && other.tag == "Player" && !GameManager.InCutscene && this.GetActiveState())
        {
            if (this.ToggleCollisionObject)
            {
                this.CollisionObject.gameObject.GetComponent<UnityEngine.Collider>().enabled = true;
            }
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.CloseAnimation);
            if (this.Opened && this.CloseSound != null)
            {
                this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.CloseSound);
                this.Opened = false;
            }
        }
    }

    public bool GetActiveState()
    {
        bool result = true;
        // A Key of -1 means no key is needed; otherwise the player must hold at least one of
        // keys[Key]. For example, Key 2 with keys[2] at 0 locks the door.
        if (this.Key != -1 && Player.instance.GetComponent<Player>().keys[this.Key] <= 0)
        {
            result = false;
        }
        // Any boss fight locks the door regardless of flags or keys.
        if (GameManager.InBossFight)
        {
            result = false;
        }
        // Every ActivateFlags entry must be set; an empty array imposes no condition.
        foreach (GlobalFlag flag in this.ActivateFlags)
        {
            if (!GameManager.GetGlobalFlag(flag))
            {
                result = false;
            }
        }
        if (result)
        {
            // Any set DeactivateFlags entry locks the door. For example, with ActivateFlags {A}
            // and DeactivateFlags {B}, setting A opens it and then setting B closes it again.
            foreach (GlobalFlag flag in this.DeactivateFlags)
            {
                if (GameManager.GetGlobalFlag(flag))
                {
                    result = false;
                }
            }
        }
        return result;
    }

    public GlobalFlag[] ActivateFlags; public GlobalFlag[] DeactivateFlags;
    public string OpenAnimation;
    public string CloseAnimation;
    public UnityEngine.AudioClip OpenSound;
    public UnityEngine.AudioClip CloseSound;
    public bool OpenWhenNear;
    public bool ToggleCollisionObject;
    public UnityEngine.Transform CollisionObject;
    public bool Opened;
    public string OpenedAnimation = "Opened";
    public string ClosedAnimation = "Closed";
    public int Key = -1;
}
