/*
 * Builds a pop-up turret cycle driven by the trigger state. It stays hidden and invulnerable until
 * the target is within Range and visible. It then plays "Emerge", becomes vulnerable and is marked
 * triggered. While triggered it turns toward the player and shoots. Once the target is beyond
 * Range + 20, it finishes attacking, plays "Hide", becomes invulnerable and returns to
 * untriggered.
 */
using UnityEngine;
using System;
using Delaunay;

/// <summary>
/// Represents a stationary enemy that pops up from the ground to attack 
/// enemies.
/// </summary>
public class GroundlerBehavior : AIController {
    public Transform DamageSource = null;
    public float Range = 25f;
    public float BackUpDistance = 5f;

    public float MovementTime = .7f;

    public override void BuildBehaviorTree(Routine root) {
        base.BuildBehaviorTree(root);

        State = TriggerState.UNTRIGGERED;
        // Hidden, so invulnerable until it first emerges.
        ActionNode hidden = new SetInvulnerability(true, DamageSource);
        // Begin and Run are called directly here, outside the tree, so invulnerability is applied
        // while the tree is being built, before the tree itself ever runs.
        hidden.Begin(this);
        hidden.Run(this);

        Routine outerSel = new Routine(RoutineType.SELECTOR);  
        root.Add(outerSel);

        outerSel.Add(new SetTriggeredState(TriggerState.TRIGGERING),
            new ConditionTrigger(TriggerState.UNTRIGGERED),
            new CheckDistance(-1, Range), new CheckLineOfSight());


        // TriggerBehavior is not declared in this class, so this assigns a member inherited from
        // the base class rather than a local.
        TriggerBehavior = new Routine (RoutineType.ITERATOR);
        outerSel.Add(TriggerBehavior, new ConditionTrigger(TriggerState.TRIGGERING));

        TriggerBehavior.Add(new SetAnimation(.4f, "Emerge"));
        TriggerBehavior.Add(new SetInvulnerability(false, DamageSource));
        TriggerBehavior.Add (new SetTriggeredState(TriggerState.TRIGGERED));



        Routine chase = new Routine(RoutineType.PARALELL);
        outerSel.Add(chase, new ConditionTrigger(TriggerState.TRIGGERED));

        chase.Add(new TurnTowards(Player.instance, 1.5f, 180f));
        chase.Add(new ShootAtTarget());
        // With the default Range of 25, this condition uses 45 while emerging uses 25. The 20-unit
        // gap keeps a target near 25 from flipping the turret between emerging and hiding.
        chase.Add(new SetTriggeredState(TriggerState.UNTRIGGERING),
            new CheckDistance(Range + 20f, -1));



        Routine triggerTwo = new Routine (RoutineType.ITERATOR);
        outerSel.Add(triggerTwo, new ConditionTrigger(TriggerState.UNTRIGGERING));
        triggerTwo.Add(new WaitUntilDoneAttacking());
        triggerTwo.Add(new SetAnimation(.4f, "Hide"));
        triggerTwo.Add(new SetInvulnerability(true, DamageSource));
        triggerTwo.Add(new SetTriggeredState(TriggerState.UNTRIGGERED));
    }
}
