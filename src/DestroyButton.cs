/// <summary>
/// On destruction, sends "OnInteract" to target before running the base destruction.
/// </summary>
public class DestroyButton : ObjectBase
{
    public override void Destruction()
    {
        this.target.SendMessage("OnInteract");
        base.Destruction();
    }

    public UnityEngine.Transform target;
}
