/*
 * Builds a behavior tree that, while the target is within Range, repeats a fixed 7-second wait
 * followed by a "Spawn" message action.
 */
using UnityEngine;
using System;
using Delaunay;

public class EnemySpawner : AIController {
    public float Pause;
    public Transform GunObject = null;

    public float Range = 100f;
    public float BackUpDistance = 5f;

    public override void BuildBehaviorTree(Routine root) {
        base.BuildBehaviorTree(root);

        Routine selector = new Routine(RoutineType.SELECTOR);

        root.Add(selector);

        Routine iterator = new Routine(RoutineType.ITERATOR);
        // The distance check is passed as a condition on this branch, so the timer-and-spawn
        // iterator is tied to the target being within Range.
        selector.Add(iterator, new CheckDistance(-1, Range));

        iterator.Add(new Timer(7f));
        iterator.Add(new SendMessageAction("Spawn"));


    }

}
