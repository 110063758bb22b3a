/*
 * Builds a fixed sequence with no sight or distance checks: it moves left for StrafeTime, stops,
 * fires forward, then moves right, stops and fires again. StrafeTime defaults to 0 unless it is
 * set.
 */
using UnityEngine;

public class StrafeAndShoot : AIController
{
    public float StrafeTime;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine moveBehavior = new Routine(RoutineType.SEQUENCE);
        root.Add(moveBehavior);

        moveBehavior.Add(new MoveDir(DIRECTIONS.LEFT, StrafeTime));
        moveBehavior.Add(new WaitUntilStopped());
        moveBehavior.Add(new ShootForwardAction());
        moveBehavior.Add(new MoveDir(DIRECTIONS.RIGHT, StrafeTime));
        moveBehavior.Add(new WaitUntilStopped());
        moveBehavior.Add(new ShootForwardAction());
    }
}
