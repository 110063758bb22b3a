/*
 * Positions and rotates a camera around a target each frame according to a selectable mode, and
 * fades scene fog between settings. UpdateCamera does the per-frame work. When the target's
 * Character is falling or disabled it plays a one-shot death move. Otherwise it calls the base
 * update, advances any fog fade and dispatches to Follow, BehindTheShoulder, LockOn or
 * FirstPerson. Each of those modes starts from the pose saved last frame, builds a new pose from
 * Rewired input and the target, eases toward it and then pulls the camera in front of blocking
 * geometry through SnapInFront.
 */
using UnityEngine;
using Rewired;

/// <summary>
/// Modes dispatched by UpdateCamera; OVERRIDE has no handler of its own and only refreshes
/// forwardNormal, so the camera keeps the position restored from the previous frame.
/// </summary>
public enum CameraMode
{
    FOLLOW,
    SHOULDER,
    LOCKON,
    OVERRIDE,
    FIRSTPERSON
}

public class MultiCamera : CameraBase
{
    // Current mode of the camera
    private CameraMode mode = new CameraMode();

    private Rewired.Player p;

    [Header("General Variables")]
    public float minFollowDistance = 4;
    public float MovementSpeed = 2;
    public float ACC = 1;
    public float FRIC = 3;
    public float MovementDampening = 5;
    public float AngleDampening = 1;
    public float zoomSpeed = 0.2f;
    public float angleSpeed = 0.2f;
    public float pitchMin = -80;    // Pitch bounds
    public float pitchMax = 80;

    // Vector3 represeting force of player input on the camera, as well as movement
    private Vector3 movement = new Vector3();
    /// <summary>
    /// Offset along the camera's view applied after positioning; negative values pull the camera
    /// back, positive values push it in.
    /// </summary>
    public float movementZoom = 0;
    public float movementAngle = 0;
    public float targetMovementAngle = 0;

    [Header("Follow Variables")]
    public Vector3 FollowOffset = new Vector3();
    public bool Follow_restrictMovement = false;

    [Header("Shoulder Variables")]
    public Vector3 AimOffset = new Vector3(1, 0, 0);
    public bool followPlayerRotation = true;
    public bool controlPlayer = true;

    [Header("LockOn Variables")]
    public Vector3 LockOnOffset = new Vector3(1, 0, 0);
    public float Height = 8;

    private Vector3 UnmodifiedPosition = new Vector3();     // Player position, to be applied to new camera position
    private Quaternion oldR;                        // Old camera rotation
    private Vector3 oldP;                           // Old camera position

    /// <summary>
    /// Progress of the death move in unscaled seconds; 0 means not started, and the move stops
    /// advancing once it passes 1.
    /// </summary>
    public float DeathCounter = 0.0f;
    private Vector3 DeathPosition = new Vector3();
    private Quaternion DeathRotation = new Quaternion();
    private Vector3 DeathStartPosition = new Vector3();
    private Quaternion DeathStartRotation = new Quaternion();

    private float TargetFogDensity;
    private Color TargetFogColor;
    private float OldFogDensity;
    private Color OldFogColor;
    private float DefaultFogDensity;
    private Color DefaultFogColor;

    private Vector3 OldLocation = new Vector3();
    private bool StartFollow = true;

    /// <summary>
    /// Multiplier on rotation smoothing in Follow and LockOn, and on position smoothing in LockOn;
    /// ResetDamping sets it to 0 and UpdateCamera raises it back to 1 over half a second at
    /// AngleResetSpeed 2.
    /// </summary>
    public float AngleTimer = 1;

    // Dampening reset rate
    private float AngleResetSpeed = 2;

    // Snapping stuff
    public bool SnapInFrontOfObjects = true;
    /// <summary>
    /// Start point of the snap linecast, 2 units above the target center.
    /// </summary>
    private Vector3 SnapOffset = new Vector3(0, 2, 0);
    public float SnapDistance = .3f;

    /// <summary>
    /// FogCounter runs from 0 to 1 during a fade, and at FogChangeRate 2 a fade lasts half a
    /// second; starting at 1 means no fade is running.
    /// </summary>
    private float FogCounter = 1;
    private float FogChangeRate = 2;

    void Awake()
    {
        // Input comes from Rewired player 0, and the scene fog at load is cached so ResetFog can
        // restore it.
        p = ReInput.players.GetPlayer(0);
        DefaultFogColor = RenderSettings.fogColor;
        DefaultFogDensity = RenderSettings.fogDensity;
    }

    public override void Start()
    {

        if (Target == null)
        {
            Target = Player.instance;
        }

        // Places the camera FollowDistance behind the target center along its current facing, and
        // seeds the saved pose so the first frame's smoothing starts here.
        StartFollowDistance = FollowDistance;
        transform.position = GetCenter(Target) - transform.forward * FollowDistance;
        UnmodifiedPosition = transform.position;
        oldP = transform.position;
        oldR = transform.rotation;

        base.Start();
    }

