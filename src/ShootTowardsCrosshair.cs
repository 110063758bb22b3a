/*
 * Fires the current weapon toward whatever the main camera is looking at while player 0 holds the
 * Shoot axis past half. Each frame the game is not paused, it counts down RecentlyShot. It then
 * asks the sibling WeaponSwitcher to attack in the direction from GunSource to the point that
 * FindTargetPoint picks.
 */
using UnityEngine;

public class ShootTowardsCrosshair : MonoBehaviour
{
    public Character source;
    private Rewired.Player p;
    public bool WaitForNewPress = false;
    public float RecentlyShot;
    public LayerMask TargetHit;
    public Transform GunSource;
    public string ShootButton = "Shoot";
    public float MaxDistance = 100f;

    void Awake()
    {


        p = Rewired.ReInput.players.GetPlayer(0);
    }

    void Start()
    {
        source = gameObject.GetComponent<Character>();
        // GunSource is taken from WeaponSwitcher.DefaultSource once at start, and both components
        // are looked up on this object.
        GunSource = source.GetComponent<WeaponSwitcher>().DefaultSource;
    }

    void Update()
    {
        if (!GameManager.Paused() && gameObject.GetComponent<WeaponSwitcher>() != null)
        {
            if (RecentlyShot > 0)
            {
                RecentlyShot -= Time.deltaTime;
            }
            if (p.GetAxis(ShootButton) > 0.5f && !WaitForNewPress && (gameObject.GetComponent<WeaponSwitcher>().CurrentGun != null))
            {
                if (!gameObject.GetComponent<WeaponSwitcher>().AttackInProgress())
                {
                    // RecentlyShot is set to two seconds only when no attack is running and the
                    // gun points; the attack call below runs either way.
                    if (gameObject.GetComponent<WeaponSwitcher>().CurrentGun.PointGun)
                    {
                        RecentlyShot = 2f;
                    }
                }
                gameObject.GetComponent<WeaponSwitcher>().Attack((FindTargetPoint() - GunSource.transform.position).normalized, 0);
            }
            else if (p.GetAxis(ShootButton) < 0.5f)
            {
                WaitForNewPress = false;
            }
        }
    }

    public Vector3 FindTargetPoint()
    {
        RaycastHit hit;

        // The aim point is the first hit on TargetHit layers within MaxDistance along the camera's
        // forward, or else the point MaxDistance ahead, which is 100 units by default.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, MaxDistance, TargetHit))
        {
            return hit.point;
        }
        else
        {
            return Camera.main.transform.position + (Camera.main.transform.forward * MaxDistance);
        }
    }
}
