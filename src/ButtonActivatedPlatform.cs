/*
 * A platform that waits until interacted with, then travels once to waypoint 1 and stops there.
 * Its arrival is remembered in flag 0 of its PersistantObject, so Start places it at waypoint 1 on
 * a later load. OnInteract starts the move and sets the flag. ActionUpdate steps toward the
 * waypoint each frame at Speed. GetCombinedMovement reports that frame's step as the platform's
 * movement.
 */
using UnityEngine;

public class ButtonActivatedPlatform : MovingPlatform
{
    public override void Start()
    {
        this.wp = this.GetComponent<WaypointSystem>();
        base.Start();
        if (this.GetComponent<PersistantObject>().GetFlag(0) == FLAGSTATE.TRUE)
        {
            // A saved platform is placed directly at the end point, without moving there.
            this.transform.position = this.wp.WaypointPositions[1];
        }
    }

    public override void ActionUpdate()
    {
        if (this.Moving && !this.ReachedDestination)
        {
            Vector3 toWaypoint = this.wp.WaypointPositions[this.WaypointIndex] - this.transform.position;
            // Movement stops once the remaining distance fits in one frame's step. For example,
            // with Speed 2 and deltaTime 0.02 the step is 0.04, so at 0.03 away it stops.
            if (toWaypoint.magnitude <= this.Speed * Time.deltaTime)
            {
                if (this.WaypointIndex == 1)
                {
                    this.ReachedDestination = true;
                }
                else
                {
                    this.Timer = 0f;
                }
                this.Moving = false;
            }
            else
            {
                // The step is clamped to Speed per second whatever the distance.
                this.CurrentMovement = toWaypoint.normalized * this.Speed * Time.deltaTime;
            }
            this.transform.position += this.CurrentMovement;
        }
    }

    public void OnInteract()
    {
        this.Moving = true;
        // Index 1 is the only destination this class sets.
        this.WaypointIndex = 1;
        this.gameObject.GetComponent<PersistantObject>().SetFlag(0, true);
        this.Timer = 5f;
    }

    public override Vector3 GetCombinedMovement()
    {
        return this.CurrentMovement;
    }

    public float Timer;

    public bool Moving;

    public bool ReachedDestination;

    public bool PlayerOnPlatform;

    public LayerMask ActivateLayers;
}
