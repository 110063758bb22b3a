/*
 * Builds a cover shooter that waits until it sees the target, then cycles hiding and firing while
 * turning toward the target. State, reset to UNTRIGGERED here, becomes TRIGGERED on first sight
 * and from then on selects the combat branch. In each cycle the enemy is invulnerable while hidden
 * for two seconds. It is vulnerable while it pops out, shoots, waits and returns to the hide
 * animation.
 */
using UnityEngine;

public class HideAndShoot : AIController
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
        combatActions.Add(new TurnTowards(Player.instance, .5f, 300));
        combatActions.Add(innerRoutine);

        // Invulnerability goes on before the hide and off after the two-second wait. The order of
        // these steps sets the only window where it is off: from popping out until the next cycle
        // starts.
        innerRoutine.Add(new SetInvulnerability(true));
        innerRoutine.Add(new SetAnimation(.3f, "Hide"));
        innerRoutine.Add(new Timer(2));
        innerRoutine.Add(new SetInvulnerability(false));
        innerRoutine.Add(new SetAnimation(.3f, "PopOutShoot"));
        innerRoutine.Add(new ShootAtTarget());
        innerRoutine.Add(new WaitUntilDoneAttacking());
        innerRoutine.Add(new Timer(.5f));
        innerRoutine.Add(new SetAnimation(.3f, "Hide"));
    }
}
