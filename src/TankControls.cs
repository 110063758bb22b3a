/*
 * Ground-style movement through HandleMovement: outside aim mode it ramps a clamped yaw speed on
 * the Character controller, rotates only about y, and pushes along forward by forward input minus
 * back input. While aiming it updates the aim pitch value and yaws by mouse X instead. Start must
 * fetch the controller before HandleMovement runs.
 */
using UnityEngine;

public class TankControls : MovementBase
{
    public float ROT_ACC_MOVING;
    public float ROT_FRIC_MOVING;
    public float ROT_MAX_SPEED_MOVING;

    // body controls
    public float MOV_ACC;
    public float MOV_FRIC;

	// auto-direction via INPUT DIRECTION
	public float rev_ratio = 0.5f;

    // auto-direction via AUTO-TARGET
    public string QuickTurnButton;
    public float softTargetSpeed = 10f;

	public Vector2 AimDirection = new Vector2(0f, 0f);

    void Start()
    {
        controller = this.gameObject.GetComponent<Character>();
    }

    public override void HandleMovement()
    {
        aiming = Input.GetButton(AimButton);

        if (!aiming)
        {
            // YAW, rudimentary turn speed logic
            float turnInput = checkTurn(); ;
            // Same clamp as the flight controls: speed is bounded by ROT_MAX_SPEED times the turn
            // magnitude, so it drops to zero when input stops.
            controller.rotationSpeed = Mathf.Clamp(
           controller.rotationSpeed + (controller.ROT_ACC * turnInput),
           -controller.ROT_MAX_SPEED * Mathf.Abs(turnInput),
           controller.ROT_MAX_SPEED * Mathf.Abs(turnInput)
           );

           transform.Rotate(new Vector3(0f, controller.rotationSpeed, 0f));

            // MOVEMENT
            float trav = (Mathf.Max(checkForward(), 0f) - checkBack());
            if (trav > 0f)
            {
                // startRot and endRot read the same rotation, so the lerp returns the current yaw
                // and the assignment only clears pitch and roll while moving forward.
                Vector3 startRot = (this.transform.rotation).eulerAngles;  // WYSIWYG euler angles

                Vector3 endRot = (this.transform.rotation).eulerAngles;

                this.transform.eulerAngles = new Vector3(0f, Vector3.Lerp(startRot, endRot, softTargetSpeed).y, 0f);
            }

            // A negative trav drives the body backwards along its facing.
            controller.AddForce(transform.forward * trav);

            // Clears any aim offset whenever the body is not aiming.
            AimDirection = default(Vector2); //not sure why this is here...

        } 
        else
        //if aiming
        {
            // Clamped to plus or minus 60 as in SixDegreesOfFreedom; positive Mouse Y reduces it.
            AimDirection.x = Mathf.Clamp(AimDirection.x - (Input.GetAxis("Mouse Y") * 1f), -60f, 60f);

            transform.Rotate(new Vector3(0f, AimDirection.y + Input.GetAxis("Mouse X"), 0f));
        }
    }


    float checkLeft()
    {
        if (horizontalAxis != string.Empty)
        {
            if (Input.GetAxis(horizontalAxis) < 0)
                return -Input.GetAxis(horizontalAxis);
            else
                return 0f;
        }
        else
        if (LeftButton != string.Empty)
        {
            if (Input.GetButton(LeftButton))
                return 1f;
            else
                return 0f;
        }
        else
            return 0f;

       
    }

    float checkRight()
    {
        if (horizontalAxis != string.Empty)
        {
            if (Input.GetAxis(horizontalAxis) > 0)
                return Input.GetAxis(horizontalAxis);
            else
                return 0f;
        }
        else
        if (RightButton != string.Empty)
        {
            if (Input.GetButton(RightButton))
                return 1f;
            else
                return 0f;
        }
        else
            return 0f;

        
    }

    /// <summary>
    /// Returns the magnitude of a negative verticalAxis reading, or 1 while BackButton is held if
    /// the axis name is empty.
    /// </summary>
    float checkBack()
    {
        if (verticalAxis != string.Empty)
        {
            if (Input.GetAxis(verticalAxis) < 0)
                return -Input.GetAxis(verticalAxis);
            else
                return 0f;
        }
        else
        if (BackButton != string.Empty)
        {
            if (Input.GetButton(BackButton))
                return 1f;
            else
                return 0f;
        }
        else
            return 0f;

        
    }

}