    public override void UpdateCamera()
    {

        // While the target's Character is falling or disabled, only the death move runs, and the
        // early return skips the base update, the fog fade and the mode logic.
        if (Target.GetComponent<Character>().Falling || !Target.GetComponent<Character>().enabled)
        {
            // Run death action
            if (DeathCounter <= 0)
            {
                // First frame only: the end position is 4 units down the camera's up axis and the
                // end rotation is rolled 90 degrees about the view axis, found by rotating the
                // transform and then restoring its angles.
                DeathPosition = transform.position - transform.up * 4;
                Vector3 temp = transform.eulerAngles;
                transform.Rotate(Vector3.forward, 90);
                DeathRotation = transform.rotation;
                transform.eulerAngles = temp;
                DeathCounter += Time.unscaledDeltaTime;

                DeathStartPosition = transform.position;
                DeathStartRotation = transform.rotation;
            }

            if (DeathCounter <= 1)
            {
                // Over about one unscaled second the position slerps toward the end pose, while
                // the rotation turns at most 100 degrees per scaled second.
                transform.position = Vector3.Slerp(DeathStartPosition, DeathPosition, DeathCounter);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, DeathRotation, 100 * Time.deltaTime);
                DeathCounter += Time.unscaledDeltaTime;
            }

            return;
        }

        base.UpdateCamera();

        // Example: with deltaTime 0.1 each frame adds 0.2, so density and color reach the target
        // in five frames.
        if (FogCounter < 1)
        {
            FogCounter = Mathf.Min(FogCounter + FogChangeRate * Time.deltaTime, 1);
            RenderSettings.fogDensity = Mathf.Lerp(OldFogDensity, TargetFogDensity, FogCounter);
            RenderSettings.fogColor = Color.Lerp(OldFogColor, TargetFogColor, FogCounter);
        }


        // Each mode starts from last frame's stored result, so changes made to the transform
        // between frames are discarded.
        transform.position = UnmodifiedPosition;

        switch (mode)
        {
            case CameraMode.FOLLOW:
                Follow();
                break;
            case CameraMode.SHOULDER:
                BehindTheShoulder();
                break;
            case CameraMode.LOCKON:
                LockOn();
                break;
            case CameraMode.FIRSTPERSON:
                FirstPerson();
                break;
            default:
                forwardNormal = transform.forward;
                break;
        }

        // Save last offset so we don't move the camera during splitscreen stuff
        UnmodifiedPosition = transform.position;

