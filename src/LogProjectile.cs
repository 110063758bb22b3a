/*
 * A rolling log projectile whose horizontal velocity is pinned to its flattened trajectory every
 * frame, while gravity keeps acting vertically. Its first collision starts a fuse. The visual
 * pulses in the last half second, and Destruction spawns an optional explosion.
 */
using UnityEngine;

public class LogProjectile : Damager
{
    public Transform explosion;
    public Transform VisualObject;
    public float BounceAmt;
    public float explodeTime = 0.6f;
    public float destructionTimer = -1;
    void Start()
    {

    }
    public override void setTrajectory(Vector3 trajectory)
    {
        base.setTrajectory(trajectory);
        GetComponent<Rigidbody>().AddForce(new Vector3(trajectory.x,0,trajectory.z).normalized * trajectory.magnitude);
        // Flattening keeps the full speed: (3, 4, 0) becomes (5, 0, 0).
        Trajectory = new Vector3(trajectory.x, 0, trajectory.z).normalized * trajectory.magnitude;
    }

    void Update()
    {
        GetComponent<Rigidbody>().velocity = new Vector3(Trajectory.x, GetComponent<Rigidbody>().velocity.y, Trajectory.z);

        if (destructionTimer > 0)
        {
            float oscillationCount = 1;
            if (destructionTimer < 0.5f)
            {
                // Scale stays at 1 until less than 0.5 s remains, so with the default 0.6 s fuse
                // the pulsing starts after 0.1 s.
                oscillationCount = 1 + Mathf.Sin(destructionTimer * 30 * (explodeTime - destructionTimer)) * 0.4f + (explodeTime - destructionTimer) * 0.2f;
            }
            VisualObject.localScale = new Vector3(oscillationCount, oscillationCount, oscillationCount);

            destructionTimer -= Time.deltaTime;
            if (destructionTimer <= 0)
            {
                Destruction();
            }
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Pushes against the current vertical velocity to damp bounces on impact.
        GetComponent<Rigidbody>().AddForce(new Vector3(0, -GetComponent<Rigidbody>().velocity.y*100, 0));

        if (destructionTimer < 0)
        {
            destructionTimer = explodeTime;
        }
    }
    public override void Destruction()
    {
        if (explosion != null) {
            Instantiate(explosion, transform.position, Quaternion.identity);
        }

        Destroy(gameObject);
        base.Destruction();
    }
}
