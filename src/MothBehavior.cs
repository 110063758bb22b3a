/*
 * Builds a flyer that does nothing beyond ActiveDistance. Inside that range it always turns toward
 * the target at TurnSpeed while a selector chooses how it moves. The two cone checks differ only
 * in their last flag, picking either staying at a relative height of 0 to 2 while moving forward
 * at full input, or rising to 20 to 30 and drifting slowly.
 */
using UnityEngine;

public class MothBehavior : AIController
{
    public LayerMask TargetLayer;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine s = new Routine(RoutineType.SELECTOR);
        root.Add(s);

        Routine behaviorGroup = new Routine(RoutineType.PARALELL);
        s.Add(behaviorGroup, new CheckDistance(-1, ActiveDistance));
        behaviorGroup.Add(new TurnTowards(target.transform, .5f, TurnSpeed));

        Routine distanceSelector = new Routine(RoutineType.SELECTOR);
        behaviorGroup.Add(distanceSelector);

        Routine nearBehavior = new Routine(RoutineType.PARALELL);
        Routine awayBehavior = new Routine(RoutineType.PARALELL);
        // Both cone checks take TargetLayer, AngleRange and ComeCloserDistance. The check with the
        // true flag is listed first, so its low, fast movement takes priority over the near
        // behaviour.
        distanceSelector.Add(awayBehavior, new CheckInCone(TargetLayer, AngleRange, ComeCloserDistance, true));
        distanceSelector.Add(nearBehavior, new CheckInCone(TargetLayer, AngleRange, ComeCloserDistance, false));
        awayBehavior.Add(new MoveToRelativeHeight(0, 2));
        awayBehavior.Add(new MoveDirectionAction(new Vector2(0, 1), 1));
        nearBehavior.Add(new MoveToRelativeHeight(20, 30));
        nearBehavior.Add(new MoveDirectionAction(new Vector2(0, .3f), .2f));
    }

    public int MaxDistance = 70;

    public float ComeCloserDistance = 50;

    public float GetFurtherDistance = 10;

    public float ActiveDistance = 200;

    //The rate the robot turns towards the player
    public float TurnSpeed = 180;

    public float AngleRange = .7f;
}
