/*
 * Builds a trigger-then-hunt tree for a flying boss. It stays untriggered until the target is
 * within ActiveDistance and in sight. It then plays "Fly" and climbs into the RelHeightMin to
 * RelHeightMax band before marking itself triggered. Once triggered it closes in while the target
 * is far. Within ComeCloserDistance it hovers, strafes, charges, shoots and waits for the attack
 * to end. All turns use a rate of 400.
 */
using UnityEngine;
using Delaunay;

/// <summary>
/// Rebekah boss behavior.
/// 
/// </summary>
public class RebekahBossBehavior : AIController {
    public float ComeCloserDistance = 50f;
    public float GetFurtherDistance = 10f;
    public float ActiveDistance = 200f;
    public float RelHeightMin = 15f;
    public float RelHeightMax = 30f;
    public float StrafeTime;

    public override void BuildBehaviorTree(Routine root) {
        base.BuildBehaviorTree(root);

        // Created here but attached to outerSel only after the two trigger-state branches, as the
        // branch with no trigger-state condition.
        Routine whileTriggered = new Routine(RoutineType.SELECTOR);

        Routine outerSel = new Routine(RoutineType.SELECTOR);
        root.Add(outerSel);

        Routine triggerCheck = new Routine(RoutineType.PARALELL);
        outerSel.Add(triggerCheck, new ConditionTrigger(TriggerState.UNTRIGGERED));

        triggerCheck.Add(new SetTriggeredState(TriggerState.TRIGGERING),
            new CheckDistance(-1, ActiveDistance), new CheckLineOfSight() );

        Routine trigger = new Routine(RoutineType.ITERATOR);
        outerSel.Add(trigger, new ConditionTrigger(TriggerState.TRIGGERING));

        trigger.Add(new SetAnimation(.1f, "Fly"));
        trigger.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));
        trigger.Add(new SetTriggeredState(TriggerState.TRIGGERED));

        outerSel.Add(whileTriggered);

        Routine chase = new Routine(RoutineType.ITERATOR);

        Routine chaseParalell = new Routine(RoutineType.PARALELL);
        // The upper bound is ActiveDistance + 20, which is 220 with the defaults and so beyond the
        // 200 trigger distance.
        whileTriggered.Add(chaseParalell, new CheckDistance(ComeCloserDistance, ActiveDistance + 20f), new CheckLineOfSight());

        chaseParalell.Add(new Chase(target.transform, 1));
        chaseParalell.Add(new TurnTowards(target.transform, .5f, 400f));
        chaseParalell.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        whileTriggered.Add(chase, new CheckDistance(-1f, ComeCloserDistance));


        Routine strafeParalell = new Routine(RoutineType.PARALELL);
        Routine chargeSequence = new Routine(RoutineType.SEQUENCE);


        chase.Add (strafeParalell, new TimerCondition(1.5f));

        strafeParalell.Add(new TurnTowards(target.transform, .5f, 400f));
        strafeParalell.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        chase.Add (new Strafe(target.transform, .7f));
        chase.Add (chargeSequence);
        // The shot comes after the whole charge sequence, and WaitUntilDoneAttacking follows it as
        // the final step of this iterator.
        chase.Add (new ShootAtTarget());
        chase.Add (new WaitUntilDoneAttacking());

        chargeSequence.Add(new SetAnimation(.2f, "ChargeTelegraph"));
        chargeSequence.Add(new SetAnimation(.1f, "Charge"));
        chargeSequence.Add(new TurnTowards(target.transform, .2f, 400f));
        // The charge duration is fixed at 0.5 here, and no field on this class adjusts it.
        chargeSequence.Add(new Charge3D(target.transform, .5f, 2f));
        chargeSequence.Add(new SetAnimation(.1f, "ChargeEnd"));
        chargeSequence.Add(new WaitUntilStopped());
        // After stopping, a second turn toward the target and a 0.2-second timer close the
        // sequence.
        chargeSequence.Add(new TurnTowards(target.transform,  .2f, 400f ) );
        chargeSequence.Add(new Timer(.2f));


    }
}
