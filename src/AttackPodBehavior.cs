/*
 * Builds an attack pod's tree. A trigger selector wakes the pod once the target is within
 * ActiveDistance and visible, and then lifts it to a relative height before marking it triggered.
 * Afterwards, a selector splits on distance. The aggro branch covers the range between
 * ComeCloserDistance and ActiveDistance. Inside ComeCloserDistance, a long iterator runs a fixed
 * cycle: strafe, shoot, strafe again, turn, telegraph and charge, then retreat. Several cycle
 * steps carry one-second or 1.5-second timer conditions.
 */
using UnityEngine;

public class AttackPodBehavior : AIController {

    public float StrafeTime = 0;

    public float ComeCloserDistance = 50;

    public float GetFurtherDistance = 10;

    public float ActiveDistance = 200;

    public float RelHeightMin = 15;
    public float RelHeightMax = 30;




    public AttackPodBehavior() {

    }

    public override void BuildBehaviorTree(Routine root) {

        base.BuildBehaviorTree(root);

        Routine AttackStages = new Routine(RoutineType.SELECTOR);

        Routine TriggerSelector = new Routine(RoutineType.SELECTOR);

        // AggroRouting gets no children here, so that band adds no actions of its own.
        Routine AggroRouting = new Routine(RoutineType.PARALELL);

        Routine InitialCharge = new Routine(RoutineType.PARALELL);

        Routine InitialShot = new Routine(RoutineType.PARALELL);

        Routine RetrieveAndWait = new Routine(RoutineType.PARALELL);

        root.Add(TriggerSelector);


        Routine TriggerActivations = new Routine(RoutineType.PARALELL);
        TriggerSelector.Add(TriggerActivations, new ConditionTrigger(TriggerState.UNTRIGGERED));


        TriggerActivations.Add(new SetTriggeredState(TriggerState.TRIGGERING), new CheckDistance(-1, ActiveDistance), new CheckLineOfSight());




        Routine OnTriggering = new Routine(RoutineType.ITERATOR);

        TriggerSelector.Add(OnTriggering, new ConditionTrigger(TriggerState.TRIGGERING));


        OnTriggering.Add(new SetAnimation(0.1f, "Fly"));

        // Unlike a fixed world height, this band moves with the target's height.
        OnTriggering.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        OnTriggering.Add(new SetTriggeredState(TriggerState.TRIGGERED));


        //Normal Behavior



        TriggerSelector.Add(AttackStages);

        Routine MegaIterator = new Routine(RoutineType.ITERATOR);

        AttackStages.Add(AggroRouting, new CheckDistance(ComeCloserDistance, ActiveDistance), new CheckLineOfSight());

        AttackStages.Add(MegaIterator, new CheckDistance(-1, ComeCloserDistance));


        MegaIterator.Add(InitialCharge, new TimerCondition(1));

        MegaIterator.Add(InitialShot, new TimerCondition(1));

        MegaIterator.Add(new WaitUntilDoneAttacking());

        // The same InitialCharge instance is added a second time, so both steps run the same
        // children.
        MegaIterator.Add(InitialCharge, new TimerCondition(1));


        MegaIterator.Add(new TurnTowards(target.transform, 0.3f, 180));

        // The telegraph animation comes before Charge, so the charge is signalled before it plays.
        MegaIterator.Add(new SetAnimation(0.5f, "ChargeTelegraph"));

        MegaIterator.Add(new SetAnimation(0.1f, "Charge"));

        MegaIterator.Add(RetrieveAndWait, new TimerCondition(1.5f));





        Routine StrafeAttack = new Routine(RoutineType.SEQUENCE);


        InitialCharge.Add(StrafeAttack);

        InitialCharge.Add(new MoveToRelativeHeight(RelHeightMin, RelHeightMax));

        InitialCharge.Add(new TurnTowards(target.transform, 0.5f, 900));


        // Strafes right, then left, each for StrafeTime. With the default of 0, both moves are
        // given zero duration.
        StrafeAttack.Add(new MoveDirectionAction(new Vector2(0.5f, 0), StrafeTime));
        StrafeAttack.Add(new WaitUntilStopped());


        StrafeAttack.Add(new MoveDirectionAction(new Vector2(-0.5f, 0), StrafeTime));
        StrafeAttack.Add(new WaitUntilStopped());



        InitialShot.Add(new ShootForwardAction());

        InitialShot.Add(new TurnTowards(target.transform, 0.5f, 90));

        RetrieveAndWait.Add(new MoveDirectionAction(new Vector2(0, 2), 1.5f));

        // Narrows the height band to between -1 and 1 while the pod moves along (0, 2) for 1.5
        // seconds.
        RetrieveAndWait.Add(new MoveToRelativeHeight(-1, 1));







    }

}
