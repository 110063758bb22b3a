/*
 * Tests run the camera scripts on the main camera and the player's targeting components through
 * the engine loop. They check the camera's position, rotation, music, fog and time scale after set
 * stretches of frames. Each test builds its scene with TestScene.Scene, optionally with a given
 * camera script type, and reaches the camera through Cam, which looks up the CameraBase on
 * Camera.main every time it is read. Modes are switched by sending "SetMode", and input is fed
 * through Input.SetButton and Input.SetAxis before frames are stepped.
 */
using UnityEngine;
using Xunit;

// The cameras and the player's targeting, around the TestScene player.
public class CameraTests
{
    static CameraBase Cam { get { return Camera.main.GetComponent<CameraBase>(); } }

    [Fact]
    public void MusicFadesOutToTheNewClipBackInAndRevertsToLevelMusic()
    {
        TestScene.Scene<CameraBase>();
        AudioSource music = Cam.GetComponent<AudioSource>();
        AudioClip level = AudioClip.Create("level", 9, 1, 9, false), fight = AudioClip.Create("fight", 9, 1, 9, false);
        // The level clip is played first, so the fight music has something to fade out of and
        // RevertMusic has something to return to.
        Cam.ChangeLevelMusic(level, 1);
        EngineLoop.Run(1);
        Cam.ChangeMusic(fight, 1);
        EngineLoop.Run(0.1f);
        Assert.Same(level, music.clip);
        // 0.1 s at 4 per second takes the volume from 1 down to 0.6. The old level clip is still
        // the one playing while it fades.
        Assert.InRange(music.volume, 0.5f, 0.7f);     // 4 per second
        EngineLoop.Run(1);
        // Once the fade-out is done, the fight clip is swapped in and faded back up to the full
        // volume of 1.
        Assert.Same(fight, music.clip);
        Assert.Equal(1, music.volume);
        Cam.RevertMusic();
        EngineLoop.Run(1);
        Assert.Same(level, music.clip);
    }

    [Fact]
    public void ShakeKickbackFreezeFramesAndDistance()
    {
        TestScene.Scene();
        // OVERRIDE is set so that changes in the camera's position can be read as the offsets of
        // the effects under test.
        Cam.SendMessage("SetMode", CameraMode.OVERRIDE);
        Vector3 start = Cam.transform.position;
        Cam.Shake(1);
        EngineLoop.Step();
        Assert.NotEqual(start, Cam.transform.position);
        // 0.3 s lets the shake settle before a new start point is taken for the kickback.
        EngineLoop.Run(0.3f);
        start = Cam.transform.position;
        // At t = 0.5 the formula gives 0.2 + 3.5 - 1.75 = 1.95, inside the range checked.
        Cam.Kickback(new Vector3(0, 0, 7));
        EngineLoop.Run(0.5f);
        Assert.InRange(Cam.transform.position.z - start.z, 1.8f, 2.1f);   // 0.2 + 7t - 7t^2
        EngineLoop.Run(1);
        // After another second the kickback is spent and the camera is back at the point it
        // started from.
        Assert.Equal(start, Cam.transform.position);
        // The frame after Freeze(2) runs at time scale 0, and the frame after that is back at 1.
        Cam.Freeze(2);
        EngineLoop.Step();
        Assert.Equal(0, Time.timeScale);
        EngineLoop.Step();
        Assert.Equal(1, Time.timeScale);
        Cam.SetDistance(3);
        Assert.Equal(3, Cam.FollowDistance);
        Cam.ResetDistance();
        // ResetDistance restores a follow distance of 8, not the 3 set just before.
        Assert.Equal(8, Cam.FollowDistance);
    }

