/*
 * Steers a flying enemy that alternates between looping in place and homing on the Player-tagged
 * object, but only while it is ahead of the player on the z axis. loopTimer drives the cycle: from
 * 0 up to LOOP_TIME the bee loops, then the timer is reset to a negative value and the bee homes
 * until the timer climbs back to 0. Position integrates movement every frame whatever the phase,
 * so once the bee falls behind the player it keeps its last velocity in a straight line.
 */
using UnityEngine;

public class BeeGuidance : ObjectBase
{
    public Transform target;
    public Transform explosion;

    public float currentAcc;
    public Vector3 movement;
    public float rotationSpeed = 180;
    public float rotationDecay = 180;

    public float loopTimer;
    public Quaternion loopVector;

    public float LoopSpeed;
    public Vector3 currentUp;

    public float ACC = 2;
    public float FRIC = 1;
    public float MAX_SPEED = 70;
    public float LOOP_TIME = 5;
    public override void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
        loopTimer = 0;
    }

    public override void Update()
    {
        if (transform.position.z > Player.instance.transform.position.z)
        {
            if (loopTimer > LOOP_TIME)
            {
                // Negative values between -4 and -1 select the homing phase. Because the timer
                // rises by one per second, the bee homes for 1 to 4 seconds before looping again.
                loopTimer = -1 - Random.value * 3;
            }
            else if (loopTimer >= 0)
            {
                LoopSpeed += 200 * Time.deltaTime;
                if (Mathf.Floor(loopTimer * 60) % 5 == 0)
                {
                    currentUp = transform.up + transform.forward;
                }

                // Pitches nose-up 190 degrees per second around its own right axis to draw the loop.
                transform.rotation = transform.rotation * Quaternion.AngleAxis(-190 * Time.deltaTime, Vector3.right);

                // During the loop, speed bleeds off by FRIC per second but never drops below 10.
                // With LOOP_TIME at 5, the bee pitches through about 950 degrees per loop phase.
                movement = transform.forward * Mathf.Max(10, movement.magnitude - FRIC * Time.deltaTime);
            }
            else
            {
                Vector3 rotations = Quaternion.LookRotation(target.position - transform.position).eulerAngles;


                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.position - transform.position, transform.up), rotationSpeed * Time.deltaTime);

                movement = transform.forward * Mathf.Min(MAX_SPEED, movement.magnitude + ACC * Time.deltaTime);

                // rotationSpeed is not restored between homing phases. With the default 180 and a
                // decay of 180 per second, the bee stops turning after one second of total homing.
                rotationSpeed = Mathf.Max(0, rotationSpeed - rotationDecay * Time.deltaTime);
            }
            loopTimer += Time.deltaTime;
        }

        
        transform.position += movement * Time.deltaTime;

        GetComponentInChildren<Animator>().SetFloat("MovementSpeed", movement.magnitude);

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
