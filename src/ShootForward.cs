/*
 * Turns Rewired player 0's fire inputs into throws and Gun attacks while the game is unpaused and
 * the Character is enabled. The primary input either throws a held object or fires; it picks the
 * lock-on target, then the hover target, then the point the main camera looks at. The secondary
 * input attacks every frame while held and calls Release once it is let up.
 */
using UnityEngine;
using Rewired;

public class ShootForward : MonoBehaviour {

	public string ShootButton = "Shoot";
	public string ShootButton2 = "SecondaryFire";
	public float MaxDistance = 100;
	public float PreviousHold = 0;
	public LayerMask TargetHit = 0;

	public float RecentlyShot = 0;
	public Character source;
	private Rewired.Player p;

	/// <summary>
	/// Set after a throw, so holding primary doesn't act again until the axis drops below 0.5.
	/// </summary>
	public bool WaitForNewPress = false;

	void Awake()
	{
		p = ReInput.players.GetPlayer(0);
	}

	void Start () {
		source = gameObject.GetComponent<Character>();
	}

	public Vector3 FindTargetPoint()
	{
		RaycastHit hit = new RaycastHit();
		// Returns the hit point of the main camera's forward ray on TargetHit layers, or the point
		// MaxDistance straight ahead on a miss; attacks aim from this object toward it.
		if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, MaxDistance, TargetHit))
		{
			return hit.point;
		}else{
			return Camera.main.transform.position + Camera.main.transform.forward * MaxDistance;
		}
	}

	// Update is called once per frame
	void Update () {
		if (!GameManager.Paused() && source.enabled){
			if (RecentlyShot > 0){
				RecentlyShot -= Time.deltaTime;
			}
			if (p.GetAxis(ShootButton) > 0.5f && !WaitForNewPress){
				if (source.IsHolding()){
					if(gameObject.GetComponent<LockOnTarget>().targetting){
						source.Throw(gameObject.GetComponent<LockOnTarget>().currentTarget);
					}else{
						source.Throw();
					}
					WaitForNewPress = true;
				}else{
					// RecentlyShot is set to 2 seconds only when a pointed gun starts an attack,
					// and it counts down while unpaused.
					if (!gameObject.GetComponent<Gun>().AttackInProgress() && gameObject.GetComponent<Gun>().CurrentGun.PointGun){
						RecentlyShot = 2;
					}
					if(gameObject.GetComponent<LockOnTarget>().targetting){
						gameObject.GetComponent<Gun>().Attack(gameObject.GetComponent<LockOnTarget>().currentTarget,0);
					}else if(gameObject.GetComponent<LockOnTarget>().hovering){
						gameObject.GetComponent<Gun>().Attack(gameObject.GetComponent<LockOnTarget>().hoverTarget,0);
					}else{
						gameObject.GetComponent<Gun>().Attack((FindTargetPoint() - transform.position).normalized,0);
					}
				}
			}else if(p.GetAxis(ShootButton) < 0.5f){
				WaitForNewPress = false;
			}

			if (p.GetAxis(ShootButton2) > 0.5f){
				RecentlyShot = 0;
				gameObject.GetComponent<Gun>().Attack(transform.forward,1);
				PreviousHold = p.GetAxis(ShootButton2);
			}

			// Release fires when the axis falls more than 0.25 below its last held value, for
			// example held at 0.9 and then read at 0.6.
			if (p.GetAxis(ShootButton2) < PreviousHold - 0.25f){
				RecentlyShot = 0;
				gameObject.GetComponent<Gun>().Release();
				PreviousHold = 0;
			}
		}
	}
}
