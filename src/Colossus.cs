/*
 * Builds a boss that waits until it first sees the target and then fights. The top selector runs
 * combat while State is TRIGGERED and otherwise sets that state once line of sight is found.
 * State, reset here to UNTRIGGERED, is what links the two branches. Combat pairs a constant heavy
 * turn with an iterator of movement choices, a shot, and a timed forward rush between telegraph
 * and idle animations.
 */
using UnityEngine;

public class Colossus : AIController
{
    //The player inside this distance closes the gap
    public float ComeCloserDistance = 25;
    //The player inside this distance widens the gap
    public float BackUpDistance = 5;
    //The amount of time the movement is run
    public float MovementTime = .7f;
    //The amount of time the boss charges for
    public float ChargeTime = .5f;
    //The rate the robot turns while charging
    public float TurnRate = 20f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        // Resetting State before the branches are added makes the boss start in the waiting branch
        // until it first sees the target.
        State = TriggerState.UNTRIGGERED;

        Routine s = new Routine(RoutineType.SELECTOR);
        root.Add(s);

        Routine combatActions = new Routine(RoutineType.PARALELL);
        Routine innerRoutine = new Routine(RoutineType.ITERATOR);

        //Make a MovementRoutine for strafing, chasing, backing up as the behavior
        Routine moveBehavior = new Routine(RoutineType.SELECTOR);

        //Add the two top level behaviors, deciding between handling combat if the guy has been triggered, otherwise see if he can trigger the guy
        s.Add(combatActions, new ConditionTrigger(TriggerState.TRIGGERED));
        s.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        //If he's triggered, then perform combat actions
        combatActions.Add(innerRoutine);
        //Turn towards the target at an exaggerated rate to make him feel heavier
        combatActions.Add(new TurnTowards(Player.instance, .5f, 300));


        innerRoutine.Add(moveBehavior);
        // The same moveBehavior instance is added twice here and once more later, so an edit to it
        // changes all three uses.
        innerRoutine.Add(moveBehavior);
        //Chase then shoot
        moveBehavior.Add(new Chase(Player.instance, MovementTime), new CheckDistance(ComeCloserDistance, -1));
        // Backing up needs both the close-range check and the 2-second timer condition; failing
        // either, the selector moves on to the strafe entry.
        moveBehavior.Add(new BackUp(Player.instance, MovementTime), new CheckDistance(-1, BackUpDistance), new TimerCondition(2));
        moveBehavior.Add(new Strafe(Player.instance, MovementTime));
        innerRoutine.Add(new WaitUntilStopped());
        innerRoutine.Add(new Timer(.5f));
        innerRoutine.Add(new ShootAtTarget());
        innerRoutine.Add(new WaitUntilDoneAttacking());
        //Chase then shoot
        innerRoutine.Add(moveBehavior);
        innerRoutine.Add(new WaitUntilStopped());
        innerRoutine.Add(new SetAnimation(.3f, "RushTelegraph"));
        innerRoutine.Add(new SetAnimation(.01f, "Rush"));
        Routine chargeGroup = new Routine(RoutineType.PARALELL);
        // The TimerCondition on chargeGroup ties the rush length to ChargeTime, 0.5 seconds by
        // default. The forward move inside the group is given a large Vector2(0, 100) input.
        innerRoutine.Add(chargeGroup, new TimerCondition(ChargeTime));
        chargeGroup.Add(new TurnTowards(Player.instance, 1f, TurnRate));
        chargeGroup.Add(new MoveDirectionAction(new Vector2(0, 100), 1));
        innerRoutine.Add(new SetAnimation(.01f, "Idle"));
    }
}
