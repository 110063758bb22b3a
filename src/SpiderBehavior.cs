/*
 * Builds a leaping enemy gated by State. While UNTRIGGERED it sets TRIGGERING once the target is
 * in sight. While TRIGGERED it runs a turn, chase, telegraph and charge sequence, only with line
 * of sight, with footstep bypass on around the jump and charge.
 */
using UnityEngine;

public class SpiderBehavior : AIController
{
    public int MaxDistance = 70;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        Routine chargeBehavior = new Routine(RoutineType.SEQUENCE);
        Routine turnPar = new Routine(RoutineType.PARALELL);

        root.Add(turnPar, new ConditionTrigger(TriggerState.UNTRIGGERED));
        // The sight check sits on this step rather than on turnPar, so turnPar's only condition is
        // the UNTRIGGERED state.
        turnPar.Add(new SetTriggeredState(TriggerState.TRIGGERING), new CheckLineOfSight());

        root.Add(chargeBehavior, new ConditionTrigger(TriggerState.TRIGGERED));

        chargeBehavior.AddCondition(new CheckLineOfSight());
        chargeBehavior.Add(new TurnTowards(target.transform, .5f, 360));
        chargeBehavior.Add(new Chase(target.transform, 2, .3f).AddParallelAction(new TurnTowards(target.transform, .25f, 360)));
        chargeBehavior.Add(new WaitUntilStopped());
        chargeBehavior.Add(new TurnTowards(target.transform, .25f, 360));
        chargeBehavior.Add(new BypassFootstepAction(true));
        chargeBehavior.Add(new SetAnimation(.5f, "JumpTelegraph"));
        chargeBehavior.Add(new SetAnimation(.1f, "Jump"));
        // Charge is given .5 and 2 here, against .25 and 3 in the otherwise matching sequence
        // built by ChargeAtPlayer.
        chargeBehavior.Add(new Charge(target.transform, .5f, 2));
        chargeBehavior.Add(new WaitUntilStopped());
        chargeBehavior.Add(new BypassFootstepAction(false));
    }
}
