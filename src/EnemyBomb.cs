/*
 * A lobbed bomb whose first collision starts a fuse of explodeTime seconds. It pulses its visual
 * scale while the fuse burns, then spawns an explosion and destroys itself.
 */
using UnityEngine;

public class EnemyBomb : Damager
{
    public Transform explosion;
    public Transform VisualObject;
    public float explodeTime = 0.6f;
    public float destructionTimer = -1;
    void Start()
    {
        
    }
    public override void setTrajectory(Vector3 trajectory)
    {
        base.setTrajectory(trajectory);
        GetComponent<Rigidbody>().AddForce(Trajectory);
    }

    void Update()
    {
        if (destructionTimer > 0)
        {
            // For example, with explodeTime 0.6 and 0.3 s left, sin(2.7) times 0.4 adds about 0.17
            // and the elapsed time adds 0.15, giving a scale near 1.32.
            float oscillationCount = 1 + Mathf.Sin(destructionTimer * 30 * (explodeTime - destructionTimer)) * 0.4f + (explodeTime - destructionTimer) * 0.5f;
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
        GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, GetComponent<Rigidbody>().velocity.z);

        // A value of -1 marks an unlit fuse, so later bounces do not restart a fuse that is
        // already burning.
        if (destructionTimer < 0) { 
            destructionTimer = explodeTime;
        }
    }
    public override void Destruction()
    {
        Instantiate(explosion, transform.position, Quaternion.identity);

        Destroy(gameObject);
        base.Destruction();
    }
}
