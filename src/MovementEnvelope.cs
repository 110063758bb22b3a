using UnityEngine;

/// <summary>
/// A push added to a character's movement (units per second) for Duration seconds
/// (Character.AddEnvelope). Character.Bash clears them.
/// </summary>
public class MovementEnvelope {

	public Vector3 Direction;
	public float Duration;
	private float Timer;

	public MovementEnvelope(Vector3 direction, float duration){
		Direction = direction;
		Duration = duration;
	}

	public Vector3 GetDirection(){
		return Direction;
	}

	/// <summary>
	/// Advances the envelope by the frame time; false once it is over.
	/// </summary>
	public bool UpdateEnvelope(){
		Timer += Time.deltaTime;
		return Timer < Duration;
	}
}
