using UnityEngine;
using Rewired;

/// <summary>
/// Handles lock-on, hover highlighting and stick switching for the first Rewired player.
/// </summary>
public class LockOnTarget : MonoBehaviour {

    public Rewired.Player p;

    public Transform currentTarget;
    public Transform hoverTarget;

    public bool targetting;
    public bool hovering;

    bool CanSwitch; //used for controlling number of switch inputs

    protected string TargetButton = "LockOn";

    public string SwitchVertical = "Switch Vertical";
    public string SwitchHorizontal = "Switch Horizontal";

    public float maxDistance = 300f;
    public float angleRange = 0.2f;

    public bool useClosest = true;

    public Vector3 LockOnTargetOffset = new Vector3(0, 2f, 0f);       //offset of TARGET

    float MaxHeightRatio = 1.7f;
    public float VerticalRatio = 0.2f; //multiplier 


   

    void Awake()
    {
        p = ReInput.players.GetPlayer(0); //for Rewired
       
    }

    void Update()
    {
        if (targetting)
        {
            // TARGETTING SWITCH
            if (currentTarget == null)
            {
                // If the locked target is destroyed, a new lock is tried at once, and the lock
                // drops only if none is found.
                if (!PickTarget(false))
                    targetting = false;
            }
            else
            {
                Vector3 visionOffset = currentTarget.position - transform.position;
                //LOOK AHOVE OR BELOW
                if (Mathf.Abs(visionOffset.y) > new Vector2(visionOffset.x, visionOffset.z).magnitude * MaxHeightRatio)
                {

                    targetting = false;
                }
            }

            if (targetting)
            {
                // A switch needs more than 90% stick deflection, and CanSwitch allows one switch
                // per push until the stick returns below that.
                if (new Vector2(p.GetAxis(SwitchHorizontal), p.GetAxis(SwitchVertical)).magnitude > 0.9f)
                {
                    if (CanSwitch)
                    {
                        // X is negated because SwitchTarget compares it with DeltaAngle(hit,
                        // base), which is positive for targets to the left.
                        SwitchTarget(new Vector2(-p.GetAxis(SwitchHorizontal), p.GetAxis(SwitchVertical)));
                        CanSwitch = false;
                    }
                }
                else
                {
                    CanSwitch = true;
                }

            }

        }

        // PICK TARGET
        if (p.GetButtonDown(TargetButton))
        {
            if (!targetting)
            {
                if (PickTarget(false))
                {
                    targetting = true;

                    // Assumes the UI controller and its LockOnTargetEffects component exist
                    // whenever a lock is first made.
                    GameUIController.instance.LockTarget.GetComponent<LockOnTargetEffects>().Counter = 1;
                    
                }
                hovering = false;
            } else
            {
                targetting = false;
            }
        } else
        {
            // Hover highlighting runs only while not locked, so hovering and targetting are never
            // both true at the end of Update.
            if (!targetting) //Update if the target is in view?
            {
                if (PickTarget(true))
                {
                    hovering = true;
                }
                else
                {
                    hovering = false;
                }
            }
            else
            {
                hovering = false;
            }

        }
       
    }


    public bool PickTarget(bool hover) //post-Approach update; can't clean this up w/o image testing...
    {
        // Only the field matching the mode is cleared, so a hover search never drops the current
        // lock.
        Collider[] hits = Physics.OverlapSphere(transform.position, maxDistance, 512);

        if (!hover)
        {
            currentTarget = null;
        } else
        {
            hoverTarget = null;
        }

        LayerMask layerMask = GetComponent<Character>().SolidLayers;

        Transform bestTarget = null;
        float currentDist = 0f;
        float Angle = 0f;

        foreach (Collider h in hits) //Go through the objects that were found if within range
        {
            // Scaling y by VerticalRatio before normalising makes vertical offsets count less, so
            // targets above or below the view still pass the 0.3 dot test.
            Angle = Vector3.Dot(ApplyVertcalRatio(GetObjectCenter(h.transform) - transform.position).normalized, ApplyVertcalRatio(Camera.main.transform.forward).normalized); //confirm in center of camera?
            Vector3 visionOffset = GetObjectCenter(h.transform) - transform.position; //distance

            // The height test uses |x| + |z|, which is larger than the flat distance, so it allows
            // more than the break test in Update; a target can be picked and then dropped in the
            // next frame.
            if (Angle > 0.3 && Mathf.Abs(visionOffset.y) < (Mathf.Abs(visionOffset.z) + Mathf.Abs(visionOffset.x))*MaxHeightRatio && !Physics.Linecast(transform.position, GetObjectCenter(h.transform), layerMask))
            {
                if (bestTarget == null)
                {
                    bestTarget = h.transform; currentDist = Angle;
                }
                else
                {
                    // currentDist holds a dot product, so the largest value means the target
                    // nearest the view centre.
                    if (Angle > currentDist)
                    { bestTarget = h.transform; currentDist = Angle; }
                }
            }
        }
        


        if (bestTarget != null)
        {
            if (hover)
            {
                hoverTarget = bestTarget;
            }
            else
            {
                currentTarget = bestTarget;
                Camera.main.SendMessage("ResetDamping");
            }
            return true;
        }
        return false;
    }

