/*
 * Each test builds one enemy AI, runs the engine loop for set seconds, and checks what can be
 * observed: position, height, facing, animator states played, clips heard, fired projectile
 * copies, HP and trigger state. Enemy<T> rebuilds the whole scene through TestScene.Scene, which
 * resets the engine and the game's statics. It then stores the enemy and player in static fields,
 * so every query helper below is only meaningful after an Enemy call. Approach and Shots sum up
 * movement and firing, letting a theory row pick which behaviour band it expects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Each enemy as the game builds it (TestScene's character with its AIController and an
// AttackPattern firing a projectile) at the origin facing +z, with the player ahead on +z.
public class EnemyTests
{
    /// <summary>
    /// Set by Enemy and read by every helper; a second Enemy call in one test replaces both, as the
    /// last test relies on.
    /// </summary>
    static Character body;
    static Transform player;

    /// <summary>
    /// The scene comes first because Scene resets the engine. The player stands distance ahead on
    /// +z, and the enemy goes on the Targets layer at height. Each attack gets a 0.3 rate, no
    /// follow-up attacks, and one pattern firing its own projectile template from the body at speed
    /// 30.
    /// </summary>
    static T Enemy<T>(float distance, float height = 0, int attacks = 1) where T : AIController
    {
        player = TestScene.Scene().transform;
        player.position = new Vector3(0, 0, distance);
        body = TestScene.MakeCharacter<Character>("Enemy", new Vector3(0, height, 0), TestScene.Targets);
        // Only enemies started on the ground fall; any raised start, such as 5 for flyers or 1 for
        // PacMovement, turns gravity off.
        body.hasGravity = height == 0;
        AttackPattern weapon = body.gameObject.AddComponent<AttackPattern>();
        weapon.Attacks = new AttackInfo[attacks];
        for (int i = 0; i < attacks; i++)
        {
            // Templates are named Shot0, Shot1 and so on, so Shots("Shot0") counts only the first
            // attack's copies.
            var shot = new GameObject("Shot" + i).AddComponent<Damager>();
            // Parks the template 100 units below the ground plane's top.
            shot.transform.position = Vector3.down * 100;
            weapon.Attacks[i] = new AttackInfo { NextAttack = new int[0], AttackRate = 0.3f,
                ShotPatterns = new[] { new ShotPattern { Projectile = shot, Source = new[] { body.transform }, ProjectileSpeed = 30 } } };
        }
        // The AI component is added last, once the character and its AttackPattern already sit on
        // the object.
        return body.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Unity names instantiated copies "&lt;name&gt;(Clone)", so the templates themselves are
    /// excluded and only fired shots count.
    /// </summary>
    static Damager[] Shots(string name = "Shot") => Object.FindObjectsOfType<Damager>().Where(d => d.name.StartsWith(name) && d.name.EndsWith("(Clone)")).ToArray();
    /// <summary>
    /// Checks every state recorded since the scene started, not just the current one.
    /// </summary>
    static bool Played(string state) => body.GetComponentInChildren<Animator>().PlayedStates.Contains(state);
    static float Distance() => Vector3.Distance(body.transform.position, player.position);
    static float Height() => body.transform.position.y;
    // Degrees between the enemy's facing and the way to the player along the ground.
    static float AimError(Transform t = null)
    {
        // Flattens the direction to the player but not the facing. An enemy at height 15 facing +z
        // toward a player 30 ahead reads 0°, since (0,-15,30) becomes (0,0,30).
        t = t ?? body.transform;
        Vector3 to = player.position - t.position;
        return Vector3.Angle(t.forward, new Vector3(to.x, 0, to.z));
    }
    /// <summary>
    /// One second of mono audio at 100 Hz. Each call makes a separate clip, so Heard matches only
    /// the one assigned to the AI.
    /// </summary>
    static AudioClip Clip() => AudioClip.Create("clip", 100, 1, 100, false);
    static bool Heard(AudioClip clip) => body.GetComponent<AudioSource>().PlayedClips.Contains(clip);
    /// <summary>
    /// Turns the enemy to -z, so AimError starts at 180°.
    /// </summary>
    static void FaceAway() => body.transform.rotation = Quaternion.Euler(0, 180, 0);
    // Runs, and tells whether the distance to the player fell (-1) or grew (1).
    static int Approach(float seconds)
    {
        float before = Distance();
        EngineLoop.Run(seconds);
        // Gives 0 only when the distance is exactly unchanged. The middle-band theory rows ignore
        // this result and check shooting instead.
        return System.Math.Sign(Distance() - before);
    }

    /// <summary>
    /// Counts calls to its private Spawn and Wobble, which this file never calls itself. A non-zero
    /// count therefore means a message by that name reached the enemy's object.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public int Spawns, Wobbles;
        void Spawn() { Spawns++; }
        void Wobble(float time) { Wobbles++; }
    }

    [Fact]
    public void AirChase_WakesOnSight_FliesUpThenChargesAtTheTarget()
    {
        // Starts 5 up and 40 away; it must climb past 15 within 2 s, then cut more than 10 off the
        // distance in 1.5 s.
        var ai = Enemy<AirChase>(40, height: 5);
        EngineLoop.Run(2f);
        Assert.True(Played("Fly") && Height() > 15);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        float before = Distance();
        EngineLoop.Run(1.5f);
        Assert.True(Distance() < before - 10);
    }

    /// <summary>
    /// Row 100 is far (expects -1, closing in), 5 is near (1, backing off), and 30 is the band (0,
    /// where it shoots from 15 up, aimed within 20°).
    /// </summary>
    [Theory]
    [InlineData(100, -1)]
    [InlineData(5, 1)]
    [InlineData(30, 0)]
    public void AirStrafer_ChasesFar_BacksOffNear_StrafesAndShootsHighInBetween(float distance, int way)
    {
        Enemy<AirStrafer>(distance, height: 5);
        int moved = Approach(2f);
        if (way != 0) Assert.Equal(way, moved);
        else Assert.True(Shots().Length > 0 && Height() >= 15 && AimError() < 20);
    }

    [Fact]
    public void AttackPod_WakesRisesThenStrafesShootsTelegraphsAndChargesLow()
    {
        var ai = Enemy<AttackPodBehavior>(30, height: 5);
        // Short strafes and a 3–6 height band fit the whole wake, strafe, shoot, telegraph and
        // charge cycle inside 4.8 s.
        ai.StrafeTime = 0.3f;
        ai.RelHeightMin = 3;
        ai.RelHeightMax = 6;
        EngineLoop.Run(4.8f);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        Assert.True(Shots().Length > 0 && Played("ChargeTelegraph") && Played("Charge"));
        Assert.True(Height() < 1.5f && Distance() < 25);
    }

    [Fact]
    public void ChargeAtPlayer_ClosesIn_ThenLeapsWithItsSound_FootstepsBypassedMeanwhile()
    {
        var ai = Enemy<ChargeAtPlayer>(30);
        ai.ChargeSound = Clip();
        // At 3.4 s it is mid-telegraph with footsteps bypassed; one second later the leap has
        // played, its sound was heard and footsteps are back.
        EngineLoop.Run(3.4f);
        Assert.True(body.bypassFootsteps && Played("JumpTelegraph"));
        EngineLoop.Run(1f);
        Assert.True(Heard(ai.ChargeSound) && Played("Jump") && !body.bypassFootsteps);
        Assert.True(Distance() < 18);
    }

    [Fact]
    public void ChargeBeast_TurnsToTheTarget_TelegraphsAndCharges()
    {
        var ai = Enemy<ChargeBeast>(30);
        // A one-second charge time lets turning, telegraph and charge all show within 1.1 s.
        ai.ChargeTime = 1;
        FaceAway();
        EngineLoop.Run(1.1f);
        Assert.True(AimError() < 1 && Played("Jump") && Played("RunTelegraph"));
        Assert.Equal(-1, Approach(1.5f));
        Assert.True(Distance() < 22);
    }

    [Fact]
    public void Colossus_TriggersOnSight_ThenMovesShootsAndRushes()
    {
        var ai = Enemy<Colossus>(15);
        EngineLoop.Run(5f);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        Assert.True(Shots().Length > 0 && Played("RushTelegraph") && Played("Rush") && Played("Idle"));
    }

    [Theory]
    [InlineData(40, -1)]
    [InlineData(3, 1)]
    [InlineData(15, 0)]
    public void EnemySoldier_ChasesFar_BacksUpClose_StrafesThenStopsAndShootsInTheBand(float distance, int way)
    {
        // Row 40 expects closing in, 3 backing up, and 15 shooting.
        Enemy<EnemySoldier>(distance);
        int moved = Approach(2f);
        if (way != 0) Assert.Equal(way, moved);
        else Assert.NotEmpty(Shots());
    }

    [Theory]
    [InlineData(50, 2)]
    [InlineData(150, 0)]
    public void EnemySpawner_SendsSpawnEverySevenSecondsWithinRange(float distance, int spawns)
    {
        // Within range, 15 s yields 2 spawn messages (a seven-second period); at 150 it yields
        // none.
        Enemy<EnemySpawner>(distance);
        var spawner = body.gameObject.AddComponent<Receiver>();
        EngineLoop.Run(15f);
        Assert.Equal(spawns, spawner.Spawns);
    }

    [Fact]
    public void FlyAndCharge_RisesThenStrafesAndCharges3DWithItsSound()
    {
        var ai = Enemy<FlyAndCharge>(30, height: 5);
        ai.ChargeSound = Clip();
        EngineLoop.Run(6f);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        Assert.True(Heard(ai.ChargeSound) && Played("ChargeTelegraph") && Played("ChargeEnd"));
    }

    [Fact]
    public void ForestBoss_CyclesJumpChargeShot0JumpShot1Shot0()
    {
        // Two attacks give separate Shot0 and Shot1 templates. After 3.5 s one Shot0 copy has
        // fired; by 5 s the count is 2 and 1, matching the cycle in the test name.
        var ai = Enemy<ForestBossBehavior>(20, attacks: 2);
        ai.RollSound = Clip();
        EngineLoop.Run(3.5f);
        Assert.True(Played("Jump") && Played("Land") && Played("Charge") && Heard(ai.RollSound));
        Assert.Equal((1, 0), (Shots("Shot0").Length, Shots("Shot1").Length));
        EngineLoop.Run(1.5f);
        Assert.Equal((2, 1), (Shots("Shot0").Length, Shots("Shot1").Length));
    }

    [Fact]
    public void Groundler_EmergesVulnerableAndShoots_HidesInvulnerableBeyondRangePlus20()
    {
        var ai = Enemy<GroundlerBehavior>(10);
        EngineLoop.Run(1f);
        // HP starts at 10 from MakeCharacter, so 9 shows that the emerged enemy took the hit.
        body.TakeDamage(1f);
        Assert.True(Played("Emerge") && Shots().Length > 0 && body.HP.currentValue == 9);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        player.position = new Vector3(0, 0, 50);
        EngineLoop.Run(1f);
        // A second apart is well past the 0.2 s DamagedInvinceTime, so HP staying at 9 comes from
        // hiding, not from hit invincibility.
        body.TakeDamage(1f);
        Assert.True(Played("Hide") && body.HP.currentValue == 9);
        Assert.Equal(TriggerState.UNTRIGGERED, ai.State);
    }

    [Fact]
    public void HideAndShoot_InvulnerableWhileHidden_VulnerableWhenItPopsOutToShoot()
    {
        Enemy<HideAndShoot>(15);
        EngineLoop.Run(1f);
        body.TakeDamage(1f);
        Assert.True(Played("Hide") && body.HP.currentValue == 10);
        EngineLoop.Run(1.8f);
        body.TakeDamage(1f);
        Assert.True(Played("PopOutShoot") && Shots().Length > 0 && body.HP.currentValue == 9);
    }

    [Fact]
    public void MechBoss_AdvancesTurning_JumpsThenFiresForward()
    {
        Enemy<MechBoss>(30);
        // Moving the player to +x after setup forces a 90° turn before the enemy can aim within
        // 45°.
        player.position = new Vector3(30, 0, 0);
        EngineLoop.Run(2f);
        Assert.True(body.transform.position.magnitude > 5 && AimError() < 45);
        EngineLoop.Run(1f);
        Assert.True(Played("Jump") && Shots().Length > 0);
    }

    [Theory]
    [InlineData(20, true)]
    [InlineData(-20, false)]
    public void Moth_SwoopsLowAndForwardWhenTheTargetIsInItsCone_ElseRisesHigh(float distance, bool inCone)
    {
        // Distance -20 puts the player behind the enemy, outside its cone.
        var ai = Enemy<MothBehavior>(distance, height: 10);
        // Mask 1 is layer 0, the layer MakeCharacter gives the player.
        ai.TargetLayer = 1;
        // Zero turn speed keeps the moth facing +z, so only the sign of distance decides the cone.
        ai.TurnSpeed = 0;
        EngineLoop.Run(1f);
        Assert.Equal(inCone, Height() < 5);
        Assert.Equal(!inCone, Height() > 14);
        Assert.True(body.transform.position.z > (inCone ? 5 : 0.5f));
    }

    [Fact]
    public void PacMovement_WalksForwardAndTurnsAQuarterAtAWall()
    {
        Enemy<PacMovement>(100, height: 1);
        // The wall spans x -10 to 10 and z 5.5 to 6.5. Walking +z from the origin, the enemy meets
        // it and must end facing +x, having moved more than 3 that way.
        TestScene.Box(new Vector3(0, 2, 6), new Vector3(20, 4, 1));
        EngineLoop.Run(2f);
        Assert.True(Vector3.Angle(body.transform.forward, Vector3.right) < 1 && body.transform.position.x > 3);
    }

    [Fact]
    public void RebekahBoss_RisesThenStrafesCharges3DAndShoots()
    {
        var ai = Enemy<RebekahBossBehavior>(30, height: 5);
        EngineLoop.Run(6f);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        Assert.True(Played("Charge") && Played("ChargeEnd") && Shots().Length > 0);
    }

    [Theory]
    [InlineData(10, 3)]
    [InlineData(-10, 0)]
    public void SensesTest_WobblesEachSecondWhileTheTargetIsInItsCone(float distance, int wobbles)
    {
        var ai = Enemy<SensesTest>(distance);
        // Same layer-0 mask as the moth test; row 10 is in front, -10 behind.
        ai.TargetLayers = 1;
        var probe = body.gameObject.AddComponent<Receiver>();
        EngineLoop.Run(2.5f);
        Assert.Equal(wobbles, probe.Wobbles);
    }

    [Theory]
    [InlineData(100, -1)]
    [InlineData(5, 1)]
    [InlineData(30, 0)]
    public void SideToSideShooter_ChasesFar_BacksOffNear_SidestepsAndShootsInBetween(float distance, int way)
    {
        var ai = Enemy<SideToSideShooter>(distance, height: 5);
        ai.StrafeTime = 0.5f;
        int moved = Approach(2f);
        if (way != 0) Assert.Equal(way, moved);
        else Assert.True(Shots().Length >= 2 && Height() >= 15 && System.Math.Abs(body.transform.position.z) < 1);
    }

    [Fact]
    public void Spearmen_TriggersOnSight_PositionsThenLunges()
    {
        var ai = Enemy<Spearmen>(15);
        // Custom names let Played see the telegraph and the attack.
        ai.AttackTelegraphAnim = "Aim";
        ai.AttackAnim = "Thrust";
        EngineLoop.Run(3.5f);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        Assert.True(Played("Aim") && Played("Thrust") && Played("Idle"));
        Assert.Contains("Charge and turn", Debug.Messages);
    }

    [Theory]
    [InlineData(TriggerState.UNTRIGGERED)]
    [InlineData(TriggerState.TRIGGERED)]
    public void Spider_UntriggeredOnlyWakesOnSight_TriggeredLeapsAtTheTarget(TriggerState state)
    {
        var ai = Enemy<SpiderBehavior>(30);
        // Forcing the state skips waking. An untriggered spider only reaches TRIGGERING in 5 s and
        // never jumps.
        ai.State = state;
        EngineLoop.Run(5f);
        bool attacks = state == TriggerState.TRIGGERED;
        Assert.Equal(attacks ? state : TriggerState.TRIGGERING, ai.State);
        Assert.Equal(attacks, Played("Jump") && Distance() < 18);
    }

    [Fact]
    public void Spitter_CreepsTurning_JumpsWithItsSound_LandsAndShoots()
    {
        var ai = Enemy<SpitterBehavior>(20);
        ai.Jumpsfx = Clip();
        EngineLoop.Run(3f);
        Assert.True(Played("JumpTelegraph") && Heard(ai.Jumpsfx) && Played("Land") && Shots().Length > 0);
    }

    [Theory]
    [InlineData(20, true)]
    [InlineData(150, false)]
    public void StaticShooter_AimsItsGunAndShootsWithinRange(float distance, bool shoots)
    {
        var ai = Enemy<StaticShooter>(distance);
        // The gun starts 1 up, facing +x, so passing needs it to turn toward the player; at 150 it
        // neither fires nor turns.
        ai.GunObject = new GameObject("Gun").transform;
        ai.GunObject.position = new Vector3(0, 1, 0);
        ai.GunObject.rotation = Quaternion.Euler(0, 90, 0);
        EngineLoop.Run(1f);
        Assert.Equal(shoots, Shots().Length > 0);
        Assert.Equal(shoots, Vector3.Angle(ai.GunObject.forward, player.position - ai.GunObject.position) < 1);
    }

    [Fact]
    public void StrafeAndShoot_StepsLeftFiresForward_StepsRightFiresAgain()
    {
        var ai = Enemy<StrafeAndShoot>(30);
        ai.StrafeTime = 0.5f;
        EngineLoop.Run(1.7f);
        float[] from = Shots().Select(d => d.transform.position.x).OrderBy(x => x).ToArray();
        Assert.Equal(2, from.Length);
        // Sorted by x, the first shot leaves from beyond -4 (stepped left) and the second near the
        // start. Both fly along +z, not at the player.
        Assert.True(from[0] < -4 && from[1] > -1);
        Assert.All(Shots(), d => Assert.True(Vector3.Angle(d.Trajectory, Vector3.forward) < 1));
    }

    [Fact]
    public void Strafer_TriggersOnSight_ThenRepositionsTurnsAndShoots()
    {
        var ai = Enemy<Strafer>(15);
        FaceAway();
        EngineLoop.Run(3f);
        Assert.Equal(TriggerState.TRIGGERED, ai.State);
        Assert.True(Shots().Length > 0 && AimError() < 10);
    }

    [Fact]
    public void TempleBot_TurnsToTheTarget_RunsAtItAndShootsForward()
    {
        Enemy<TempleBot>(40);
        FaceAway();
        EngineLoop.Run(0.8f);
        Assert.True(AimError() < 1 && Played("Run"));
        Assert.Equal(-1, Approach(2.5f));
        // Exactly one shot in the 3.3 s run.
        Assert.True(Distance() < 25 && Shots().Length == 1);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(20, false)]
    public void Turret_EmergesAimsAndShoots_OnlyWithinRangeAndHeightRange(float playerHeight, bool emerges)
    {
        var ai = Enemy<TurretBehavior>(10);
        ai.GunObject = new GameObject("Gun").transform;
        // A 1-thick platform whose top sits at the player's feet, at 0 or 20 up.
        TestScene.Box(new Vector3(0, playerHeight - 0.5f, 10), new Vector3(4, 1, 4));
        player.position = new Vector3(0, playerHeight, 10);
        EngineLoop.Run(1f);
        // Aim is measured from the gun, not the body.
        Assert.Equal(emerges, Played("Emerge") && Shots().Length > 0 && AimError(ai.GunObject) < 1);
        Assert.Equal(emerges ? TriggerState.TRIGGERED : TriggerState.UNTRIGGERED, ai.State);
    }

    [Fact]
    public void HiddenTurretAndGroundler_TakeNoDamageBeforeTheyFirstEmerge()
    {
        Enemy<TurretBehavior>(40);
        // A single step, with the player 40 away, happens before either enemy could emerge.
        EngineLoop.Step();
        body.TakeDamage(1f);
        Assert.Equal(10, body.HP.currentValue);
        // Rebuilds the scene and rebinds body, so the second check reads the groundler's own fresh
        // HP.
        Enemy<GroundlerBehavior>(40);
        EngineLoop.Step();
        body.TakeDamage(1f);
        Assert.Equal(10, body.HP.currentValue);
    }
}
