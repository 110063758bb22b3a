/*
 * Builds a spear enemy that waits until it first sees the target, then loops positioning and a
 * lunge. State, reset to UNTRIGGERED, becomes TRIGGERED on first sight and from then on selects
 * combat. Each pass runs the same positioning group twice, with a chase, back-up or strafe choice
 * alongside a fast turn under a MovementTime timer. The lunge then stops, telegraphs, plays the
 * attack animation, rushes forward on a timer while turning at TurnRate, and returns to idle.
 */
using UnityEngine;

public class Spearmen : AIController
{
    //The player inside this distance closes the gap
    public float ComeCloserDistance = 25;
    //The player inside this distance widens the gap
    public float BackUpDistance = 5;
    //The amount of time the movement is run
    public float MovementTime = .7f;

    public string AttackTelegraphAnim = "SpearTelegraph";

    public string AttackAnim = "SpearAttack";

    //The amount of time the spearman charges for
    public float ChargeTime = 1f;
    //The rate the robot turns while charging
    public float TurnRate = 20f;


    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        // Resetting State here makes the enemy begin in the branch that only waits for line of
        // sight.
        State = TriggerState.UNTRIGGERED;

        Routine s = new Routine(RoutineType.SELECTOR);
        root.Add(s);

        Routine combatActions = new Routine(RoutineType.PARALELL);
        Routine innerRoutine = new Routine(RoutineType.ITERATOR);

        //Deicde whether to charge or do the combat behaviors
        Routine chargeBehavior = new Routine(RoutineType.PARALELL);
        Routine moveBehavior = new Routine(RoutineType.SELECTOR);

        //Add the two top level behaviors, deciding between handling combat if the guy has been triggered, otherwise see if he can trigger the guy
        s.Add(combatActions, new ConditionTrigger(TriggerState.TRIGGERED));
        s.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        //If he's triggered, then perform combat actions
        combatActions.Add(innerRoutine);
        //Now go either charge or try to keep the player in spear range
        innerRoutine.Add(chargeBehavior);
        //Committment to charge time
        innerRoutine.Add(chargeBehavior);
        //Charge attack or move stuff
        chargeBehavior.Add(moveBehavior);

        chargeBehavior.Add(new TurnTowards(Player.instance, .5f, 300));
        // The timer condition on the whole group ties the positioning phase to MovementTime, 0.7
        // seconds by default, the same length given to each movement action.
        chargeBehavior.AddCondition(new TimerCondition(MovementTime));
        //Chase or back up or strafe
        moveBehavior.Add(new Chase(Player.instance, MovementTime), new CheckDistance(ComeCloserDistance, -1));
        // Backing up needs both the close-range check and the 2-second timer condition; failing
        // either, the selector moves on to strafing.
        moveBehavior.Add(new BackUp(Player.instance, MovementTime), new CheckDistance(-1, BackUpDistance), new TimerCondition(2));
        moveBehavior.Add(new Strafe(Player.instance, MovementTime));

        //Iterator for charging
        Routine attackIterator = new Routine(RoutineType.ITERATOR);
        // The lunge sits in its own iterator, added after the two positioning entries, so its
        // steps follow them in each pass of innerRoutine.
        innerRoutine.Add(attackIterator);

        attackIterator.Add(new WaitUntilStopped());
        attackIterator.Add(new SetAnimation(.3f, AttackTelegraphAnim));
        attackIterator.Add(new SetAnimation(.01f, AttackAnim));
        Routine chargeThing = new Routine(RoutineType.PARALELL);
        // The TimerCondition on chargeThing ties the rush to ChargeTime, 1 second by default,
        // while the forward move inside it is given a large Vector2(0, 100) input.
        attackIterator.Add(chargeThing, new TimerCondition(ChargeTime));
        chargeThing.Add(new DebugMessage("Charge and turn"));
        chargeThing.Add(new TurnTowards(Player.instance, 1f, TurnRate));
        chargeThing.Add(new MoveDirectionAction(new Vector2(0, 100), 1));
        attackIterator.Add(new SetAnimation(.01f, "Idle"));
    }
}
