/*
 * Places a side-on camera each Update: FollowDistance back along world -Z plus PreRotationOffset,
 * looking at the target, then shifted by offset. When GConsts.PixelSnap is not -1, the position is
 * rounded to multiples of it, so with 0.5 an x of 3.3 becomes 3.5.
 */
using UnityEngine;

public class SideView : CameraBase
{
    public float Height = 8f;
    public float zoomSpeed = 5f;
    public Vector3 AimOffset = new Vector3(1, 0, 0);
    public float AimDistance = 2f;

    public bool followPlayerRotation = true;
    public bool controlPlayer = true;

    public Vector3 PreRotationOffset = new Vector3();

    public float movementZoom;
    public float collisionZoom;
    public Vector3 aimLocation;
    public override void Update () {
        if (followPlayerRotation)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
        }
        transform.position = Target.position + new Vector3(0, 0, -FollowDistance) + (PreRotationOffset);
        transform.LookAt(Target.position);

        // Applied after LookAt, so it slides the view without changing its angle.
        transform.position += offset;

        if(GConsts.PixelSnap != -1)
        {
            transform.position = new Vector3(Mathf.Round(transform.position.x / GConsts.PixelSnap) * GConsts.PixelSnap, Mathf.Round(transform.position.y / GConsts.PixelSnap) * GConsts.PixelSnap, Mathf.Round(transform.position.z / GConsts.PixelSnap) * GConsts.PixelSnap);
        }

    }
}
