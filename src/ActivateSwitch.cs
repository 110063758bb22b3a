/// <summary>
/// A switch that can be thrown only once, which keeps its on/off state in flag 0 of the linked
/// PersistantObject. Start reads that flag to show the up or down pose and sets the hover text to
/// match. The first interaction sets the flag and plays the change animation. It also sends
/// "OnInteract" to the PersistantObject's GameObject and enables ActivateObject. Once flagState is
/// true, further interactions do nothing.
/// </summary>
public class ActivateSwitch : InteractiveObject
{
    public PersistantObject PO;
    private bool flagState;
    public UnityEngine.GameObject ActivateObject;
    public string OpenAnimation = "SwitchChangeDown";
    public string DownAnimation = "SwitchDown";
    public string UpAnimation = "SwitchUp";

    public override void Start()
    {
        base.Start();
        // flagState caches the saved flag, so OnInteract acts only while it is false.
        this.flagState = this.PO.GetFlag(0) == FLAGSTATE.TRUE;

        if (!this.flagState)
        {
            base.GetComponent<UnityEngine.Animator>().Play(this.UpAnimation);
            this.hoverText = "Activate";
        }
        else
        {
            base.GetComponent<UnityEngine.Animator>().Play(this.DownAnimation);
            this.hoverText = string.Empty;
        }
    }

    public override void OnInteract(Character character)
    {
        // The Character argument is ignored; both overloads share one path.
        this.OnInteract();
    }

    public override void OnInteract()
    {
        if (!this.flagState)
        {
            this.PO.SetFlag(0, true);
            base.GetComponent<UnityEngine.Animator>().Play(this.OpenAnimation);
            this.flagState = true;
            this.PO.gameObject.SendMessage("OnInteract");
            if (this.ActivateObject != null)
            {
                this.ActivateObject.SetActive(true);
            }
            this.hoverText = string.Empty;
        }
    }
}
