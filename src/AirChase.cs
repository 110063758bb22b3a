/*
 * Builds the tree for a flying enemy that charges. A selector under the root first handles the
 * untriggered state, switching to triggering once the target is within ActiveDistance and in line
 * of sight. While triggering, it plays Fly, climbs, then sets triggered. Otherwise it falls
 * through to a charge at the target.
 */
using UnityEngine;

public class AirChase : AIController {

    public float StrafeTime = 0;

    public float ComeCloserDistance = 50;

    public float GetFurtherDistance = 10;

    public float ActiveDistance = 200;

    public float RelHeightMin = 15;
    public float RelHeightMax = 30;


    public AirChase() {

    }

    public override void BuildBehaviorTree(Routine root) {

        base.BuildBehaviorTree(root);


        Routine MoveAndAttack = new Routine(RoutineType.SELECTOR);

        //Triggered State

        Routine TriggerSelector = new Routine(RoutineType.SELECTOR);

        root.Add(TriggerSelector);


        Routine TriggerActivations = new Routine(RoutineType.PARALELL);
        TriggerSelector.Add(TriggerActivations, new ConditionTrigger(TriggerState.UNTRIGGERED));


        TriggerActivations.Add(new SetTriggeredState(TriggerState.TRIGGERING), new CheckDistance(-1, ActiveDistance), new CheckLineOfSight());




        Routine OnTriggering = new Routine(RoutineType.ITERATOR);

        TriggerSelector.Add(OnTriggering, new ConditionTrigger(TriggerState.TRIGGERING));


        OnTriggering.Add(new SetAnimation(0.1f, "Fly"));

        // The height window is fixed from the enemy's position when the tree is built, so it stays
        // absolute and does not follow the target or later movement.
        OnTriggering.Add(new MoveToHeight(transform.position.y+RelHeightMin, transform.position.y+RelHeightMax));

        OnTriggering.Add(new SetTriggeredState(TriggerState.TRIGGERED));


        //Normal Behavior



        TriggerSelector.Add(MoveAndAttack);

        MoveAndAttack.Add(new Charge3D(target.transform, 0.5f));



    }

}
