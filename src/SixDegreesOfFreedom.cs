/*
 * Drives a free-flying body from Unity Input axes and buttons through the HandleMovement override.
 * While the aim button is up, yaw, pitch and roll speeds on the Character controller are ramped,
 * clamped and applied as one rotation. Thrust along the body's up, forward and right axes is then
 * summed into a single force. While aiming, only the aim pitch value and mouse yaw change. Start
 * must have fetched the controller before HandleMovement runs.
 */
using UnityEngine;

public class SixDegreesOfFreedom : MovementBase
{
    public float ROT_ACC_MOVING;
    public float ROT_FRIC_MOVING;
    public float ROT_MAX_SPEED_MOVING;

    // CONTROLS

    // must be in Project Settings>Input
    // up/down elevation
    public string elevateButton;
    public string descendButton;

    // pitch
    public string turnUpButton;
    public string turnDownButton;

    // roll left/right
    public string rollLeftButton;
    public string rollRightButton;

    // seldom-used settings
    public bool Forward_Movement = true;
    public bool Lateral_Movement = true;
    public bool Vertical_Movement = true;
    public bool Pitch = true;
    public bool Yaw = true;
    public bool Roll = true;

    // axis controls / replacements
    public string elevationAxis = "Elevation";
    public string pitchAxis = "Mouse Y";
    public string rollAxis = "Roll";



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
            //pitchspeed is the same thing because of roll

            // YAW, rudimentary turn speed logic
            float turnInput = checkTurn();
            float pitchInput = checkPitch();
            float rollInput = checkRoll();

            if (Yaw)
            { 
                // Clamping to plus or minus ROT_MAX_SPEED times the input magnitude caps speed by
                // stick deflection and snaps it to zero with no input; e.g. ROT_ACC 2,
                // ROT_MAX_SPEED 5, speed 4 and input 0.5 give 5, clamped to 2.5.
                controller.rotationSpeed = Mathf.Clamp(
               controller.rotationSpeed + (controller.ROT_ACC * turnInput),
               -controller.ROT_MAX_SPEED * Mathf.Abs(turnInput),
               controller.ROT_MAX_SPEED * Mathf.Abs(turnInput)
               );
            }

            if (Pitch)
            {
                controller.pitchSpeed = Mathf.Clamp(
               controller.pitchSpeed + (controller.ROT_ACC * pitchInput),
               -controller.ROT_MAX_SPEED * Mathf.Abs(pitchInput),
               controller.ROT_MAX_SPEED * Mathf.Abs(pitchInput)
               );
            }

            if (Roll)
            {
                // Roll builds on rollSpeed, and its clamp depends only on rollInput.
                controller.rollSpeed = Mathf.Clamp(
                controller.rollSpeed + (controller.ROT_ACC * rollInput),
                -controller.ROT_MAX_SPEED * Mathf.Abs(rollInput),
                controller.ROT_MAX_SPEED * Mathf.Abs(rollInput)
                );
            }

           
            // Pitch, yaw and roll speeds go on x, y and z as degrees about the body's local axes,
            // once per call.
            transform.Rotate(new Vector3(controller.pitchSpeed, controller.rotationSpeed, controller.rollSpeed));

            // MOVEMENT
            Vector3 forces;
            forces = new Vector3();

            if (Vertical_Movement) // up/down elevation
                forces = forces + (checkElevation() * transform.up);

            if (Forward_Movement) // forwards/backwards thrust
                forces = forces + (checkForward() * transform.forward);

            if (Lateral_Movement) // left/right strafe
                forces = forces + (checkLateral() * transform.right);

            // Each input scales a direction taken from the body's current orientation, so the
            // summed force turns with the body.
            controller.AddForce(forces);

            AimDirection = default(Vector2);

        }
        else
        //if aiming
        {
            // Positive Mouse Y lowers the value, which stays within plus or minus 60; e.g. 59 with
            // Mouse Y of -3 becomes 62, clamped to 60.
            AimDirection.x = Mathf.Clamp(AimDirection.x - (Input.GetAxis("Mouse Y") * 1f), -60f, 60f);

            transform.Rotate(new Vector3(0f, AimDirection.y + Input.GetAxis("Mouse X"), 0f));
        }

    }


    /// <summary>
    /// The axis name takes priority over LeftButton; a negative reading comes back as its
    /// magnitude, so -0.7 gives 0.7, while the button gives 1 or 0.
    /// </summary>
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

    /// <summary>
    /// Mirror of checkLeft for positive readings of horizontalAxis, or RightButton.
    /// </summary>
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
    /// Like checkLeft on verticalAxis and BackButton, returning how far the axis is pulled below
    /// zero.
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

    /// <summary>
    /// The axis comes first; the button pair is read only when both names are set, and their
    /// difference gives a signed value, so one missing name yields 0.
    /// </summary>
    protected float checkElevation() // up/down
    {
        if (elevationAxis != string.Empty)
        {
            return Input.GetAxis(elevationAxis);
        }
        
        if (elevateButton != string.Empty && descendButton != string.Empty)
        {
            return Input.GetAxis(elevateButton) - Input.GetAxis(descendButton);
        }
        
        return 0f;
        
    }

    /// <summary>
    /// Same priority as checkElevation; since pitchAxis defaults to Mouse Y, the buttons only
    /// matter once that name is cleared.
    /// </summary>
    protected float checkPitch() // pitch up/down
    {
        if (pitchAxis != string.Empty)
        {
            return Input.GetAxis(pitchAxis);
        }

        if (turnUpButton != string.Empty && turnDownButton != string.Empty)
        {
            return Input.GetAxis(turnUpButton) - Input.GetAxis(turnDownButton);
        }

        return 0f;

    }

    /// <summary>
    /// Same pattern, with the left button counting positive and the right negative before the value
    /// feeds rollSpeed.
    /// </summary>
    protected float checkRoll() // roll left/right
    {
        if (rollAxis != string.Empty)
        {
            return Input.GetAxis(rollAxis);
        }

        if (rollLeftButton != string.Empty && rollRightButton != string.Empty)
        {
            return Input.GetAxis(rollLeftButton) - Input.GetAxis(rollRightButton);
        }
        
        return 0f;

    }

}
