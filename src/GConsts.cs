/// <summary>
/// Game-wide settings. PixelSnap is the grid SideView rounds the camera to; -1 means no snapping.
/// </summary>
public static class GConsts
{
    public static float PixelSnap = -1;
}
