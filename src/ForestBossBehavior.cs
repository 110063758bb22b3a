/*
 * Builds a fixed attack cycle for a boss. It jumps while turning toward the target, then does a
 * telegraphed roll forward. It fires ShootForwardAction(0), jumps again, fires
 * ShootForwardAction(1) and finally ShootForwardAction(0). Each shot is followed by a wait until
 * attacking is done.
 */
using UnityEngine;
using Delaunay;
/// <summary>
/// The complete D'Eyez Root boss behavior for this phase 
/// </summary>
public class ForestBossBehavior : AIController 
{
    public float ComeCloserDistance = 25f; 
    public float BackUpDistance      = 5f; 

    public float ChargeTurnRate = 60f;
    public float SlideTurnRate  = 180f; 
    public float StillTurnRate  = 360f; 

    public float ChargeTime = 1f;
    public float AttackTime = 1f; 


    public AudioClip RollSound = null;

    public override void BuildBehaviorTree (Routine root) {
        base.BuildBehaviorTree(root);

        Routine chaseSelector      = new Routine(RoutineType.ITERATOR);
        Routine chargeAndFireSel   = new Routine(RoutineType.ITERATOR);
        Routine jumpAndFireShotgun = new Routine(RoutineType.ITERATOR);
        Routine jump               = new Routine(RoutineType.ITERATOR);


        root.Add(chaseSelector);
        chaseSelector.Add(jump);

        jump.Add(new SetAnimation("Jump", .1f) );
        jump.Add(new TurnTowards(target.transform, .5f, 360));
        jump.Add(new SetAnimation("Land", .01f));
        jump.Add(new Timer(.2f));



        chaseSelector.Add(chargeAndFireSel);
        chargeAndFireSel.Add(new TurnTowards(target.transform, ChargeTime, ChargeTurnRate));
        chargeAndFireSel.Add(new SetAnimation(.4f, "ChargeTelegraph"));
        chargeAndFireSel.Add(new SetAnimation(.01f, "Charge"));
        // The move uses direction (0, 1) for ChargeTime, the same duration as the preceding turn.
        // RollSound is attached even if it is still null.
        chargeAndFireSel.Add(new MoveDirectionAction(new Vector2(0f, 1f), ChargeTime)
            .AddSoundEffect(RollSound) );

        chaseSelector.Add(new ShootForwardAction(0));
        chaseSelector.Add(new WaitUntilDoneAttacking());

        // The same jump Routine instance is added a second time, so any change to jump's steps
        // affects both places in the cycle.
        chaseSelector.Add(jump);
        chaseSelector.Add(new ShootForwardAction(1));
        chaseSelector.Add(new WaitUntilDoneAttacking());

        chaseSelector.Add(new ShootForwardAction(0));
                chaseSelector.Add(new WaitUntilDoneAttacking());

    }
}
