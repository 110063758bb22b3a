/*
 * Builds a tree that, while the target is within Range, shoots at it and, when a GunObject is set,
 * orients that gun in parallel.
 */
using UnityEngine;
using System;
using Delaunay;

public class StaticShooter : AIController {
    public float Pause;
    public Transform GunObject = null;

    public float Range = 100f;
    public float BackUpDistance = 5f;

    public override void BuildBehaviorTree(Routine root) {
        base.BuildBehaviorTree(root);

        Routine selector = new Routine (RoutineType.SELECTOR);

        root.Add(selector);


        Routine chase = new Routine(RoutineType.PARALELL);
        selector.Add (chase, new CheckDistance(-1, Range));

        chase.Add (new ShootAtTarget());

        // Checked once at build time, so assigning GunObject afterwards adds no OrientGun step.
        if (GunObject != null) {
            chase.Add(new OrientGun(GunObject));
        }


    }

}
