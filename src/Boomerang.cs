/*
 * Flies a thrown projectile that first turns toward the Player-tagged object for homingTimer
 * seconds, then turns back toward Source and removes itself once within 2 units of it. Each frame,
 * speed bleeds off by FRIC, is pushed along the current heading by ACC and is capped at MaxSpeed.
 */
using UnityEngine;

public class Boomerang : Damager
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
    public float homingTimer = 0.5f;
    private void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    private void Update()
    {
        if (homingTimer > 0)
        {
            homingTimer -= Time.deltaTime;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);
        }
        else {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(Source.transform.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, Source.transform.position) < 2) {
                Destroy(gameObject);
            }
        }

        // For example, with FRIC 1, ACC 2 and a 0.1 s frame, a speed of 10 drops to 9.9 here and
        // then gains 0.2 along forward on the next line, staying under MaxSpeed.
        movement = movement.normalized* Mathf.Max(movement.magnitude - FRIC * Time.deltaTime,0);
        movement = Vector3.ClampMagnitude(movement + transform.forward * ACC * Time.deltaTime, MaxSpeed);

        if (currentAcc > 0)
        {
            movement = Vector3.ClampMagnitude(movement + transform.forward * movement.magnitude, MaxSpeed);
        }
        transform.position += movement * Time.deltaTime;

        // The turn rate grows by rotationDecay each second, for example from 180 to 360 degrees
        // per second after one second, so the return arc tightens over time.
        rotationSpeed = rotationSpeed + rotationDecay * Time.deltaTime;

    }
    public override void Destruction()
    {
        base.Destruction();
    }

    public override void setTrajectory(Vector3 trajectory)
    {
        transform.LookAt(transform.position + trajectory);
        movement = trajectory;

    }
}
