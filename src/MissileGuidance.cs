/*
 * Steers a homing missile toward the Player-tagged object with a turn rate that decays to zero, so
 * the missile commits to a heading. Once its speed falls to 0.2, it latches its acceleration on
 * and then roughly doubles its speed each frame up to MaxSpeed. A child DamageHitbox's Lifetime
 * drives a warning pulse of the visual in the last second.
 */
using UnityEngine;

public class MissileGuidance : ObjectBase
{
    public Transform target;
    public Transform explosion;

    public float currentAcc;
    public Vector3 movement;
    public float rotationSpeed = 180;
    public float rotationDecay = 180;

    public float ACC = 2;
    public float FRIC = 1;
    public float MaxSpeed = 50;
    public override void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    public override void Update()
    {
        DamageHitbox HitboxComponent = GetComponentInChildren<DamageHitbox>();
        if (HitboxComponent != null)
        {
            if (HitboxComponent.Lifetime < 1)
            {
                // Only the x and z scales pulse; y stays at 1.
                float oscillationCount = 1 + Mathf.Sin(HitboxComponent.Lifetime * 30 * (1 - HitboxComponent.Lifetime))*0.4f;
                VisualObject.localScale = new Vector3(oscillationCount, 1, oscillationCount);
            }
        }


        if (target != null)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);
        }

        movement = movement.normalized* Mathf.Max(movement.magnitude - FRIC * Time.deltaTime,0);
        if (movement.magnitude <= 0.2f) {
            currentAcc = ACC;
        }
        movement += transform.forward * currentAcc * Time.deltaTime;
        if (currentAcc > 0) {
            // Adding forward scaled by the current magnitude nearly doubles the speed each frame.
            // From 0.2, speed passes 50 after about eight frames, after which the clamp holds it.
            movement = Vector3.ClampMagnitude(movement + transform.forward * movement.magnitude, MaxSpeed);
        }
        transform.position += movement * Time.deltaTime;

        // With the defaults, the missile can turn for only one second in total.
        rotationSpeed = Mathf.Max(0, rotationSpeed - rotationDecay * Time.deltaTime);

    }

    public override void Destruction()
    {
        base.Destruction();

        Instantiate(explosion, transform.position, Quaternion.identity);
    }

    public void setTrajectory(Vector3 trajectory) {
        transform.LookAt(transform.position + trajectory);
        movement = trajectory;

    }
}
