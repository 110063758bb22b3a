/*
 * Places a camera each frame around a Target that has a Character, in one of three modes picked
 * through SetMode: free orbit (Follow), behind the shoulder, or locked on. Each mode rebuilds its
 * pose from CameraCenter, the plain orbit position saved the frame before, so offsets and zoom
 * never pile up. Shoulder and lock-on modes add zoom from the player's speed through
 * CalculateZoom. The camera is pulled in front of layer-8 geometry, and LateUpdate then adds
 * random position and angle shake on top.
 */
using UnityEngine;

public class RunNGunCamera : CameraBase {
    /// <summary>
    /// Changed only through SetMode; LateUpdate picks the positioning method from it.
    /// </summary>
    private CameraMode mode;
    public bool Follow_restrictMovement;
    public float minFollowDistance = 4f;
    public float MovementSpeed = 2f;
    public float ACC = 1f;
    public float FRIC = 3f;
    public float Height = 8f;
    public float zoomSpeed = 5f;
    public Vector3 AimOffset = new Vector3(1, 0, 0);
    public float AimDistance = 2f;

    public bool followPlayerRotation = true;
    public bool controlPlayer = true;
    public float pitchMin = -80f;
    public float pitchMax = 80f;

    public bool SnapInFrontOfObjects = true;

    private Vector3 movement;
    public float movementZoom;
    public float collisionZoom;
    public Vector3 aimLocation;
    // Update is called once per frame
    public override void LateUpdate()
    {
        // During cutscenes no mode runs, but shake below still applies.
        if (!GameManager.InCutscene)
        {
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
                // Any other mode leaves the pose to other code and only records forwardNormal.
                default:
                    {
                        forwardNormal = transform.forward;
                    }
                    break;
            }
        }

        if (PositionShakeMagnitude > 0)
        {
            // Random.value is in [0,1], so each axis moves within ±half the magnitude; at 0.4 the
            // camera jitters up to 0.2 units per axis. It is added after positioning, so it never
            // feeds into CameraCenter.
            transform.position +=

            new Vector3(Random.value * PositionShakeMagnitude - PositionShakeMagnitude / 2f, Random.value * PositionShakeMagnitude - PositionShakeMagnitude / 2f, Random.value * PositionShakeMagnitude - PositionShakeMagnitude / 2f);
            // Falls linearly; once it reaches zero or below, the shake stops.
            PositionShakeMagnitude -= Time.deltaTime * PositionShakeDecay;
        }