    // The player stands at (0,0,5) facing +x, an enemy at (5,0,15) is locked on.
    [Theory]
    [InlineData(true, CameraMode.FOLLOW, 0, 1, -3)]
    [InlineData(true, CameraMode.SHOULDER, -8.56f, 1, 4)]
    [InlineData(true, CameraMode.LOCKON, -3.58f, 9, -3.16f)]
    [InlineData(true, CameraMode.FIRSTPERSON, 0, 0, 5)]
    [InlineData(true, CameraMode.OVERRIDE, 0, 1, -8)]
    [InlineData(false, CameraMode.FOLLOW, 0, 0, -2)]
    [InlineData(false, CameraMode.SHOULDER, -18, 0, 5)]
    [InlineData(false, CameraMode.LOCKON, -28, 0, 5)]
    public void CameraModesPlaceTheCamera(bool multi, CameraMode mode, float x, float y, float z)
    {
        // A multi value of true picks MultiCamera and false picks RunNGunCamera. The enemy gives
        // lock-on something to hold, since LockOn stays pressed for the whole run.
        Player p = multi ? TestScene.Scene<MultiCamera>() : TestScene.Scene<RunNGunCamera>();
        TestScene.Enemy(new Vector3(5, 0, 15));
        Cam.SendMessage("SetMode", mode);
        p.transform.position = new Vector3(0, 0, 5);
        p.transform.eulerAngles = new Vector3(0, 90, 0);
        Input.SetButton("LockOn", true);
        // Three seconds let each mode settle, and its spot is compared within 0.1. The MultiCamera
        // FOLLOW case sits 8 behind the player's z of 5, at z -3, even though the player faces +x.
        // The RunNGun SHOULDER and LOCKON cases lie on the -x side, behind the way the player
        // faces.
        EngineLoop.Run(3);
        TestScene.Near(new Vector3(x, y, z), Cam.transform.position, 0.1f);
    }

    [Fact]
    public void DeathCameraDropsAndRollsWhileThePlayerFalls()
    {
        Player p = TestScene.Scene();
        Cam.transform.eulerAngles = new Vector3(20, 30, 0);     // pitched and yawed
        Vector3 start = Cam.transform.position, forward = Cam.transform.forward, up = Cam.transform.up;
        p.Falling = true;
        // While Falling, the camera moves 4 units along its own starting up axis, not world down,
        // within the 1.1 s, and it rolls to 90 degrees about z.
        EngineLoop.Run(1.1f);
        TestScene.Near(start - up * 4, Cam.transform.position);
        Assert.Equal(90, Cam.transform.eulerAngles.z, 0);
        TestScene.Near(forward, Cam.transform.forward);         // rolled about its own view axis
    }

    [Fact]
    public void FogEasesToTheNewSettingAndBack()
    {
        TestScene.Scene();
        float start = RenderSettings.fogDensity;
        MultiCamera cam = (MultiCamera)Cam;
        // Fog eases from its starting density toward 0.5. After 0.1 s it is partway there, and by
        // 0.6 s it is exactly 0.5 and red.
        cam.SetFog(Color.red, 0.5f);
        EngineLoop.Run(0.1f);
        Assert.InRange(RenderSettings.fogDensity, start + 0.05f, 0.45f);
        EngineLoop.Run(0.5f);
        Assert.Equal(0.5f, RenderSettings.fogDensity);
        Assert.Equal(Color.red, RenderSettings.fogColor);
        // ResetFog eases back to the density the scene began with, which is compared to 5 decimal
        // places.
        cam.ResetFog();
        EngineLoop.Run(0.6f);
        Assert.Equal(start, RenderSettings.fogDensity, 5);
    }

    [Fact]
    public void CameraSnapsInFrontOfAWallBehindThePlayer()
    {
        TestScene.Scene();
        // The box is 1 deep around z -4, so it stands between the player at the origin and the
        // camera following behind. That forces the camera forward to -3.2, which is 0.3 in front
        // of the wall's face.
        TestScene.Box(new Vector3(0, 2, -4), new Vector3(10, 10, 1));
        EngineLoop.Run(1);
        Assert.Equal(-3.2f, Cam.transform.position.z, 2);   // face at -3.5, plus SnapDistance
    }

    [Fact]
    public void SideViewFollowsFromTheSideSnappedToPixels()
    {
        Player p = TestScene.Scene<SideView>();
        // PixelSnap is a static setting. A value of 0.5 puts the camera on multiples of 0.5, so
        // the player's x of 0.3 gives a camera x of 0.5, and the camera's z comes out at -3.
        GConsts.PixelSnap = 0.5f;
        p.transform.position = new Vector3(0.3f, 0, 5.1f);
        EngineLoop.Step();
        Assert.Equal(new Vector3(0.5f, 0, -3), Cam.transform.position);
    }

