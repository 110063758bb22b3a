/// <summary>
/// A gate that blocks passage while its Target is alive and active, and opens once the Target is
/// gone or dying. Start jumps straight to the open pose when GetPersistantOjbect returns TRUE.
/// Update then re-derives the state from Target on every frame, so that opening pose holds only
/// while the Target condition also says open.
/// </summary>
public class BossGate : InteractiveObject
{
    public override void Start()
    {
        base.Start();
        if (this.GetPersistantOjbect() == FLAGSTATE.TRUE)
        {
            // Disabling the collider is what lets characters through; the animation only shows it.
            base.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
        }
    }

    public override void Update()
    {
        base.Update();
        // A null or deactivated Target counts as defeated, so a gate with no Target assigned stays
        // open. Its collider tells whether it is shut, so each sound plays once, as the gate moves.
        bool shut = base.gameObject.GetComponent<UnityEngine.Collider>().enabled;
        if (this.Target == null || !this.Target.gameObject.activeInHierarchy || this.Target.State == AIController.STATE.DYING)
        {
            base.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
            if (shut) this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.OpenSound);
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.OpenAnimation);
        }
        else if (this.Target.State != AIController.STATE.DYING)
        {
            // Enabling the collider blocks the way again and marks the gate as shut for the next
            // frame's sound check.
            base.gameObject.GetComponent<UnityEngine.Collider>().enabled = true;
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.CloseAnimation);
            if (!shut) this.GetComponent<UnityEngine.AudioSource>().PlayOneShot(this.CloseSound);
            base.gameObject.GetComponentInChildren<UnityEngine.Animator>().Play(this.CloseAnimation);
        }
    }

    public AIController Target;
    public string OpenAnimation = "Open";
    public string CloseAnimation = "Close";
    public UnityEngine.AudioClip OpenSound;
    public UnityEngine.AudioClip CloseSound;
}
