/*
 * Adds a charge attack to the inherited behavior tree: when the target is in line of sight and
 * within MaxDistance, the bot turns to face it, runs forward for ChargeTime, optionally turns
 * again, waits until stopped, shoots forward and pauses for half a second.
 */
using UnityEngine;
public class TempleBot : AIController
{
	
	public int MaxDistance = 120;
	public float TurnSpeed = 120f;
	public bool TurnAfterStop;
	public float TurnTime = 1f;
	public float ChargeTime = 2f;
	public string TurnAnimation;
	
	public override void BuildBehaviorTree( Routine root )
	{
		base.BuildBehaviorTree( root );
		
		Routine attack = new Routine( RoutineType.ITERATOR );
		root.Add( attack );
		attack.AddCondition( new CheckLineOfSight() );
		attack.AddCondition( new CheckDistance( -1f, MaxDistance ) );
		// An empty TurnAnimation skips each turn animation step, so the turns still happen but
		// without that animation.
		if ( TurnAnimation != string.Empty )
			attack.Add( new SetAnimation( 0.1f, TurnAnimation ) );
		attack.Add( new TurnTowards( target.transform, 0.7f, 360f ) );
		attack.Add( new SetAnimation( 0.01f, "Run" ) );
		attack.Add( new MoveDirectionAction( new Vector2( 0, 1f ), ChargeTime ), new CheckHitWall( false ) );
		if ( TurnAfterStop )
		{
			if ( TurnAnimation != string.Empty )
				attack.Add( new SetAnimation( 0.1f, TurnAnimation ) );
			attack.Add( new TurnTowards( target.transform, 0.5f, 270f ) );
		}
		attack.Add( new WaitUntilStopped() );
		if ( TurnAfterStop ) attack.Add( new TurnTowards( target.transform, 0.5f, TurnSpeed ) );
		attack.Add( new ShootForwardAction() );
		attack.Add( new WaitUntilDoneAttacking() );
		attack.Add( new Timer( 0.5f ) );
	}
}
