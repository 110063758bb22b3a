/*
 * Builds a sight-gated sequence for a basic shooter. A selector picks chasing, backing up or
 * strafing by distance, each run for one second. The soldier then stops and fires only when the
 * distance falls in the band set by BackUpDistance and ComeCloserDistance.
 */
using UnityEngine;

public class EnemySoldier : AIController
{
    //The player inside this distance closes the gap
    public float ComeCloserDistance = 25;
    //The player inside this distance widens the gap
    public float BackUpDistance = 5;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine turnToPlayer = new Routine(RoutineType.SEQUENCE);
        turnToPlayer.conditions.Add(new CheckLineOfSight());
        root.Add(turnToPlayer);

        //Make a MovementRoutine for strafing, chasing, backing up as the behavior
        Routine moveBehavior = new Routine(RoutineType.SELECTOR);
        //Chase then shoot
        turnToPlayer.Add(moveBehavior);
        moveBehavior.Add(new Chase(target.transform, 1), new CheckDistance(ComeCloserDistance, -1));
        moveBehavior.Add(new BackUp(target.transform, 1), new CheckDistance(-1, BackUpDistance));
        moveBehavior.Add(new Strafe(target.transform, 1));
        //Chase then shoot
        turnToPlayer.Add(new WaitUntilStopped(), new CheckDistance(BackUpDistance, ComeCloserDistance));
        turnToPlayer.Add(new ShootAtTarget(), new CheckDistance(BackUpDistance, ComeCloserDistance));
    }
}
