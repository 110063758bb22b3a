/*
 * Builds one iterator loop that runs only while the target is in sight. It moves forward slowly
 * for a second while turning fast toward the target, then plays a jump telegraph and a jump with
 * Jumpsfx. It strafes for half a second while turning, lands, scrapes until stopped, shoots, waits
 * for the attack to finish and pauses half a second.
 */
using UnityEngine;

public class SpitterBehavior : AIController
{
    public float ChargeTime = 3f;

    public Transform ScrapeEffect;

    public AudioClip Jumpsfx;

    public override void BuildBehaviorTree(Routine root)
    {
        base.BuildBehaviorTree(root);
        Routine everythingIterator = new Routine(RoutineType.ITERATOR);
        root.Add(everythingIterator);


        everythingIterator.AddCondition(new CheckLineOfSight());
        Routine spitBehavior = new Routine(RoutineType.PARALELL);
        // TimerCondition(1) here and TimerCondition(.5f) on jumpMovement tie those two parallel
        // groups to one second and half a second.
        everythingIterator.Add(spitBehavior, new TimerCondition(1));
        spitBehavior.Add(new MoveDirectionAction(new Vector2(0, .5f), 1));
        spitBehavior.Add(new TurnTowards(target.transform, .5f, 1000));
        everythingIterator.Add(new SetAnimation(.25f, "JumpTelegraph"));
        everythingIterator.Add(new SetAnimation(.1f, "Jump").AddSoundEffect(Jumpsfx));
        Routine jumpMovement = new Routine(RoutineType.PARALELL);
        everythingIterator.Add(jumpMovement, new TimerCondition(.5f));
        jumpMovement.Add(new Strafe(target.transform, .5f, 2));
        jumpMovement.Add(new TurnTowards(target.transform, .5f, 1000));
        everythingIterator.Add(new SetAnimation(.1f, "Land"));
        // Scraping until stopped comes before ShootAtTarget, so the shot is taken only after
        // movement has stopped.
        everythingIterator.Add(new ScrapeUntilStopped());
        everythingIterator.Add(new ShootAtTarget());
        everythingIterator.Add(new WaitUntilDoneAttacking());
        everythingIterator.Add(new Timer(.5f));
    }
}
