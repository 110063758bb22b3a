/*
 * Reads player 0's input through Rewired each frame and turns it into actions on the sibling
 * Character. These actions are interact or throw, opening the log menu, ground, coyote, wall and
 * double jumps with a held-button variable height, camera-relative movement, and dash. Update runs
 * HandleMovement only when the game is not paused and the Character is enabled, and keeps the
 * inDialogue flag in step with GameManager. The check helpers turn named axes or button pairs into
 * signed floats, which HandleMovement projects onto the camera's flattened directions. Subclasses
 * can override the virtual methods and replace the protected axis and button names.
 */
using UnityEngine;

public class MovementBase : MonoBehaviour
{
    public CameraMode cameraMode;
    public Character controller;

    //Rewired Components
    private Rewired.Player p;
    /// <summary>
    /// Set to true in Awake only when Rewired reports ready, and p is fetched only in that case.
    /// </summary>
    private bool IsRewired = false;

    public Transform cam;
    protected string LeftButton;
    protected string RightButton;
    protected string ForwardButton;
    protected string BackButton;
    protected string TurnLeftButton;
    protected string TurnRightButton;
    public bool inDialogue = false;
    public string JumpButton;
    public AudioClip JumpSound;
    public bool aiming;

    public Vector3 currentMovement = new Vector3();

    protected string verticalAxis = "Move Vertical";
    protected string horizontalAxis = "Move Horizontal";
    protected string turnAxis = "Aim Horizontal";
    protected string AimButton = "Aim";

    public string DashButton = "Dash";
    public string InteractButton = "Interact";
    public string InventoryButton = "Inventory";

    public Vector3 FacingDirection = new Vector3();
    public Vector3 MovementDirection = new Vector3();
    public Vector3 AimingDirection = new Vector3();

    /// <summary>
    /// Axis readings whose magnitude is not above this count as zero in checkLateral and
    /// checkForward, but not in checkTurn.
    /// </summary>
    float DeadZone = .3f;

    public void Awake()
    {
        if (Rewired.ReInput.isReady)
        {
            IsRewired = true;
        }
        if (IsRewired)
        {
            p = Rewired.ReInput.players.GetPlayer(0);
        }
    }

    void Start()
    {
        controller = gameObject.GetComponent<Character>();
    }

    public virtual void OnEnable()
    {
        // Each time the component is enabled, it tells the main camera which mode to use and
        // clears leftover movement.
        Camera.main.gameObject.SendMessage("SetMode", cameraMode);
        currentMovement = new Vector3();
    }

    public virtual void Update()
    {
        // inDialogue is raised before HandleMovement but cleared only after it, so on the first
        // frame after dialogue ends it is still true and Interact and Inventory presses stay
        // ignored for that frame.
        if (GameManager.InDialogue)
        {
            inDialogue = true;
        }

        if (!GameManager.Paused() && controller.enabled)
        {
            HandleMovement();
        }

        if (!GameManager.InDialogue)
        {
            inDialogue = false;
        }
    }

