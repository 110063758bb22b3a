/*
 * Once activated, spawns Count copies of Enemy, one every Rate seconds. Each copy faces this
 * spawner's forward and is sent that forward scaled by SpeedPercentage. TriggerActivate, as sent
 * by TriggerEnemies, switches it on.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Transform Enemy;
    public float Rate = 1;
    public int Count = 4;
    private float timer;
    public bool Activated;
    public float SpeedPercentage = 1f;
    // Use this for initialization
    void Start()
    {
        // The timer only runs while activated. With Rate 1 and Count 4, spawns come 1, 2, 3 and 4
        // seconds after activation.
        timer = Rate;
    }

    // Update is called once per frame
    void Update()
    {
        if (Activated && Count > 0)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                timer = Rate;
                Transform spawned = Instantiate(Enemy, transform.position, Quaternion.identity);
                spawned.SendMessage("SetMovementPercentage", transform.forward*SpeedPercentage);
                spawned.LookAt(transform.position + transform.forward);
                Count--;

            }
        }
    }
    void TriggerActivate()
    {
        ActivateSpawner();
    }
    void ActivateSpawner()
    {
        Activated = true;
    }
}
