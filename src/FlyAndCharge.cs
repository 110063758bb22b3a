/*
 * Builds a three-stage behavior tree for a flying enemy, driven by the controller's trigger state.
 * While untriggered it checks for the target within ActiveDistance and in line of sight. While
 * triggering it plays "Fly", climbs into the RelHeightMin to RelHeightMax band and marks itself
 * triggered. Once triggered it either closes in while the target is far, or hovers, strafes and
 * makes a telegraphed charge while near.
 */
using UnityEngine;
using Delaunay;

/// <summary>
/// Represents a flying creature that takes to the air to attack enemies
/// </summary>
public class FlyAndCharge : AIController {

    public float ComeCloserDistance = 50f;
    public float GetFurtherDistance = 10f;
    public float ActiveDistance = 200f;
    public float RelHeightMin = 15f;
    public float RelHeightMax = 30f;
    public float StrafeTime;

    public float ChargeTime = 1f;
    public AudioClip ChargeSound = null;

    public override void BuildBehaviorTree (Routine root) {
        base.BuildBehaviorTree(root);

        Routine whileTriggered = new Routine(RoutineType.SELECTOR);

        Routine outerSel = new Routine(RoutineType.SELECTOR);
        root.Add(outerSel);

        Routine triggerCheck = new Routine(RoutineType.PARALELL);
        outerSel.Add(triggerCheck, new ConditionTrigger(TriggerState.UNTRIGGERED));

        // The switch to TRIGGERING is guarded by both the distance check and the line-of-sight
        // check.
        triggerCheck.Add(new SetTriggeredState(TriggerState.TRIGGERING),
            new CheckDistance(-1, ActiveDistance), new CheckLineOfSight() );

        Routine trigger = new Routine(RoutineType.ITERATOR);
        outerSel.Add(trigger, new ConditionTrigger(TriggerState.TRIGGERING));

        trigger.Add(new SetAnimation(.1f, "Fly"));
        trigger.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));
        trigger.Add(new SetTriggeredState(TriggerState.TRIGGERED));

        // whileTriggered is created at the top but attached only here, after the two trigger-state
        // branches, and it carries no trigger-state condition of its own.
        outerSel.Add(whileTriggered);

        Routine chase = new Routine(RoutineType.ITERATOR);

        Routine chaseParalell = new Routine(RoutineType.PARALELL);
        // The upper bound is ActiveDistance + 20, so with the defaults this branch covers 50 out
        // to 220, slightly past the 200 used to trigger.
        whileTriggered.Add(chaseParalell, new CheckDistance(ComeCloserDistance, ActiveDistance + 20f), new CheckLineOfSight());

        chaseParalell.Add(new Chase(target.transform, 1));
        chaseParalell.Add(new TurnTowards(target.transform, .5f, 200f));
        chaseParalell.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        whileTriggered.Add(chase, new CheckDistance(-1f, ComeCloserDistance));


        Routine strafeParalell = new Routine(RoutineType.PARALELL);
        Routine chargeSequence = new Routine(RoutineType.SEQUENCE);


        // The hover-and-turn block is gated by a 1.5-second TimerCondition.
        chase.Add (strafeParalell, new TimerCondition(1.5f));
         
        strafeParalell.Add(new TurnTowards(target.transform, .5f, 200f));
        strafeParalell.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));


        chase.Add (new Strafe(target.transform, .7f));
        chase.Add (chargeSequence);


        chargeSequence.Add(new SetAnimation(.05f, "ChargeTelegraph"));
        chargeSequence.Add(new TurnTowards(target.transform, .2f, 400f));

        // ChargeSound is checked once, when the tree is built, so assigning it afterwards does not
        // add the sound step.
        if (ChargeSound != null) { chargeSequence.Add(new PlaySound(ChargeSound)); }

        chargeSequence.Add(new SetAnimation(.05f, "Charge"));
        chargeSequence.Add(new TurnTowards(target.transform, .15f, 400f));
        chargeSequence.Add(new Charge3D(target.transform, ChargeTime, 2f));
        chargeSequence.Add(new SetAnimation(.1f, "ChargeEnd"));
        chargeSequence.Add(new WaitUntilStopped());



    }
}
