/*
 * Builds a four-state cycle for a hiding turret, where each selector branch runs only when State
 * matches its ConditionTrigger and ends by setting the next state, so the turret goes from hidden
 * to emerging, to aiming and shooting, to hiding, and back to hidden.
 */
using UnityEngine;

public class TurretBehavior : AIController
{
	public Transform DamageSource;
	public Transform GunObject;
	public float Range = 25;
	public float HeightRange = 15;
	public float BackUpDistance = 5;
	public float MovementTime = 0.7f;
	
	public override void BuildBehaviorTree( Routine root )
	{
		base.BuildBehaviorTree( root );
		
		State = TriggerState.UNTRIGGERED;
		// Hidden, so invulnerable until it first emerges.
		ActionNode hidden = new SetInvulnerability( true, DamageSource );
		// Begin and Run execute this node once here, outside the tree, so the turret is already
		// invulnerable before any branch runs.
		hidden.Begin( this );
		hidden.Run( this );
		
		Routine stateChange = new Routine( RoutineType.SELECTOR );
		root.Add( stateChange );
		
		stateChange.Add( new SetTriggeredState( TriggerState.TRIGGERING ), new ConditionTrigger( TriggerState.UNTRIGGERED ), new CheckDistance( -1, Range ), new CheckHeightRange( HeightRange ) );
		
		Routine Emerging = new Routine( RoutineType.ITERATOR );
		stateChange.Add( Emerging, new ConditionTrigger( TriggerState.TRIGGERING ) );
		Emerging.Add( new SetAnimation( 0.4f, "Emerge" ) );
		Emerging.Add( new SetInvulnerability( false, DamageSource ) );
		Emerging.Add( new SetTriggeredState( TriggerState.TRIGGERED ) );
		
		Routine Aiming = new Routine( RoutineType.PARALELL );
		stateChange.Add( Aiming, new ConditionTrigger( TriggerState.TRIGGERED ) );
		Aiming.Add( new OrientGun( GunObject ) );
		Aiming.Add( new ShootAtTarget() );
		// The hide threshold is 20 units past Range, so with the default Range of 25 the turret
		// emerges within 25 but hides only beyond 45.
		Aiming.Add( new SetTriggeredState( TriggerState.UNTRIGGERING ), new CheckDistance( Range + 20, -1f ) );
		
		Routine HidingPoint = new Routine( RoutineType.ITERATOR );
		stateChange.Add( HidingPoint, new ConditionTrigger( TriggerState.UNTRIGGERING ) );
		HidingPoint.Add( new SetAnimation( 0.4f, "Hide" ) );
		HidingPoint.Add( new SetInvulnerability( true, DamageSource ) );
		HidingPoint.Add( new SetTriggeredState( TriggerState.UNTRIGGERED ) );
		
	}
}
