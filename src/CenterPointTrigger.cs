/*
 * Checks each frame whether the player's position lies inside this object's collider bounds, and
 * turns that into enter, stay and leave callbacks for subclasses to override. InTrigger holds the
 * previous frame's result.
 */
using UnityEngine;

public class CenterPointTrigger : MonoBehaviour {
    public bool InTrigger;
    public Collider box;

    // Use this for initialization
    void Start () {
        box = GetComponent<Collider>();
    }
	
	// Update is called once per frame
	void Update () {
	    // Tests the axis-aligned bounds box, not the collider's exact shape, so a rotated or mesh
	    // collider covers a wider region.
	    if(box.bounds.Contains(Player.instance.transform.position))
        {
            if (!InTrigger)
            {
                Enter();
                InTrigger = true;
            }
            else
            {
                Stay();
            }
        }
        else
        {
            if(InTrigger == true)
            {
                Leave();
                InTrigger = false;
            }
        }
	}

    public virtual void Enter()
    {
    }

    public virtual void Leave()
    {
    }

    public virtual void Stay()
    {
    }
}