        if (AngleTimer < 1)
        {
            AngleTimer = Mathf.Min(AngleTimer + AngleResetSpeed * Time.deltaTime, 1);
        }
    }

    public void FirstPerson()
    {

        Character character = Target.GetComponent<Character>();

        // Store old pitch for comparison
        float oldPitch = transform.eulerAngles.x;

        // The position sits at the character plus FollowOffset. Yaw is retaken from the target
        // every frame, so horizontal input only offsets it for the current frame, while pitch
        // builds on the previous frame's value.
        transform.position = character.transform.position + FollowOffset;

        transform.eulerAngles = new Vector3(UnmodifiedRotation.x, Target.rotation.eulerAngles.y, UnmodifiedRotation.z);
        Vector3 angles = new Vector3(oldPitch, transform.eulerAngles.y, transform.eulerAngles.z);
        float sideC = p.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float verticC = p.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        // Euler x comes back in 0..360; folding values above 180 to negatives (350 becomes -10)
        // lets the clamp to pitchMin..pitchMax work across the horizon, and the same folding is
        // used in the other modes.
        if (angles.x > 180)
        {
            angles.x -= 360;
        }

        pitch = Mathf.Clamp(angles.x + verticC, pitchMin, pitchMax);
        angles.x = pitch;


        angles.y += sideC;
        transform.eulerAngles = angles;
    }

    public void BehindTheShoulder()
    {

        Character character = Target.GetComponent<Character>();

        // Store these two off before recalculating them
        Quaternion oldRo = transform.rotation;
        Vector3 oldPo = transform.position;
        // Starts from the unoffset pivot saved last frame, so the aim offset and zoom don't
        // accumulate from frame to frame.
        transform.position = CameraCenter;

        // Store old pitch for comparison
        float oldPitch = transform.eulerAngles.x;

        // If we have follow player rotation on, only the left stick can move the camera
        if (followPlayerRotation)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
        }



        // The distance behind the target is recomputed both before and after the input is applied,
        // keeping the orbit centred on the target.
        transform.position = GetCenter(Target) + transform.forward * -FollowDistance;

        Vector3 angles = new Vector3(oldPitch, transform.eulerAngles.y, transform.eulerAngles.z);
        float sideC = p.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float verticC = p.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        if (angles.x > 180)
        {
            angles.x -= 360;
        }

        pitch = Mathf.Clamp(angles.x + verticC, pitchMin, pitchMax);
        angles.x = pitch;


        angles.y += sideC;
        transform.eulerAngles = angles;


        transform.position = GetCenter(Target) + transform.forward * -FollowDistance;
        Quaternion oldRotation = transform.rotation;
        transform.rotation = oldRotation; // Extra step it

        // Saves the pivot before offsets for the next frame's start.
        CameraCenter = transform.position;

        CalculateZoom(character);


        offset = AimOffset;

        // AimOffset shifts the camera sideways and up, and movementZoom moves it along the view.
        transform.position += offset.x * transform.right + offset.y * transform.up + transform.forward * movementZoom;


        // Eases from last frame's position: with MovementDampening 5 and 0.02 s frames, the camera
        // covers 10% of the gap each frame.
        transform.position = Vector3.Lerp(oldPo, transform.position, MovementDampening * Time.deltaTime);

        // Set old values
        oldP = transform.position;
        OldLocation = oldPo;
        oldR = transform.rotation;

        SnapInFront();
    }

    public void NewFollow()
    {

        // Only records the current pose as the smoothing base and snaps out of geometry; no new
        // pose is computed.
        oldP = transform.position;
        oldR = transform.rotation;
        SnapInFront();
    }

    public void Follow()
    {


        Character character = Target.gameObject.GetComponent<Character>();

        // Restores last frame's pose as the base for smoothing.
        transform.position = oldP;
        transform.rotation = oldR;
        // On the first call, places the camera FollowDistance behind OldLocation.
        if (StartFollow)
        {
            transform.position = OldLocation - transform.forward * FollowDistance;
        }
        StartFollow = false;
        OldLocation = Target.transform.position;

        // Store old pitch for comparison
        float oldPitch = transform.eulerAngles.x;

        if (Follow_restrictMovement)
        {
            transform.LookAt(Target, new Vector3(0, 1, 0));
        }

        Vector3 angles = new Vector3(oldPitch, transform.eulerAngles.y, transform.eulerAngles.z);

        transform.eulerAngles = angles;
        // Projections of the walk direction on the camera's forward and right axes, each in -1..1
        // and 0 when not walking.
        float dotZ = Vector3.Dot(character.WalkMovement.normalized, transform.forward);
        float dotX = Vector3.Dot(character.WalkMovement.normalized, transform.right);
        forwardNormal = transform.forward;

        // While falling, the camera keeps its restored position instead of re-centring behind the
        // target.
        if (!character.Falling)
        {
            transform.position = GetCenter(Target) - transform.forward * FollowDistance;
        }

        // Moves movementAngle a fixed fraction angleSpeed of the way per frame toward
        // targetMovementAngle scaled by sideways movement.
        movementAngle = Mathf.Lerp(movementAngle, targetMovementAngle * dotX, angleSpeed);

        transform.LookAt(Target);

        Quaternion temp = transform.rotation;
        transform.rotation = Quaternion.Slerp(oldR, temp, AngleDampening * AngleTimer * Time.deltaTime);

        transform.eulerAngles = angles;

        CameraCenter = transform.position;

        // Walking away from the camera (dotZ > 0) eases zoom toward -MaxZoomOut*dotZ, and walking
        // toward it eases toward -MaxZoomIn*dotZ. Say MaxZoomOut were 2 and dotZ 1: the target is
        // -2, and at zoomSpeed 0.2 the zoom covers 20% of the gap each frame.
        if (dotZ > 0)
        {
            movementZoom = Mathf.Lerp(movementZoom, dotZ * -MaxZoomOut, zoomSpeed);
        }
        else
        {
            movementZoom = Mathf.Lerp(movementZoom, dotZ * -MaxZoomIn, zoomSpeed);
        }
        offset = FollowOffset;

        if (!character.Falling)
        {
            transform.position += transform.right * offset.x + transform.up * offset.y + transform.forward * movementZoom;
        }

        transform.position = Vector3.Lerp(oldP, transform.position, MovementDampening * Time.deltaTime);

        angles = transform.eulerAngles;

        if (angles.x > 180)
        {
            angles.x -= 360;
        }
        Vector3 oldAngles = angles;
        float sideC = p.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float verticC = p.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        // Example: at pitch 78 with +5 input the clamp gives 80, so angleChange.x is 2 and the
        // orbit tilts only 2 degrees.
        pitch = Mathf.Clamp(angles.x + verticC, pitchMin, pitchMax);
        angles.x = pitch;


        angles.y += sideC;


        // angleChange.x is the pitch change after clamping, so orbiting stays within the pitch bounds.
        Vector3 angleChange = angles - oldAngles;
        // Orbits around the target center, yawing by the raw horizontal input and pitching by the
        // clamped change.
        transform.RotateAround(GetCenter(Target), transform.up, sideC);
        transform.RotateAround(GetCenter(Target), transform.right, angleChange.x);


        // Clears the roll that the two orbits can leave behind.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);


        // Set old values
        oldP = transform.position;
        oldR = transform.rotation;


        SnapInFront();
    }

    public Vector3 GetCenter(Transform t)
    {
        // Returns the target position plus the Character's CenterOffset when it has a Character,
        // and the plain position otherwise.
        Vector3 pos = t.transform.position;
        Character character = t.GetComponent<Character>();
        if (character != null)
        {
            pos += character.CenterOffset;
        }
        return pos;
    }

    public void LockOn()
    {


        LockOnTarget target = Target.GetComponent<LockOnTarget>();

        // Store these two off before recalculating them
        Quaternion oldRo = transform.rotation;
        Vector3 oldPo = transform.position;
        transform.position = CameraCenter;

        // Yaw is taken from the target; without a current lock target the camera stays at the
        // saved pivot.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, 0);

        if (target.currentTarget != null)
        {
            // Places the camera on the line from the lock target through the player,
            // FollowDistance beyond the player and Height units up.
            transform.position = GetCenter(Target) + (GetCenter(target.currentTarget) - GetCenter(Target)).normalized * -FollowDistance + new Vector3(0, 1, 0) * Height;
        }

        CameraCenter = transform.position;

        // yDiff is how far the camera sits below the target center, or 0 if it is above. Lifting
        // by half of it keeps the camera from dropping far under the player; for example, 2 units
        // below gives 1 unit up.
        float yDiff = Mathf.Min(Vector3.Dot(transform.position - GetCenter(Target), new Vector3(0, 1, 0)), 0);


        offset = LockOnOffset;

        transform.position = transform.position + offset.x * transform.right + offset.y * transform.up + transform.up * -yDiff * 0.5f;

        if (target.currentTarget != null)
        {
            // Aims at a point one third of the way from the player to the lock target.
            transform.LookAt(GetCenter(Target) + ((GetCenter(target.currentTarget.transform) - GetCenter(Target)) * 0.33f));
        }

        Quaternion temp = transform.rotation;
        // AngleTimer scales both rotation and position smoothing here, so right after ResetDamping
        // the camera holds still and eases back in over half a second.
        transform.rotation = Quaternion.Slerp(oldRo, temp, AngleDampening * AngleTimer * Time.deltaTime);

        transform.position = Vector3.Lerp(oldPo, transform.position, MovementDampening * AngleTimer * Time.deltaTime);

        // Set old values
        oldP = transform.position;
        OldLocation = oldPo;
        oldR = transform.rotation;

        SnapInFront();
    }

    public void ResetDamping()
    {
        AngleTimer = 0;
    }

    public void CalculateZoom(Character character)
    {
        // Backward speed (a negative percentage) raises movementZoom at zoomSpeed per second, up
        // to MaxZoomIn times the speed. Forward speed lowers it down to MaxZoomOut times the
        // speed. A value already beyond the new limit jumps straight to it.
        if (character.SpeedPercentage() < 0)
        {
            movementZoom = Mathf.Min(movementZoom + zoomSpeed * Time.deltaTime, MaxZoomIn * -character.SpeedPercentage());
        }
        else
        {
            movementZoom = Mathf.Max(movementZoom - zoomSpeed * Time.deltaTime, -MaxZoomOut * character.SpeedPercentage());
        }
    }

    public void SetMode(CameraMode m)
    {
        mode = m;
    }

    public void ResetFog()
    {
        SetFog(DefaultFogColor, DefaultFogDensity);
    }

    public void SetFog(Color c, float d)
    {
        // A fade restarts only when the target changes, and it fades from whatever fog is showing
        // now, so a call during a fade continues from the current look.
        if (TargetFogColor != c || TargetFogDensity != d)
        {
            OldFogColor = RenderSettings.fogColor;
            OldFogDensity = RenderSettings.fogDensity;

            TargetFogColor = c;
            TargetFogDensity = d;
            FogCounter = 0;
        }
    }

    public void SnapInFront()
    {
        if (SnapInFrontOfObjects)
        {
            RaycastHit hit = new RaycastHit();
            // Linecast from 2 units above the target center to the camera against layer 8 only. On
            // a hit, the camera moves to the hit point, SnapDistance out along the surface normal.
            if (Physics.Linecast(GetCenter(Target) + SnapOffset, transform.position, out hit, 1 << 8))
            {
                transform.position = hit.point + hit.normal * SnapDistance;
            }
        }
    }

}
