/*
 * Builds one iterator loop for a boss with three timed phases and a final wait. The first phase
 * moves forward for two seconds while turning slowly toward the target. The second is a quick jump
 * animation with a fast turn and a short pause. The third fires forward for one second while
 * turning, and the loop ends by waiting until attacking is done.
 */
using UnityEngine;

public class MechBoss : AIController
{
    //The player inside this distance closes the gap
    public float ComeCloserDistance = 25;
    //The player inside this distance widens the gap
    public float BackUpDistance = 5;
    //charge turn rate
    public float ChargeTurnRate = 60;
    //slide turn rate
    public float SlideTurnRate = 180;
    //still turn rate
    public float StillTurnRate = 360;
    //The amount of time the robot charges
    public float ChargeTime = 1;
    //The amount of time the robot fires
    public float AttackTime = 1;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        //This is the start of the entire process basically
        Routine repeatSeq = new Routine(RoutineType.ITERATOR);
        //Charge Loop lol
        Routine chargeGroup = new Routine(RoutineType.ITERATOR);
        //Chaarge group 1
        Routine combatActions = new Routine(RoutineType.PARALELL);
        //Attack group
        Routine attackGroup = new Routine(RoutineType.PARALELL);

        //Go
        root.Add(repeatSeq);

        //Charge phase loop (lol)
        repeatSeq.Add(combatActions, new TimerCondition(2));
        combatActions.Add(new TurnTowards(target.transform, 1, 90));
        combatActions.Add(new MoveDirectionAction(new Vector2(0, 1), 1));

        //Paralell attack run
        repeatSeq.Add(chargeGroup);
        // This SetAnimation takes the name first and the time second, the reverse order of every
        // other SetAnimation call here.
        chargeGroup.Add(new SetAnimation("Jump", .1f));
        chargeGroup.Add(new TurnTowards(target.transform, .5f, 360));
        chargeGroup.Add(new Timer(.1f));
        //Do the attack anim in paralell
        repeatSeq.Add(attackGroup, new TimerCondition(1));
        attackGroup.Add(new ShootForwardAction());
        // Firing and turning share the parallel group, so the forward shots sweep toward the
        // target at the slow 90 rate instead of being aimed once.
        attackGroup.Add(new TurnTowards(target.transform, 1.5f, 90));
        repeatSeq.Add(new WaitUntilDoneAttacking());
    }
}
