/*
 * Builds a single-step sequence that runs PacMove with the value Mathf.PI / 2, a quarter turn if
 * read as radians.
 */
using UnityEngine;

public class PacMovement : AIController
{
    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine moveBehavior = new Routine(RoutineType.SEQUENCE);
        root.Add(moveBehavior);

        moveBehavior.Add(new PacMove(Mathf.PI / 2));
    }
}
