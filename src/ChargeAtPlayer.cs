/*
 * Builds one sequence for a leaping attacker, run only while the target is in sight and within
 * MaxDistance. It turns, closes in while still turning, settles, turns again, telegraphs a jump
 * with ChargeSound, charges, and waits to stop. Footstep bypass is switched on before the jump and
 * off only after the charge has stopped.
 */
using UnityEngine;

public class ChargeAtPlayer : AIController
{
    public AudioClip ChargeSound;

    public int MaxDistance = 70;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);

        Routine turnToPlayer = new Routine(RoutineType.SEQUENCE);
        root.Add(turnToPlayer);
        turnToPlayer.AddCondition(new CheckLineOfSight());
        turnToPlayer.AddCondition(new CheckDistance(-1, MaxDistance));
        turnToPlayer.Add(new TurnTowards(target.transform, .5f, 360));
        turnToPlayer.Add(new Chase(target.transform, 2, .3f).AddParallelAction(new TurnTowards(target.transform, .25f, 360)));
        turnToPlayer.Add(new WaitUntilStopped());
        turnToPlayer.Add(new TurnTowards(target.transform, .25f, 360));
        // Bypass is switched on here and off only at the end of the sequence, so every step
        // between them runs with it on.
        turnToPlayer.Add(new BypassFootstepAction(true));
        turnToPlayer.Add(new SetAnimation(.5f, "JumpTelegraph"));
        turnToPlayer.Add(new SetAnimation(.1f, "Jump").AddSoundEffect(ChargeSound));
        turnToPlayer.Add(new Charge(target.transform, .25f, 3f));
        turnToPlayer.Add(new WaitUntilStopped());
        turnToPlayer.Add(new BypassFootstepAction(false));
    }
}
