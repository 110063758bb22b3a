/*
 * Builds a shooter that waits until it first sees the target, then loops reposition-and-shoot
 * while turning toward the target. State, reset to UNTRIGGERED here, becomes TRIGGERED on first
 * sight and from then on selects the combat branch. Each pass makes two movement choices, stops,
 * pauses half a second, shoots and waits for the attack to finish. This matches the first part of
 * the Colossus loop without the rush.
 */
using UnityEngine;

public class Strafer : AIController
{
    //The player inside this distance closes the gap
    public float ComeCloserDistance = 25;
    //The player inside this distance widens the gap
    public float BackUpDistance = 5;
    //The amount of time the movement is run
    public float MovementTime = .7f;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        State = TriggerState.UNTRIGGERED;

        Routine s = new Routine(RoutineType.SELECTOR);
        root.Add(s);

        Routine combatActions = new Routine(RoutineType.PARALELL);
        Routine innerRoutine = new Routine(RoutineType.ITERATOR);

        //Add the two top level behaviors, deciding between handling combat if the guy has been triggered, otherwise see if he can trigger the guy
        s.Add(combatActions, new ConditionTrigger(TriggerState.TRIGGERED));
        s.Add(new SetTriggeredState(TriggerState.TRIGGERED), new CheckLineOfSight());

        //If he's triggered, then perform combat actions
        combatActions.Add(innerRoutine);
        combatActions.Add(new TurnTowards(Player.instance, .5f, 300));


        Routine moveBehavior = new Routine(RoutineType.SELECTOR);
        innerRoutine.Add(moveBehavior);
        // The same moveBehavior instance is added twice, giving two movement choices per pass.
        // Each choice is made from the distance at its own turn, so one pass can chase and then
        // strafe.
        innerRoutine.Add(moveBehavior);
        //Chase then shoot
        moveBehavior.Add(new Chase(Player.instance, MovementTime), new CheckDistance(ComeCloserDistance, -1));
        // Backing up needs the target inside BackUpDistance and the 2-second timer condition;
        // failing either, the selector falls through to strafing for MovementTime.
        moveBehavior.Add(new BackUp(Player.instance, MovementTime), new CheckDistance(-1, BackUpDistance), new TimerCondition(2));
        moveBehavior.Add(new Strafe(Player.instance, MovementTime));
        innerRoutine.Add(new WaitUntilStopped());
        innerRoutine.Add(new Timer(.5f));
        innerRoutine.Add(new ShootAtTarget());
        innerRoutine.Add(new WaitUntilDoneAttacking());
    }
}