    public virtual void HandleMovement()
    {
        #region PlayerControls
        // Interact throws a held object at the lock-on target when LockOnTarget is targetting,
        // throws without a target otherwise, and sends Interact to this object's components when
        // nothing is held.
        if (p.GetButtonDown(InteractButton) && !GameManager.Paused() && !inDialogue)
        {
            if (controller.IsHolding())
            {
                if (gameObject.GetComponent<LockOnTarget>().targetting)
                {
                    controller.Throw(gameObject.GetComponent<LockOnTarget>().currentTarget);
                }
                else
                {
                    controller.Throw();
                }
            }
            else
            {
                SendMessage("Interact");
            }
        }
        if (p.GetButtonDown(InventoryButton) && !GameManager.Paused() && !inDialogue)
        {
            LogMenuReadout.Instance.OpenMenu();
        }

        //GroundTimers
        // A press that starts a ground or wall jump does not also spend the double jump.
        bool jumpedThisFrame = false;
        // This branch runs while jump is held and the character is grounded, inside coyote time,
        // or still in a variable jump; otherwise only a wall jump can start below.
        if (p.GetButton(JumpButton) && ( controller.isGrounded || controller.CoyoteTimer > 0f || controller.JumpForceTimer > 0f))
        {

            if (controller.isGrounded || controller.CoyoteTimer > 0f)
            {
                // Jump speeds are stored as negative verticalSpeed. Without variable height the
                // full JumpForce applies at once; with it, only one frame's share applies and
                // JumpForceTimer counts in 60 Hz frames, so at 60 fps deltaTime*60 is 1 and the
                // timer starts at JUMP_FORCE_TIME.
                if (p.GetButtonDown(JumpButton))
                {
                    controller.CoyoteTimer = 0f;
                    jumpedThisFrame = true;
                    if (!controller.variableJumpHeight)
                    {
                        controller.verticalSpeed = -controller.JumpForce;
                    } else
                    {
                        controller.JumpForceTimer = (controller.JUMP_FORCE_TIME + 1) - (Time.deltaTime * 60f);
                        controller.verticalSpeed = -controller.JumpForce * Time.deltaTime;
                    }
                    GetComponent<AudioSource>().PlayOneShot(JumpSound);
                } 
            } else
            {
                // While jump is held in the air, each frame spends deltaTime*60 of the timer and
                // adds JumpForce*deltaTime. When less than one step remains, only the leftover is
                // added: a timer of 0.5 adds JumpForce*0.5/60, then the timer stops at zero.
                if (controller.JumpForceTimer < (Time.deltaTime * 60))
                {
                    controller.verticalSpeed -= controller.JumpForce * controller.JumpForceTimer / 60f;
                    controller.JumpForceTimer = 0f;
                } else
                {
                    controller.JumpForceTimer -= (Time.deltaTime * 60);
                    controller.verticalSpeed -= controller.JumpForce * Time.deltaTime;
                }
            }
        } else 
        {
            if (p.GetButtonDown(JumpButton) && controller.againstWall)
            {
                // A wall jump pushes out along the wall normal, turns to face that way, and
                // restarts the variable-jump timer so that holding jump keeps lifting on later
                // frames.
                Vector3 movement = (controller.wallNormal.normalized * controller.wallJumpForwardForce);
                controller.SetMovement(movement);
                controller.LookTowardsMovement();
                controller.SetVerticalSpeed(-controller.JumpForce * Time.deltaTime);
                controller.JumpForceTimer = controller.JUMP_FORCE_TIME;
                jumpedThisFrame = true;
            }
        }
        // Releasing jump ends any variable lift early, which gives a shorter jump.
        if (p.GetButtonUp(JumpButton))
        {
            controller.JumpForceTimer = 0f;
        }
        // A double jump needs a fresh press in the air that did not just start a ground or wall
        // jump; a press during a held variable jump also qualifies. Its use is reset on landing
        // just below.
        if (p.GetButtonDown(JumpButton) && !jumpedThisFrame && !controller.isGrounded && controller.CAN_DOUBLE_JUMP && !controller.doubleJumpUsed)
        {
            controller.verticalSpeed = -controller.doubleJumpForce;
            controller.doubleJumpUsed = true;
            controller.JumpForceTimer = controller.DOUBLE_JUMP_FORCE_TIME;
        }
        #endregion
        if (controller.isGrounded)
        {
            controller.doubleJumpUsed = false;
        }

        Vector3 newInput = new Vector3();

        CameraBase camBase = Camera.main.gameObject.GetComponent<CameraBase>();
        // The direction from the camera's centre to the player, flattened to the ground plane, is
        // forward. (z, -x) turns it a quarter turn to give the side axis; for example, campos
        // (0,0,1) gives side (1,0,0).
        Vector3 campos = (transform.position - camBase.CameraCenter).normalized;
        Vector3 flatCamForward = new Vector3(campos.x, 0.0f, campos.z).normalized;
        Vector3 flatCamSide = new Vector3(campos.z, 0.0f, -campos.x).normalized;
        newInput += checkForward() * flatCamForward;
        newInput += checkLateral() * flatCamSide;
        // Normalising gives diagonal and partial stick input the same length. AddForce receives a
        // unit vector (zero with no input), while StartDash receives the acceleration-scaled
        // vector.
        newInput = newInput.normalized * controller.GetCurrentAcceleration();
        controller.AddForce(newInput.normalized);

        if (p.GetButtonDown(DashButton))
        {
            SendMessage("StartDash", newInput);
        }
    }

    protected float checkLateral()
    {
        // The named axis is read through the dead zone, so a reading of 0.25 returns 0 and -0.6
        // returns -0.6. If the axis name is emptied, the right and left buttons are read as axes
        // and right minus left is returned.
        if (horizontalAxis != string.Empty)
        {
            if (Mathf.Abs(p.GetAxis(horizontalAxis)) > DeadZone)
            {
                return p.GetAxis(horizontalAxis);
            }
            else
            {
                return 0;

            }
        }
        else if (RightButton != string.Empty && LeftButton != string.Empty)
        {
            return (p.GetAxis(RightButton) - p.GetAxis(LeftButton));
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Uses the same scheme as checkLateral for forward and back, returning forward minus back in
    /// the button fallback.
    /// </summary>
    protected float checkForward()
    {
        if (verticalAxis != string.Empty)
        {
            if (Mathf.Abs(p.GetAxis(verticalAxis)) > DeadZone)
            {
                return p.GetAxis(verticalAxis);
            }
            else
            {
                return 0;
            }
        }
        else if (BackButton != string.Empty && ForwardButton != string.Empty)
        {
            return (p.GetAxis(ForwardButton) - p.GetAxis(BackButton));
        }
        else
        {
            return 0;
        }
    }

    protected float checkTurn()
    {
        // The turn axis is read without a dead zone, and the button fallback returns left minus
        // right.
        if (turnAxis != string.Empty)
        {
            return p.GetAxis(turnAxis);
        }
        else if (TurnLeftButton != string.Empty && TurnRightButton != string.Empty)
        {
            return (p.GetAxis(TurnLeftButton) - p.GetAxis(TurnRightButton));
        }
        else
        {
            return 0;
        }
    }
}
