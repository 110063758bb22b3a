/*
 * On Enter, tells the player it has left the mysterious place and clears HallucinationManager's
 * flag.
 */
using UnityEngine;

public class MysteriousOutTrigger : CenterPointTrigger
{

    public override void Enter()
    {
        Player.instance.gameObject.SendMessage("SetOutMysteriousPlace");
        HallucinationManager.InMysteriousPlace = false;
    }

}
