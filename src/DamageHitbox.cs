/*
 * Applies contact damage from a hitbox that times out, damages objects on damageLayers through
 * SendMessage, and tears down itself and its parent when it meets destroyLayers. Update handles
 * the lifetime and the optional knockback aligned with Source's facing. The trigger and collision
 * handlers send TakeDamage, ApplyKnockback, a hit pause to the main camera, and Destruction
 * broadcasts to the touched object, Source and the camera.
 */
using UnityEngine;


public class DamageHitbox : Damager
{   
    public bool MatchKnockbackDirection;
    
    public Transform destroyAnimation;

    public float KnockbackAmt;
    public Transform SecondaryProjectile;

    public float HitSolidRumble;

    public Vector3 SourceOffset = new Vector3();
    public bool InSolid = false;

    public float HitPause = 0;
    public bool DeactivateOnHit;

    public void Start()
    {
    }

    public void Update()
    {
        if (MatchKnockbackDirection && Source != null) {
            // When matching direction, knockback follows Source's facing and is refreshed every
            // frame, so it tracks the attacker's turns.
            KnockbackDirection = Source.transform.forward * KnockbackAmt;
        }
        // A Lifetime of -1 or below disables the timer; anything above it counts down and expires
        // once it goes negative.
        if (Lifetime > -1)
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime < 0)
            {
                if (melee)
                {
                    Source.SendMessage("stopPunch");
                }

                // Both the parent and this object get Destruction before this object is destroyed,
                // so components on either side can react to the time-out.
                ranOut = true;
                if (transform.parent != null)
                {
                    transform.parent.gameObject.BroadcastMessage("Destruction");
                }
                BroadcastMessage("Destruction");
                Destroy(gameObject);
            }
        }
    }
    public void hitTarget()
    {
        // Melee hitboxes survive a target hit unless hitWall is also set; all other hitboxes are
        // destroyed.
        if (melee && !hitWall)
        {
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != Source && isActiveAndEnabled)
        {
            if ((1 << other.gameObject.layer & damageLayers)!=0)
            {
                if (DeactivateOnHit) {
                    // Disabling makes isActiveAndEnabled false, so later contacts are ignored. It
                    // also stops Update, which freezes the Lifetime countdown.
                    enabled = false;
                }
                other.gameObject.SendMessage("TakeDamage", this);
                if (!MatchKnockbackDirection) {
                    // Knockback points from the hitbox centre to the target and is scaled by
                    // KnockbackAmt.
                    other.gameObject.SendMessage("ApplyKnockback", (other.transform.position - transform.position).normalized * KnockbackAmt);
                }

                if (Source != null) {
                    Source.SendMessage("Bash");
                }
                Camera.main.SendMessage("Freeze", HitPause);


                if (HitEffect != null) {
                    Transform Effect = Instantiate(HitEffect, other.transform.position, Quaternion.identity);
                    // Parenting the effect to the target keeps it following the target as the
                    // target moves.
                    Effect.parent = other.transform;

                }
            }

            if ((1 << other.gameObject.layer & destroyLayers) != 0)
            {
                InSolid = true;

                if (transform.parent != null)
                {
                    transform.parent.gameObject.BroadcastMessage("Destruction");
                }

                BroadcastMessage("Destruction");

                    if (DeactivateOnHit) {
                    enabled = false;
                }
            }


        }
    }
    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject != Source && isActiveAndEnabled)
        {
            if ((1 << collision.gameObject.layer & damageLayers) != 0)
            {
                collision.gameObject.SendMessage("TakeDamage", this);

                if (!MatchKnockbackDirection) {
                    // Collision knockback uses only the difference in x. A target at x 3 and a
                    // hitbox at x 1 gives (KnockbackAmt, 0, 0); equal x values give zero
                    // knockback.
                    collision.gameObject.SendMessage("ApplyKnockback", (new Vector3(collision.gameObject.transform.position.x, 0, 0) - new Vector3(transform.position.x, 0, 0)).normalized * KnockbackAmt);
                }
                Camera.main.SendMessage("Freeze", HitPause);

                if (DeactivateOnHit)
                {
                    enabled = false;
                }
            }


            if ((1 << collision.gameObject.layer & destroyLayers) != 0)
            {
                // Unlike the trigger path, a collision with destroyLayers only notifies the parent
                // and does not set InSolid.
                if (transform.parent != null)
                {
                    transform.parent.gameObject.BroadcastMessage("Destruction");
                }
            }
        }


        // This runs for any collision, including one with Source or one on none of the listed
        // layers.
        if (DeactivateOnHit)
        {
            enabled = false;
        }

    }

}
