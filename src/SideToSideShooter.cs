/*
 * Builds a flyer that acts only while the target is in sight and chooses by distance. It chases
 * between ComeCloserDistance and ActiveDistance and backs up inside GetFurtherDistance. In the
 * band between those two it turns, holds a relative height between RelHeightMin and RelHeightMax,
 * and runs a strafe-and-shoot loop.
 */
using UnityEngine;

public class SideToSideShooter : AIController
{
    public float ComeCloserDistance = 50;

    public float GetFurtherDistance = 10;

    public float ActiveDistance = 200;

    public float RelHeightMin = 15;

    public float RelHeightMax = 30;

    public float StrafeTime;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        Routine s = new Routine(RoutineType.SELECTOR);
        root.Add(s, new CheckLineOfSight());

        Routine behaviorPar = new Routine(RoutineType.PARALELL);
        // This chase repeats the line-of-sight check already placed on s; with the defaults it
        // covers distances from 50 to 200.
        s.Add(new Chase(target.transform, .5f), new CheckDistance(ComeCloserDistance, ActiveDistance), new CheckLineOfSight());
        s.Add(new BackUp(target.transform, .5f), new CheckDistance(-1, GetFurtherDistance));
        s.Add(behaviorPar, new CheckDistance(GetFurtherDistance, ComeCloserDistance));

        Routine shootBehavior = new Routine(RoutineType.SEQUENCE);

        behaviorPar.Add(new TurnTowards(target.transform, .5f, 200));
        behaviorPar.Add(shootBehavior);
        behaviorPar.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        // The loop moves along +x, stops and fires, then moves along -x, stops and fires again.
        // StrafeTime is an unset float that defaults to 0, so the inspector value sets how long
        // each side step runs.
        shootBehavior.Add(new MoveDirectionAction(new Vector2(.5f, 0), StrafeTime));
        shootBehavior.Add(new WaitUntilStopped());
        shootBehavior.Add(new ShootAtTarget());
        shootBehavior.Add(new WaitUntilDoneAttacking());
        shootBehavior.Add(new MoveDirectionAction(new Vector2(-.5f, 0), StrafeTime));
        shootBehavior.Add(new WaitUntilStopped());
        shootBehavior.Add(new ShootAtTarget());
        shootBehavior.Add(new WaitUntilDoneAttacking());
    }
}
