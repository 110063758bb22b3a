/*
 * Builds a strafing flyer's tree, gated on line of sight. A selector picks among three distance
 * bands: chase while holding a height above the target, back away, or a parallel strafe-and-shoot.
 * The parallel part keeps turning toward the target and holding height while a sequence strafes,
 * waits to stop, shoots and waits for the attack to finish.
 */
using UnityEngine;

public class AirStrafer : AIController {

    public float StrafeTime = 0;

    public Transform GunObject;

    public float ComeCloserDistance = 50;

    public float GetFurtherDistance = 10;

    public float ActiveDistance = 200;

    public float RelHeightMin = 15;
    public float RelHeightMax = 30;


    public AirStrafer() {

    }

    public override void BuildBehaviorTree(Routine root) {

        base.BuildBehaviorTree(root);


        Routine AttackStages = new Routine(RoutineType.SELECTOR);

        root.Add(AttackStages, new CheckLineOfSight());
        Routine MoveAndAttack = new Routine(RoutineType.PARALELL);
        Routine Movement = new Routine(RoutineType.PARALELL);

        // With the defaults 10 and 50, a target 80 units away gets the chase, 5 units away gets
        // the back-up, and 30 units away gets the strafe attack.
        AttackStages.Add(Movement, new CheckDistance(ComeCloserDistance, ActiveDistance), new CheckLineOfSight());
        Movement.Add(new Chase(target.transform, 0.5f));
        Movement.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        AttackStages.Add(new BackUp(target.transform, 0.5f), new CheckDistance(-1, GetFurtherDistance));


        AttackStages.Add(MoveAndAttack, new CheckDistance(GetFurtherDistance, ComeCloserDistance));

        Routine StrafeAttack = new Routine(RoutineType.SEQUENCE);


        MoveAndAttack.Add(new TurnTowards(target.transform, 0.5f, 200));
        MoveAndAttack.Add(StrafeAttack);
        MoveAndAttack.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        // The gun is aimed only if GunObject is assigned before the tree is built.
        if(GunObject != null) { MoveAndAttack.Add(new OrientGun(GunObject)); }




        StrafeAttack.Add(new Strafe(target.transform, 0.5f));
        StrafeAttack.Add(new WaitUntilStopped());
        StrafeAttack.Add(new ShootAtTarget());
        StrafeAttack.Add(new WaitUntilDoneAttacking());

    }

}