    [Fact]
    public void AutoTargetPicksWhatIsInFront()
    {
        Player p = TestScene.Scene();
        // The player faces +z at the start, so the target at z -10 is behind it and the one at z
        // 10 is ahead.
        TestScene.Target(new Vector3(0, 1, -10));
        GameObject ahead = TestScene.Target(new Vector3(1, 1, 10));
        EngineLoop.Step();
        AutoTarget auto = p.GetComponent<AutoTarget>();
        Assert.Same(ahead.transform, auto.currentTarget);
        // Turning the player to face -z has to move the auto-target off the target that is now
        // behind it.
        p.transform.eulerAngles = new Vector3(0, 180, 0);
        EngineLoop.Step();
        Assert.NotSame(ahead.transform, auto.currentTarget);
    }

    [Fact]
    public void LockOnHoversLocksSwitchesByQuadrantAndDrops()
    {
        Player p = TestScene.Scene();
        LockOnTarget lockOn = p.GetComponent<LockOnTarget>();
        GameObject left = TestScene.Target(new Vector3(-4, 1, 10)), right = TestScene.Target(new Vector3(2, 1, 10));
        TestScene.Target(new Vector3(-9, 1, 10));             // farther that way: the switch passes it over
        EngineLoop.Step();
        // Before any press, targeting hovers on the target at x 2, which is nearer than the one at
        // x -4.
        Assert.True(lockOn.hovering);
        Assert.Same(right.transform, lockOn.hoverTarget);
        // LockOn stays held from here to the end of the test. Pressing it turns the hover into a
        // lock, and the UI marker counts one lock and sits on the locked target.
        Input.SetButton("LockOn", true);
        EngineLoop.Step();
        Assert.True(lockOn.targetting);
        Transform marker = GameUIController.instance.LockTarget;
        Assert.Equal(1, marker.GetComponent<LockOnTargetEffects>().Counter);
        Assert.True(marker.gameObject.activeSelf && marker.position == right.transform.position);
        EngineLoop.Step();                                    // stick at rest allows a switch
        // Pushing the switch stick left picks the nearest target on that side, the one at x -4,
        // and the marker follows it.
        Input.SetAxis("Switch Horizontal", -1);
        EngineLoop.Step();
        Assert.Same(left.transform, lockOn.currentTarget);
        Assert.Equal(left.transform.position, marker.position);
        // Destroying the locked target makes the next frame choose again, and the choice lands on
        // the remaining near target at x 2.
        Object.Destroy(left);
        EngineLoop.Step();
        Assert.Same(right.transform, lockOn.currentTarget);   // lost lock picks again
        // Moving the locked target up to y 30 has to end the lock and hide the marker.
        right.transform.position = new Vector3(2, 30, 10);
        EngineLoop.Step();
        Assert.False(lockOn.targetting);
        Assert.False(marker.gameObject.activeSelf);
    }

    [Fact]
    public void RunNGunShoulderKeepsItsSideOffsetWhereverThePlayerFaces()
    {
        Player p = TestScene.Scene<RunNGunCamera>();
        Cam.SendMessage("SetMode", CameraMode.SHOULDER);
        Cam.offset = new Vector3(1, 0, 0);
        p.transform.eulerAngles = new Vector3(0, 90, 0);
        EngineLoop.Run(1);
        Assert.Equal(-1, Cam.transform.position.z, 2);   // one unit to its right, which is -z
    }

    [Fact]
    public void RunNGunLockOnModeWithNothingLockedStillPlacesTheCamera()
    {
        TestScene.Scene<RunNGunCamera>();
        Cam.SendMessage("SetMode", CameraMode.LOCKON);
        // With nothing locked, the RunNGun camera still settles 18 units behind the player at the
        // origin, the same distance its SHOULDER mode keeps in the case table above.
        EngineLoop.Run(1);
        TestScene.Near(new Vector3(0, 0, -18), Cam.transform.position, 0.1f);
    }
}
