/*
 * On the player's first frame inside the bounds, it sends the reset point's position to the player
 * and sets the HallucinationManager flag.
 */
using UnityEngine;

public class MysteriousInTrigger : CenterPointTrigger {
    public Transform ResetPosition;

    public override void Enter()
    {
        base.Enter();
        Player.instance.gameObject.SendMessage("SetInMysteriousPlace", ResetPosition.transform.position);
        HallucinationManager.InMysteriousPlace = true;
    }

    public void SetResetPosition(Transform p)
    {
        ResetPosition = p;
    }
}
