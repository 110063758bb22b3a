/*
 * Builds a sequence that runs only while the target is in sight: a jump animation, a turn to face
 * the target, a short pause, a run telegraph, then a charge lasting ChargeTime seconds before
 * waiting to stop.
 */
using UnityEngine;

public class ChargeBeast : AIController
{
    public float ChargeTime = 3f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine turnToPlayer = new Routine(RoutineType.SEQUENCE);
        root.Add(turnToPlayer);
        turnToPlayer.AddCondition(new CheckLineOfSight());
        turnToPlayer.Add(new SetAnimation(.25f, "Jump"));
        turnToPlayer.Add(new TurnTowards(target.transform, .5f, 360));
        turnToPlayer.Add(new Timer(.3f));
        turnToPlayer.Add(new SetAnimation(.5f, "RunTelegraph"));
        turnToPlayer.Add(new Charge(target.transform, ChargeTime));
        turnToPlayer.Add(new WaitUntilStopped());
    }
}
