using UnityEngine;

/// <summary>
/// A pickup. When the player touches it, it is applied through Character.ApplyPowerup, and it is
/// removed only if that says it was used (a full meter refuses it).
/// </summary>
public class PowerUp : MonoBehaviour {

	public POWERUPTYPE Type;
	public float Amount;
	public AudioClip PickUpSound;
	public Transform PickUpEffect;

	void OnTriggerEnter(Collider other){
		Player player = other.GetComponent<Player>();
		if(player != null && player.ApplyPowerup(this)){
			Destroy(gameObject);
		}
	}
}

public enum POWERUPTYPE {
	HEALTH,
	AMMO,
	KEY,
	MAX_HEALTH
}