        if (AngleShakeMagnitude > 0)
        {
            transform.eulerAngles += new Vector3(
                Random.value * AngleShakeMagnitude - AngleShakeMagnitude / 2f,
                Random.value * AngleShakeMagnitude - AngleShakeMagnitude / 2f,
                Random.value * AngleShakeMagnitude - AngleShakeMagnitude / 2f);
            // Shrinks by the fraction deltaTime of its own value, e.g. 10 becomes about 9.83 in
            // one frame at 60 fps.
            AngleShakeMagnitude -= Time.deltaTime * AngleShakeMagnitude;
        }
    }

    /// <summary>
    /// Pitch comes from LookAt plus vertical input, clamped to pitchMin..pitchMax; yaw copies the
    /// target's when followPlayerRotation is set.
    /// </summary>
    public void BehindTheShoulder()
    {
        Character c = Target.GetComponent<Character>();
        transform.position = CameraCenter;

        if (followPlayerRotation)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
        }

        // This first placement only lets LookAt produce a pitch; the position is computed again
        // once the pitch is clamped.
        transform.position = Target.position + transform.forward * -FollowDistance;
        transform.LookAt(Target.position);
        Vector3 v = transform.eulerAngles;

        float x = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float y = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        // eulerAngles.x reads as 0..360, so 350 becomes -10 before clamping; without this a slight
        // upward tilt would clamp to pitchMax.
        if (v.x > 180)
        {
            v.x -= 360;
        }

        pitch = Mathf.Clamp(v.x + y, pitchMin, pitchMax);

        v.x = pitch;

        transform.eulerAngles = v;

        transform.position = Target.position + transform.forward * -FollowDistance;
        // Saved before offsets and zoom so the next frame starts from the plain orbit point.
        CameraCenter = transform.position;
        CalculateZoom(c);
        transform.position += offset.x * transform.right + offset.y * transform.up + transform.forward * (movementZoom);
        if (SnapInFrontOfObjects)
        {
            RaycastHit r = new RaycastHit();
            // Tests only layer 8 between target and camera; on a hit the camera moves to the hit
            // point plus one unit along its forward, so the wall no longer sits between them.
            if (Physics.Linecast(Target.transform.position, transform.position, out r, 1 << 8))
            {
                transform.position = r.point + transform.forward;
            }
            else
            {
                collisionZoom = 0f;
            }
        }
    }

    /// <summary>
    /// Free orbit: horizontal input turns yaw, vertical input sets pitch clamped to 0..80, and the
    /// camera sits FollowDistance behind the target along the new forward.
    /// </summary>
    public void Follow()
    {
        transform.position = CameraCenter;
        float r = transform.eulerAngles.x;
        if (Follow_restrictMovement)
        {
            transform.LookAt(Target);
        }
        // Keeps the old pitch r even after LookAt, so restricted movement takes only yaw and roll
        // from LookAt.
        Vector3 v = new Vector3(r, transform.eulerAngles.y, transform.eulerAngles.z);

        float x = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float y = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        if(v.x > 180)
        {
            v.x -= 360;
        }

        pitch = Mathf.Clamp(v.x + y, 0, 80);
        v.x = pitch;
        v.y += x;

        transform.eulerAngles = v;

        Character c = Target.gameObject.GetComponent<Character>();
        // Signed walking speed along the view direction; positive when the player moves away from
        // the camera.
        float speed = Vector3.Dot(c.WalkMovement, transform.forward);

        forwardNormal = transform.forward;
        transform.position = Target.position - transform.forward * FollowDistance;
        CameraCenter = transform.position;

        transform.LookAt(Target);

        float moveMod;

        // With MovementDistanceMod 2, moving away at full speed gives 1 - 2 = -1, pulling the
        // camera one unit back; walking toward it at full speed gives 1 + 1 = 2, pushing it two
        // units in; standing still gives 1.
        if((speed / c.MOVE_MAX_SPEED) > 0)
        {
            moveMod = 1f + -speed* MovementDistanceMod / c.MOVE_MAX_SPEED;
        }
        else
        {
            moveMod = 1f + -speed / c.MOVE_MAX_SPEED;
        }
        transform.position += transform.right * offset.x + transform.up * offset.y + transform.forward * moveMod;

        if (SnapInFrontOfObjects)
        {
            RaycastHit r2 = new RaycastHit();
            if (Physics.Linecast(Target.transform.position, transform.position, out r2, 1 << 8))
            {
                transform.position = r2.point + transform.forward;
            }
        }
    }
    /// <summary>
    /// Orbits like the shoulder mode but always takes the target's yaw and clamps pitch to 0..80.
    /// It then turns to face lot.currentTarget while staying placed around the player, and the wall
    /// test runs whatever SnapInFrontOfObjects is.
    /// </summary>
    public void LockOn()
    {
        Character c = Target.GetComponent<Character>();
        LockOnTarget lot = Target.GetComponent<LockOnTarget>();

        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);

        transform.position = Target.position + transform.forward * -FollowDistance;
        transform.LookAt(Target.position);

        Vector3 v = transform.eulerAngles;

        float x = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float y = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        if (v.x > 180)
        {
            v.x -= 360;
        }

        pitch = Mathf.Clamp(v.x + y, 0, 80);

        v.x = pitch;

        transform.eulerAngles = v;

        transform.position = Target.position + transform.forward * -FollowDistance;
        CameraCenter = transform.position;
        CalculateZoom(c);
        // Movement zoom counts double here compared with the shoulder mode.
        transform.position += offset.x * transform.right + offset.y * transform.up + transform.forward * movementZoom * 2f;

        RaycastHit r = new RaycastHit();
        // Turning before the linecast makes a wall snap step one unit along the direction toward
        // the lock-on target.
        transform.LookAt(lot.currentTarget);
        if (Physics.Linecast(Target.transform.position, transform.position, out r, 1 << 8))
        {
            transform.position = r.point + transform.forward;
        }
        else
        {
            collisionZoom = 0f;
        }
    }
    /// <summary>
    /// Eases movementZoom by zoomSpeed per second toward a cap scaled by SpeedPercentage: negative
    /// speed raises it toward MaxZoomIn times the speed's size, otherwise it falls toward
    /// -MaxZoomOut times the speed. Example: speed -0.5, MaxZoomIn 4, zoomSpeed 5, deltaTime 0.02
    /// gives +0.1 per frame up to 2. Because of Min/Max, a value already past the new cap jumps
    /// straight to it.
    /// </summary>
    public void CalculateZoom(Character character)
    {
        if(character.SpeedPercentage() < 0)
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
}
