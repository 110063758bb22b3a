using UnityEngine;

/// <summary>
/// The hero. Its transform is kept in Player.instance from the moment it wakes, so cameras,
/// triggers and enemies can find it.
/// </summary>
public class Player : Character {

	public static Transform instance;

	public override void Awake(){
		base.Awake();
		instance = transform;
	}
}