    public bool SwitchTarget(Vector2 Direction)  //post-Approach update; could probably combine with PickTarget
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, maxDistance, 512);


        //Convienence
        Quaternion baseRotation = new Quaternion();
        Quaternion hitRotation = new Quaternion();
        Vector2 deltaAngles = new Vector2();

        // Base yaw and pitch come from the camera, but "up" comes from this body, so with a rolled
        // body the quadrants follow the body.
        baseRotation.SetLookRotation(Camera.main.transform.forward, transform.up);



        LayerMask layerMask = GetComponent<Character>().SolidLayers;

       
        //Determines which quadrant of vision chosen stick direction is in (LEFt RIGHT UP DOWN). Kinda weird..
        QUADRANT DirectionQuadrant = DetermineQuadrant(Direction);


        Transform bestTarget = null;
        float currentDist = 0f;
        float Angle = 0f;

        foreach (Collider h in hits) //Go through the objects that were found if within range
        {

            if (h.transform == currentTarget) { continue; } //skip current target, this is just for switching away

            Angle = Vector3.Dot(ApplyVertcalRatio(GetObjectCenter(h.transform) - transform.position).normalized, ApplyVertcalRatio(Camera.main.transform.forward).normalized); //confirm in center of camera?
        
            //note that the vector dot angle is practically always less than 90 degrees, on screen or not (probably because of the vertical compression)
            if (Angle > 0.3 && !Physics.Linecast(transform.position, GetObjectCenter(h.transform), layerMask))
            {
               
                // quadrant determination
                hitRotation.SetLookRotation(GetObjectCenter(h.transform) - transform.position, transform.up);
                // The vertical difference is scaled by VerticalRatio before the quadrant test, so
                // a target must lie mostly above or below to count as UP or DOWN.
                deltaAngles = new Vector2(Mathf.DeltaAngle(hitRotation.eulerAngles.y, baseRotation.eulerAngles.y), Mathf.DeltaAngle(hitRotation.eulerAngles.x, baseRotation.eulerAngles.x) * VerticalRatio);
                if (DirectionQuadrant == DetermineQuadrant(deltaAngles))
                {
                    if (bestTarget == null)
                    {
                        bestTarget = h.transform; currentDist = Angle; //set this first transform as target by default
                    }
                    else
                    {
                        // As in PickTarget, the largest dot wins, so the switch goes to the
                        // target in that quadrant nearest the view centre.
                        if (Angle > currentDist) //use angle, since that's what the direction stick/inputs control
                        {
                            bestTarget = h.transform; currentDist = Angle;
                        }
                    }
                }
            }
        }

        if (bestTarget != null)
        {
            Camera.main.SendMessage("ResetDamping"); //not sure if needed with the camera script..
            currentTarget = bestTarget;
            return true;
        }
        return false;
    }


    public QUADRANT DetermineQuadrant(Vector2 Direction)
    {
        // Ties go to the vertical branch, and a zero vector gives DOWN.
        if (Mathf.Abs(Direction.x) > Mathf.Abs(Direction.y))
        {
            if (Direction.x > 0)
            {
                return QUADRANT.RIGHT;
            }
            else
             {
                return QUADRANT.LEFT;
            }
        } else
        {
            if (Direction.y > 0)
            {
                return QUADRANT.UP;
            }
            else
            {
                return QUADRANT.DOWN;
            }

        }
    }




    public Vector3 GetTargetCenter() //updated to attempt to use the new object rather than an outdated center
    {
        // Throws if no target is locked; callers must check currentTarget first.
        Vector3 center = currentTarget.transform.position;
        ObjectBase tgt = currentTarget.GetComponent<ObjectBase>();

        if (tgt != null)
        {
            center += tgt.GetCenterOffset();
        }
        return center;
    }

    public Vector3 GetHoverTargetCenter()
    {
        // Same rule for hoverTarget, which is null when nothing is hovered.
        Vector3 center = hoverTarget.transform.position;
        ObjectBase tgt = hoverTarget.GetComponent<ObjectBase>();

        if (tgt != null)
        {
            center += tgt.GetCenterOffset();
        }
        return center;
    }

    public Vector3 GetObjectCenter(Transform tgt) //overloaded to allow any target
    {
        Vector3 center = tgt.position;
        ObjectBase obj = tgt.GetComponent<ObjectBase>();

        if (obj != null)
        {
            center += obj.GetCenterOffset();
        }
        return center;
    }

    public void FindAngleDifference(Vector3 source, Vector3 target)
    {
    }
	
    public Vector3 ApplyVertcalRatio(Vector3 Source) //used for corrected vertical camera scaling
    {
        Vector3 output = new Vector3(Source.x, Source.y * VerticalRatio, Source.z);
        return output;
    }
}
