/*
 * Builds a sequence whose only step is a one-second Wobble. It runs when the cone check on
 * TargetLayers, with its flag set to true, passes.
 */
using UnityEngine;

public class SensesTest : AIController
{
    public LayerMask TargetLayers;

    //The player inside this distance closes the gap
    public float ComeCloserDistance = 25;
    //The player inside this distance widens the gap
    public float BackUpDistance = 5;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        //Make a MovementRoutine for strafing, chasing, backing up as the behavior
        Routine moveBehavior = new Routine(RoutineType.SEQUENCE);
        root.Add(moveBehavior);
        moveBehavior.Add(new Wobble(1), new CheckInCone(TargetLayers, true));
    }
}
