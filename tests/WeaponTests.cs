/*
 * Runs the weapon components and their projectiles in scenes advanced by EngineLoop, then asserts
 * on the clones they fire, their timers and the state they leave. Atk builds an AttackInfo with a
 * single ShotPattern that clones a hitbox parked far below the scene. Shots finds the clones by
 * their damage, so each attack in a test gets its own damage value and its output can be counted
 * apart. The tests start from Shooter, Armed or TestScene.Scene. They then switch input or call
 * the component, run Step or Run for a set time, and check counts, directions and flags traced
 * from the numbers they set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    // The projectile "prefab" is a hitbox parked out of the way; Fire clones it.
    static AttackInfo Atk(Transform src, float dmg, int volleys = 1, float volleyRate = 0, float cooldown = 0, float telegraph = 0, params int[] next)
    {
        // The template shot is a bare DamageHitbox with no collider, so only its clones matter;
        // Shots skips it because its name lacks "(Clone)".
        var shot = new GameObject("Shot");
        // Parked 500 units below the origin, well away from the targets and players placed near
        // it.
        shot.transform.position = new Vector3(0, -500, 0);
        // When no next is given, the params array is empty rather than null; the AttackPattern
        // test relies on this when attack 2 has no NextAttack and may be followed by any attack.
        // VolleyRate is set on both the pattern and the attack.
        return new AttackInfo {
            ShotPatterns = new[] { new ShotPattern { Projectile = shot.AddComponent<DamageHitbox>(), Source = new[] { src }, ProjectileSpeed = 10, ProjectileDamage = dmg, VolleyRate = volleyRate } },
            NextAttack = next, VolleyAmt = volleys, VolleyRate = volleyRate, AttackRate = cooldown, TelegraphTimer = telegraph };
    }

    // Projectiles fired so far with this damage.
    static DamageHitbox[] Shots(float dmg) => Object.FindObjectsOfType<DamageHitbox>().Where(d => d.Damage == dmg && d.name.EndsWith("(Clone)")).ToArray();

    /// <summary>
    /// Sets up a six-round clip and two attacks. Index 0 is a one-shot primary of damage 1 with a
    /// 0.1 s cooldown. Index 1 is a secondary of damage 2 that fires three volleys 0.1 s apart.
    /// Because the damages differ, Shots(1) and Shots(2) count the two attacks separately.
    /// </summary>
    static Gun MakeGun(GameObject go, bool autoFire = false)
    {
        var gun = go.AddComponent<Gun>();
        // The reload test counts PlayedClips on this source, so it needs a clip to play.
        gun.reloadSfx = go.AddComponent<AudioSource>();
        gun.reloadSfx.clip = new AudioClip();
        gun.CurrentGun = new GunData { clip = new Meter(6), reloadTime = new Meter(0, 1), AutoFire = autoFire,
            Attack = Atk(go.transform, 1, cooldown: 0.1f), SecondaryAttack = Atk(go.transform, 2, volleys: 3, volleyRate: 0.1f) };
        return gun;
    }

    static GameObject Shooter()
    {
        // Reset clears the scene and static state left by earlier tests before the shooter is
        // made.
        TestScene.Reset();
        return new GameObject("Shooter");
    }

    [Fact]
    public void Gun_FiresPrimaryOrSecondaryByIndex_AndARunningAttackBlocksAnother()
    {
        // Index 1 starts the secondary: three damage-2 volleys, 0.1 s apart, all done well inside
        // the 0.5 s run. The primary call made while it runs is dropped, so no damage-1 shot
        // appears. Once the secondary ends, a primary fired to the right gives one shot with
        // trajectory (10, 0, 0), the direction times ProjectileSpeed 10, and that shot's Source is
        // the gun's own object.
        var gun = MakeGun(Shooter());
        // The first step lets the new components start before any attack call.
        EngineLoop.Step();
        gun.Attack(Vector3.right, 1);
        EngineLoop.Step();
        gun.Attack(Vector3.right, 0);          // secondary still has two volleys to go
        EngineLoop.Run(0.5f);
        Assert.Equal(3, Shots(2).Length);
        Assert.Empty(Shots(1));
        gun.Attack(Vector3.right, 0);
        EngineLoop.Step();
        DamageHitbox shot = Assert.Single(Shots(1));
        TestScene.Near(new Vector3(10, 0, 0), shot.Trajectory);
        Assert.Same(gun.gameObject, shot.Source);
    }

    [Fact]
    public void Gun_AutoFireRepeatsWhileHeld()
    {
        // The first Attack call starts fire. Each later frame holds it with HoldAttack, and the
        // 0.1 s primary cooldown alone spaces the shots.
        var gun = MakeGun(Shooter(), autoFire: true);
        EngineLoop.Step();
        gun.Attack(Vector3.forward, 0);
        for (int i = 0; i < 25; i++) { gun.HoldAttack(Vector3.forward); EngineLoop.Step(); }
        // Five shots over 25 frames is one shot every five frames. That matches the 0.1 s cooldown
        // at the 0.02 s frame that the beam test's one-hit-a-frame count also implies.
        Assert.Equal(5, Shots(1).Length);
    }

    [Fact]
    public void Gun_ReloadRefillsTheClipOnceWhenItsTimerCrossesZero()
    {
        // The clip is emptied and the reload timer set to 0.1. After 0.1 s the timer reaches zero
        // and the clip holds 6 again.
        var gun = MakeGun(Shooter());
        EngineLoop.Step();
        gun.CurrentGun.clip.currentValue = 0;
        gun.CurrentGun.reloadTime.currentValue = 0.1f;
        EngineLoop.Run(0.1f);
        Assert.Equal(6, gun.CurrentGun.clip.currentValue);
        // The clip is emptied a second time while the timer is already at zero. Nothing crosses
        // zero again, so the clip stays empty and the timer stays at zero.
        gun.CurrentGun.clip.currentValue = 0;
        EngineLoop.Run(0.2f);
        Assert.Equal(0, gun.CurrentGun.clip.currentValue);
        Assert.Equal(0, gun.CurrentGun.reloadTime.currentValue);
        // The reload sound plays once, for the single crossing.
        Assert.Single(gun.reloadSfx.PlayedClips);
    }

    [Fact]
    public void AttackPattern_NoAttackWhileOneRunsOrPaused_NextFromNextAttack()
    {
        // Attack 0 fires two damage-1 volleys 0.1 s apart and names attack 2 as next. Attack 1
        // does damage 2, and attack 2 does damage 3 with a one-second cooldown.
        var go = Shooter();
        var ap = go.AddComponent<AttackPattern>();
        ap.Attacks = new[] { Atk(go.transform, 1, volleys: 2, volleyRate: 0.1f, next: 2), Atk(go.transform, 2), Atk(go.transform, 3, cooldown: 1) };
        EngineLoop.Step();
        ap.Attack(Vector3.forward);
        EngineLoop.Step();
        ap.Attack(Vector3.back);                // ignored: the first attack still runs
        EngineLoop.Run(0.2f);
        // Both volleys of attack 0 have gone by 0.2 s. The ignored call at the second Attack fired
        // nothing, and the index has moved to attack 2 as NextAttack asked.
        Assert.Equal(2, Shots(1).Length);
        Assert.Equal(2, ap.CurrentAttackIndex);
        // InMenu is static game state, so it is set back to false before the next step, or it
        // would block the rest of this test and later tests.
        GameManager.InMenu = true;
        ap.Attack(Vector3.forward);
        EngineLoop.Step();
        GameManager.InMenu = false;
        // No damage-3 shot was fired while the menu flag was up, even though Attack was called.
        Assert.Empty(Shots(3));
        ap.SetNextAttack(-1);
        // The queued attack 2 now runs and fires its one damage-3 shot within 0.1 s.
        ap.Attack(Vector3.forward);
        EngineLoop.Run(0.1f);
        Assert.Single(Shots(3));
        Assert.InRange(ap.CurrentAttackIndex, 0, 2);   // no NextAttack: any of the three
    }

    [Fact]
    public void ComboSystem_StarterButtonRunsTelegraphVolleysAndCooldown()
    {
        var go = Shooter();
        var cs = go.AddComponent<ComboSystem>();
        // The combo attack waits 0.2 s of telegraph, fires three volleys 0.1 s apart, then cools
        // down for 0.5 s. Starter B carries a separate damage-2 attack.
        AttackInfo a = Atk(go.transform, 1, volleys: 3, volleyRate: 0.1f, cooldown: 0.5f, telegraph: 0.2f);
        cs.Starters = new List<ComboStarter> { new ComboStarter { InputButton = "A", Attack = a }, new ComboStarter { InputButton = "B", Attack = Atk(go.transform, 2) } };
        // The combo system runs for 0.1 s with no input before A goes down.
        EngineLoop.Run(0.1f);
        Input.SetButton("A", true);
        EngineLoop.Step();
        // One frame after A goes down, the system is in its telegraph.
        Assert.True(cs.InTelegraph);
        EngineLoop.Run(0.18f);
        // 0.18 s in is still inside the 0.2 s telegraph, so nothing has fired yet.
        Assert.Empty(Shots(1));
        EngineLoop.Run(0.4f);
        // By 0.58 s the telegraph has ended and all three volleys have gone. InAttack is already
        // false, although the 0.5 s cooldown is still counting.
        Assert.Equal(3, Shots(1).Length);
        Assert.False(cs.InAttack);
        Input.SetButton("A", false);
        Input.SetButton("B", true);             // pressed during the cooldown: too early
        EngineLoop.Step();
        Input.SetButton("B", false);
        // The single-frame B press fell in the cooldown and is not remembered. After the cooldown
        // it has fired nothing.
        EngineLoop.Run(0.5f);
        Assert.Empty(Shots(2));
        Input.SetButton("A", true);
        EngineLoop.Step();
        // A fresh A press once the cooldown has passed repeats telegraph, volleys and cooldown,
        // adding three more damage-1 shots.
        EngineLoop.Run(0.5f);
        Assert.Equal(6, Shots(1).Length);       // the same attack runs in full again
    }

    // The scene's player with a gun; the camera stays put, aiming along +z.
    static Vector3 AimPoint() => Camera.main.transform.position + Vector3.forward * 100;

    static Gun Armed(out Player p)
    {
        p = TestScene.Scene();
        // MultiCamera is turned off so the camera cannot move, which keeps AimPoint fixed for the
        // aiming assertions.
        Camera.main.GetComponent<MultiCamera>().enabled = false;
        // The gun goes on the player's own object, where the shooting components added by each
        // test are also placed.
        return MakeGun(p.gameObject);
    }

    [Fact]
    public void ShootForward_FiresAtLockThenHoverThenCameraPoint_AndThrowsWhatIsHeld()
    {
        // Lock-on targets are placed by hand: a at (5, 0, 5), b at (-5, 0, 5).
        Gun gun = Armed(out Player p);
        var sf = p.gameObject.AddComponent<ShootForward>();
        var lockOn = p.GetComponent<LockOnTarget>();
        lockOn.enabled = false;                 // keeps the targets set here
        Transform a = TestScene.Target(new Vector3(5, 0, 5)).transform, b = TestScene.Target(new Vector3(-5, 0, 5)).transform;
        EngineLoop.Step();
        Input.SetAxis("Shoot", 1);
        // Both lock-on modes are on before any frame runs, so the first shot shows which target
        // wins.
        lockOn.targetting = lockOn.hovering = true;
        lockOn.currentTarget = a;
        lockOn.hoverTarget = b;
        EngineLoop.Run(0.04f);
        // The shot goes to the locked target a, not the hover target b. The offset (5, 0, 5) from
        // the player, normalised and scaled by speed 10, gives (10, 0, 10)/√2.
        TestScene.Near(new Vector3(10, 0, 10) / Mathf.Sqrt(2), Assert.Single(Shots(1)).Trajectory);
        lockOn.targetting = false;
        EngineLoop.Step();
        // With lock-on off, the hover target b becomes the gun's target.
        Assert.Same(b, gun.target);
        lockOn.hovering = false;
        EngineLoop.Step();
        Assert.False(gun.attackTowardsTarget);
        // With neither mode on, the gun aims at the fixed camera point 100 units ahead of the
        // camera, measured from the player.
        TestScene.Near((AimPoint() - p.transform.position).normalized, gun.attackDirection);
        // Holding an object while Shoot is still held lets go of the object instead of firing.
        // WaitForNewPress then stays set with the axis still down.
        p.SetHolding(new GameObject("Rock").transform);
        EngineLoop.Step();
        Assert.False(p.IsHolding());
        Assert.True(sf.WaitForNewPress);
    }

    [Fact]
    public void ShootForward_SecondaryFiresWhileHeld_AndLettingGoReleasesIt()
    {
        Gun gun = Armed(out Player p);
        p.gameObject.AddComponent<ShootForward>();
        EngineLoop.Step();
        // SecondaryFire selects the three-volley damage-2 attack.
        Input.SetAxis("SecondaryFire", 1);
        EngineLoop.Run(0.04f);
        Assert.True(gun.AttackInProgress());
        Input.SetAxis("SecondaryFire", 0);
        EngineLoop.Run(0.5f);
        // Only the first volley left before the axis was released, and the attack has ended
        // instead of finishing its remaining volleys.
        Assert.Single(Shots(2));                // the other two volleys never went
        Assert.False(gun.AttackInProgress());
    }

    [Fact]
    public void ShootTowardsCrosshair_FiresTheGunThroughWeaponSwitcher()
    {
        Gun gun = Armed(out Player p);
        // PointGun is turned on for this gun, and the shot that follows leaves from the
        // WeaponSwitcher's DefaultSource muzzle at (1, 1, 0).
        gun.CurrentGun.PointGun = true;
        Transform muzzle = new GameObject("Muzzle").transform;
        muzzle.position = new Vector3(1, 1, 0);
        p.gameObject.AddComponent<WeaponSwitcher>().DefaultSource = muzzle;
        var st = p.gameObject.AddComponent<ShootTowardsCrosshair>();
        // The crosshair ray only counts hits on the Solid layer, the layer of the box placed next.
        st.TargetHit = 1 << TestScene.Solid;
        // The box centred at z 20 and one unit deep has its front face at z 19.5.
        TestScene.Box(new Vector3(0, 0, 20), new Vector3(10, 10, 1));
        EngineLoop.Step();
        Input.SetAxis("Shoot", 1);
        EngineLoop.Run(0.04f);
        Vector3 hit = new Vector3(0, Camera.main.transform.position.y, 19.5f);   // the wall under the crosshair
        // Expected trajectory: the direction from the muzzle at (1, 1, 0) to the wall point (0,
        // camera height, 19.5), times ProjectileSpeed 10.
        TestScene.Near((hit - muzzle.position).normalized * 10, Assert.Single(Shots(1)).Trajectory);
        // RecentlyShot is above 1.9 only 0.04 s after firing.
        Assert.True(st.RecentlyShot > 1.9f);
    }

    [Fact]
    public void ConvertEnergyToAmmo_WindsUpThenTurnsEnergyIntoPistolAmmoWhileFrozen()
    {
        Armed(out Player p);
        p.gameObject.AddComponent<WeaponSwitcher>();
        var inv = p.gameObject.AddComponent<Inventory>();
        // An EnergyBar is placed under a Canvas object in the scene.
        new GameObject("HUD").AddComponent<EnergyBar>().transform.SetParent(new GameObject("Canvas").transform);
        var c = p.gameObject.AddComponent<ConvertEnergyToAmmo>();
        c.ChargeButton = "Charge";
        c.ChargeSound = new AudioClip();
        // ChargeTimer is set to 0.3 here, and the final assertion expects this value back once the
        // button is let go.
        c.ChargeTimer = 0.3f;                   // the wind-up as set
        EngineLoop.Step();
        float energy = p.Energy.currentValue;
        Input.SetButton("Charge", true);
        // 0.2 s into the 0.3 s wind-up, no energy has yet gone into the reservoir.
        EngineLoop.Run(0.2f);
        Assert.Equal(0, c.EnergyResevoir);      // still winding up
        EngineLoop.Run(1.2f);
        // After 1.4 s held, two pistol rounds have been added, energy is down by one, the player
        // is frozen, and the Charging animator flag is set.
        Assert.Equal(2, inv.Ammo[(int)AMMOTYPE.PISTOL]);
        Assert.Equal(energy - 1, p.Energy.currentValue, 3);
        Assert.True(p.FreezeTime > 0);
        Assert.True(p.GetComponentInChildren<Animator>().GetBool("Charging"));
        Input.SetButton("Charge", false);
        EngineLoop.Step();
        // Letting go puts the wind-up timer back to its set value, ready for the next charge.
        Assert.Equal(0.3f, c.ChargeTimer);
    }

    [Fact]
    public void Character_AimsAtSoftTargetThenHardLockThenCameraPoint()
    {
        Player p = TestScene.Scene();
        Camera.main.GetComponent<MultiCamera>().enabled = false;
        // The attack pattern here has a single damage-1 attack, and AttackSource is the player
        // itself. LockOnTarget is disabled so it leaves the targeting fields as the test sets
        // them.
        var ap = p.gameObject.AddComponent<AttackPattern>();
        ap.Attacks = new[] { Atk(p.transform, 1) };
        p.AttackSource = p.transform;
        var lockOn = p.GetComponent<LockOnTarget>();
        lockOn.enabled = false;
        // A soft target straight ahead at (0, 0, 10).
        TestScene.Target(new Vector3(0, 0, 10));
        EngineLoop.Step();
        p.InitiateAttack();
        // With no hard lock, the attack aims at the soft target. attackDirection is the raw offset
        // (0, 0, 10) from the player at the origin, not a unit vector.
        TestScene.Near(new Vector3(0, 0, 10), ap.attackDirection);
        EngineLoop.Step();
        lockOn.targetting = true;
        lockOn.currentTarget = TestScene.Target(new Vector3(10, 0, 0)).transform;
        // A hard-locked target at (10, 0, 0) overrides the soft one. The player turns to face +x
        // while keeping its up axis.
        p.InitiateAttack();
        TestScene.Near(new Vector3(10, 0, 0), ap.attackDirection);
        TestScene.Near(Vector3.right, p.transform.forward);   // turned, yaw only
        lockOn.targetting = p.AttackTowardsSoftTarget = false;
        p.ContinueAttack();
        // With both targeting paths off, ContinueAttack aims at the camera point, as an offset
        // from the player.
        TestScene.Near(AimPoint() - p.transform.position, ap.attackDirection);
    }

    static Character Enemy(Vector3 pos)
    {
        // The test characters start with 10 HP, so a damage-2 hit is seen as 8.
        Character e = TestScene.MakeCharacter<Character>("Enemy", pos, TestScene.Targets);
        // MAX_KNOCKBACK is set to 100, above the knockback of 4 these tests expect to read back.
        e.MAX_KNOCKBACK = 100;
        return e;
    }

    /// <summary>
    /// Builds a bare Damager of type T that does 2 damage to the Targets layer and is destroyed by
    /// the Solid layer. The source is set so the hit can be traced back to the object that caused
    /// it.
    /// </summary>
    static T Hitter<T>(Vector3 pos, GameObject source) where T : Damager
    {
        var g = new GameObject(typeof(T).Name);
        g.transform.position = pos;
        T d = g.AddComponent<T>();
        d.damageLayers = 1 << TestScene.Targets;
        d.destroyLayers = 1 << TestScene.Solid;
        d.Damage = 2;
        d.SetSource(source);
        return d;
    }

    [Fact]
    public void DamageHitbox_TriggerDamagesAndKnocksBack_PausesOnHit_AndRunsOut()
    {
        Player p = TestScene.Scene();
        Character e = Enemy(new Vector3(0, 0, 5));
        // Placed 0.6 units to the left of the enemy, so its trigger sphere already overlaps the
        // enemy on the first step.
        var d = Hitter<DamageHitbox>(new Vector3(-0.6f, 0, 5), p.gameObject);
        d.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        d.KnockbackAmt = 4;
        d.HitPause = 2;
        d.Lifetime = 0.3f;
        d.melee = true;
        EngineLoop.Step();
        // One step is enough: 10 HP minus damage 2 gives 8, and knockback (4, 0, 0) points from
        // the hitbox at x -0.6 towards the enemy at x 0.
        Assert.Equal(8, e.HP.currentValue);
        TestScene.Near(new Vector3(4, 0, 0), e.Knockback);    // away from the hitbox
        // HitPause sets timeScale to 0 on the hit.
        Assert.Equal(0, Time.timeScale);
        EngineLoop.Run(0.5f);
        // The 0.3 s Lifetime has passed within the 0.5 s run, and the hitbox is gone.
        Assert.True(d == null);
        Assert.Contains(Debug.Messages, m => m.Contains("stopPunch"));   // a melee box tells its source
    }

    [Fact]
    public void DamageHitbox_CollisionKnocksBackOnlySideways_AndASolidLayerEndsItsProjectile()
    {
        TestScene.Scene();
        Character e = Enemy(new Vector3(0, 0, 5));
        // A solid (non-trigger) sphere starting 1.8 units above the enemy's base and moving at 20
        // units/s in +x, towards the enemy.
        var d = Hitter<DamageHitbox>(new Vector3(-1.5f, 1.8f, 5), null);
        d.gameObject.AddComponent<SphereCollider>();
        d.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(20, 0, 0);
        d.KnockbackAmt = 4;
        EngineLoop.Run(0.1f);
        Assert.Equal(8, e.HP.currentValue);
        // Although the hit comes from above and to the left, the knockback is (4, 0, 0), with its
        // vertical part removed.
        TestScene.Near(new Vector3(4, 0, 0), e.Knockback);
        var shell = new GameObject("Shell").AddComponent<ObjectBase>();
        shell.DeathEffect = new GameObject("Puff").transform;
        shell.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // A trigger hitbox placed as a child of a kinematic ObjectBase; its destroyLayers include
        // Solid.
        var box = Hitter<DamageHitbox>(new Vector3(0, 0.2f, -3), null);
        box.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        box.transform.SetParent(shell.transform);
        EngineLoop.Step();
        // One step later the parent ObjectBase itself is gone, not just the child hitbox.
        Assert.True(shell == null);
    }

    [Fact]
    public void DamageLine_HitsTheFirstTargetOnItsRay_UnlessABlockerIsNearer()
    {
        Player p = TestScene.Scene();
        Character e = Enemy(new Vector3(0, 0, 5));
        // A wall with its near face at z 2.9 sits between the line's start at (0, 1, 0) and the
        // enemy at z 5.
        GameObject wall = TestScene.Box(new Vector3(0, 1, 3), new Vector3(2, 2, 0.2f));
        for (int i = 0; i < 2; i++)
        {
            var d = Hitter<DamageLine>(new Vector3(0, 1, 0), p.gameObject);
            d.Trajectory = Vector3.forward;
            var line = d.gameObject.AddComponent<LineRenderer>();
            EngineLoop.Step();
            // First pass: the line stops at the wall, so the enemy keeps 10 HP and the line ends
            // at z 2.9. The wall is then destroyed, so the second pass reaches the enemy: 8 HP,
            // with the line ending at z 4.5 on the enemy's near side.
            Assert.Equal(i == 0 ? 10 : 8, e.HP.currentValue);
            TestScene.Near(new Vector3(0, 1, i == 0 ? 2.9f : 4.5f), line.GetPosition(1));
            // A line deals its damage in its first step and is gone afterwards.
            Assert.True(d == null);
            Object.Destroy(wall);
        }
        // The shooter's layer is 0 after both lines have run.
        Assert.Equal(0, p.gameObject.layer);   // the shooter is raycastable again
    }

    [Fact]
    public void DamageBeam_TelegraphsThin_ThenDamagesEveryFrame_HidesWhilePaused_DiesWithItsSource()
    {
        TestScene.Scene();
        Character e = Enemy(new Vector3(0, 0, 8));
        // DamagedInvinceTime is 0, so the beam can hurt the enemy on every frame.
        e.DamagedInvinceTime = 0;
        var gunner = new GameObject("Gunner");
        gunner.transform.position = new Vector3(0, 1, 0);
        var b = Hitter<DamageBeam>(Vector3.zero, gunner);
        var line = b.gameObject.AddComponent<LineRenderer>();
        b.locationSource = gunner.transform;
        b.startSphere = new GameObject("Start").transform;
        b.endSphere = new GameObject("End").transform;
        b.Range = 20;
        b.Damage = 1;
        b.TelegraphTime = 0.1f;
        EngineLoop.Step();
        // During the 0.1 s telegraph the beam is drawn only 0.1 wide and deals no damage.
        Assert.Equal(0.1f, line.startWidth, 3);
        EngineLoop.Run(0.1f);
        // The first hit lands on the frame just after the telegraph ends: 10 → 9.
        Assert.Equal(9, e.HP.currentValue);     // the frame after the telegraph
        EngineLoop.Run(0.1f);
        // Five more frames in 0.1 s bring 9 → 4, one damage point per frame. This is where the
        // 0.02 s frame comes from.
        Assert.Equal(4, e.HP.currentValue);     // then one hit a frame
        Assert.Equal(1, line.startWidth, 3);
        // The end sphere stops at z 7.5, on the near side of the enemy standing at z 8 on the
        // beam's line from the gunner.
        TestScene.Near(new Vector3(0, 1, 7.5f), b.endSphere.position);
        b.WidthOscilationMag = 0.5f;            // the width swings smoothly half a unit either way
        b.WidthOscilationRate = 1;
        // Track the lowest and highest width and the largest change between frames over 60 frames.
        float min = 9, max = 0, jump = 0;
        for (int i = 0; i < 60; i++)
        {
            float before = line.startWidth;
            EngineLoop.Step();
            min = Mathf.Min(min, line.startWidth);
            max = Mathf.Max(max, line.startWidth);
            jump = Mathf.Max(jump, Mathf.Abs(line.startWidth - before));
        }
        // The width swings between 1 ± 0.5, and no single frame moves it by 0.1 or more.
        Assert.Equal(0.5f, min, 2);
        Assert.Equal(1.5f, max, 2);
        Assert.True(jump < 0.1f);
        GameManager.InMenu = true;
        EngineLoop.Step();
        // While the menu is open the line renderer is disabled.
        Assert.False(line.enabled);
        GameManager.InMenu = false;
        Object.Destroy(gunner);
        EngineLoop.Step();
        // Destroying the gunner, the beam's locationSource, removes the beam.
        Assert.True(b == null);
    }

    [Fact]
    public void MissileGuidance_TurnsTowardsThePlayerUntilItsTurnRateRunsOut()
    {
        TestScene.Scene();
        var m = new GameObject("Missile").AddComponent<MissileGuidance>();
        m.transform.position = new Vector3(10, 1, 0);
        // The missile starts ten units to the side of the player and flies along +z at speed 5.
        m.setTrajectory(new Vector3(0, 0, 5));
        EngineLoop.Run(1f);
        Assert.True(m.transform.forward.x < -0.95f);    // towards the player at the origin
        // After one second it points almost straight along -x, towards the player, and has no turn
        // rate left.
        Assert.Equal(0, m.rotationSpeed);
    }

    static BeeGuidance Bee(Vector3 pos)
    {
        var b = new GameObject("Bee").AddComponent<BeeGuidance>();
        b.gameObject.AddComponent<Animator>();
        b.transform.position = pos;
        // A 0.5 s loop and an Animator on the same object.
        b.LOOP_TIME = 0.5f;
        b.setTrajectory(new Vector3(0, 0, 5));
        return b;
    }

    [Fact]
    public void BeeGuidance_LoopsThenChasesAheadOfThePlayer_AndFliesStraightBehindIt()
    {
        TestScene.Scene();
        BeeGuidance ahead = Bee(new Vector3(0, 1, 20)), behind = Bee(new Vector3(0, 1, -10));
        BeeGuidance sideways = Bee(new Vector3(0, 1, 30));
        sideways.setTrajectory(new Vector3(5, 0, 0));
        BeeGuidance toward = Bee(new Vector3(0, 1, 40));
        toward.setTrajectory(new Vector3(0, 0, -5));
        EngineLoop.Run(0.2f);
        // A bee sent along +x has its right axis at (0, 0, -1), showing it turns about its own
        // right axis while looping.
        TestScene.Near(new Vector3(0, 0, -1), sideways.transform.right);   // loops about its own right axis
        // A bee flying straight at the player climbs at the start, with upward movement and a
        // height above its start of 1.
        Assert.True(toward.movement.y > 0 && toward.transform.position.y > 1);   // nose-up
        EngineLoop.Run(0.4f);
        // After 0.6 s the 0.5 s loop has ended, and loopTimer for the bee ahead of the player has
        // gone negative into the -4 to -1 range while chasing.
        Assert.InRange(ahead.loopTimer, -4f, -1f);      // chasing, after a 0.5 s loop
        // The bee behind the player does not loop. At 5 units/s along +z for 0.6 s it goes from z
        // -10 to z -7.
        TestScene.Near(new Vector3(0, 1, -7), behind.transform.position);
    }

    [Fact]
    public void Boomerang_HomesOnThePlayer_ThenReturnsAndIsRemovedNearItsSource()
    {
        TestScene.Scene();
        var thrower = new GameObject("Thrower");
        thrower.transform.position = new Vector3(10, 1, 0);
        var b = Hitter<Boomerang>(thrower.transform.position, thrower);
        // ACC is set to 20, and the thrower stands ten units to the side of the player.
        b.ACC = 20;
        b.setTrajectory(new Vector3(0, 0, 10));
        EngineLoop.Run(0.5f);
        // After 0.5 s it faces -x, towards the player at the origin, instead of its launch
        // direction +z.
        Assert.True(b.transform.forward.x < -0.9f);
        EngineLoop.Run(3f);
        // Within the next 3 s it comes back near the thrower and is removed.
        Assert.True(b == null);
    }

    /// <summary>
    /// Builds a physics-driven Damager of type T with a Rigidbody and a sphere collider, launched
    /// along the given trajectory.
    /// </summary>
    static T Lob<T>(Vector3 pos, Vector3 trajectory) where T : Damager
    {
        var g = new GameObject(typeof(T).Name);
        g.transform.position = pos;
        g.AddComponent<Rigidbody>();
        g.AddComponent<SphereCollider>();
        T d = g.AddComponent<T>();
        d.setTrajectory(trajectory);
        return d;
    }

    [Fact]
    public void EnemyBombAndLogProjectile_LightTheFuseOnFirstContact_ThenExplode()
    {
        TestScene.Scene();
        var bomb = Lob<EnemyBomb>(new Vector3(0, 2, 5), new Vector3(0, 0, 100));
        bomb.explosion = new GameObject("Boom").transform;
        // The log's trajectory (3, 4, 0) has length 5.
        var log = Lob<LogProjectile>(new Vector3(-5, 2, 0), new Vector3(3, 4, 0));
        bomb.VisualObject = log.VisualObject = new GameObject("Look").transform;
        EngineLoop.Run(0.4f);
        // After 0.4 s the bomb has not hit anything, so its fuse timer is still -1, meaning unlit.
        Assert.Equal(-1, bomb.destructionTimer);
        // The log's velocity is flattened onto the ground plane while keeping full strength: all 5
        // units go into x.
        Assert.Equal(5, log.GetComponent<Rigidbody>().velocity.x, 3);    // flattened, full strength
        EngineLoop.Run(0.3f);
        // By 0.7 s both have landed and lit their fuses, which now read between 0.4 and 0.6.
        Assert.InRange(bomb.destructionTimer, 0.4f, 0.6f);
        Assert.InRange(log.destructionTimer, 0.4f, 0.6f);
        EngineLoop.Run(0.6f);
        Assert.True(bomb == null && log == null);
        // Both are removed when their fuses run out, and the bomb leaves a clone of its explosion
        // object.
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
    }

    [Fact]
    public void WeaponBase_TelegraphDelaysTheVolley_AndTheCooldownRunsOutBeforeTheNextAttack()
    {
        var go = Shooter();
        var ap = go.AddComponent<AttackPattern>();
        // A single attack with a 0.1 s telegraph and a 0.3 s cooldown.
        ap.Attacks = new[] { Atk(go.transform, 1, cooldown: 0.3f, telegraph: 0.1f) };
        EngineLoop.Step();
        ap.Attack(Vector3.forward);
        EngineLoop.Run(0.08f);
        // At 0.08 s the telegraph is still running.
        Assert.Empty(Shots(1));
        EngineLoop.Run(0.06f);
        // The volley fires once the 0.1 s telegraph has ended, by 0.14 s.
        Assert.Single(Shots(1));
        ap.Attack(Vector3.forward);             // taken at once, but the cooldown runs first
        EngineLoop.Run(0.36f);
        // The cooldown takes about 0.3 s from the first shot, and the second telegraph another 0.1
        // s. At 0.50 s the second shot has not come yet; by 0.56 s it has.
        Assert.Single(Shots(1));
        EngineLoop.Run(0.06f);
        Assert.Equal(2, Shots(1).Length);
    }

    [Fact]
    public void Fire_SpreadsShotsWithinTheInaccuracy_AndTheyLiveForTheirRange()
    {
        var go = Shooter();
        Gun gun = MakeGun(go);
        ShotPattern sp = gun.CurrentGun.Attack.ShotPatterns[0];
        // Twenty sources on the same transform give twenty shots from one volley.
        sp.Source = Enumerable.Repeat(go.transform, 20).ToArray();
        // Up to 10 degrees of spread horizontally and none vertically.
        sp.Inaccuracy = new Vector2(10, 0);
        sp.Projectile.Range = 5;                // 0.5 s at speed 10
        EngineLoop.Step();
        gun.Attack(Vector3.forward, 0);
        EngineLoop.Step();
        float[] angles = Shots(1).Select(s => Vector3.Angle(Vector3.forward, s.Trajectory)).ToArray();
        Assert.Equal(20, angles.Length);
        // Every angle is at most 10 degrees, and at least one is above 1 degree, so the spread is
        // really applied.
        Assert.All(angles, a => Assert.InRange(a, 0f, 10.01f));
        Assert.Contains(angles, a => a > 1);
        Assert.All(Shots(1), s => Assert.Equal(0, s.Trajectory.y, 3));   // no y spread given
        EngineLoop.Run(0.46f);
        // Range 5 at speed 10 lasts 0.5 s: all twenty shots are still alive at 0.48 s and all gone
        // by 0.54 s.
        Assert.Equal(20, Shots(1).Length);
        EngineLoop.Run(0.06f);
        Assert.Empty(Shots(1));
    }

    // A shot prefab parked out of the way: a trigger that hits targets.
    static T Prefab<T>() where T : Damager
    {
        // Unlike Atk's bare template, this one has a trigger collider and damages the Targets
        // layer, so its clones can hit characters.
        var g = new GameObject(typeof(T).Name);
        g.transform.position = new Vector3(0, -500, 0);
        g.AddComponent<SphereCollider>().isTrigger = true;
        T d = g.AddComponent<T>();
        d.damageLayers = 1 << TestScene.Targets;
        return d;
    }

    /// <summary>
    /// Exactly one clone of T must exist; Single throws if there are none or several.
    /// </summary>
    static T Fired<T>() where T : Component => Object.FindObjectsOfType<T>().Single(c => c.name.EndsWith("(Clone)"));

    [Fact]
    public void Fire_SendsAPlainShotFromItsMuzzleAlongTheAim_AndItHitsWhatItMeets()
    {
        TestScene.Scene();
        Character e = Enemy(new Vector3(0, 0, 12));
        var go = new GameObject("Gunner");
        go.transform.position = new Vector3(0, 1, 0);
        var ap = go.AddComponent<AttackPattern>();
        // A damage-3 attack fired from a gunner standing one unit up.
        ap.Attacks = new[] { Atk(go.transform, 3) };
        ap.Attacks[0].ShotPatterns[0].Projectile = Prefab<DamageHitbox>();
        EngineLoop.Step();
        ap.Attack(Vector3.forward);
        EngineLoop.Step();
        EngineLoop.Run(0.5f);
        // At speed 10 the clone is about 5 units along +z after the 0.5 s run, within 0.2.
        TestScene.Near(new Vector3(0, 1, 5), Fired<DamageHitbox>().transform.position, 0.2f);   // 10 units a second
        EngineLoop.Run(1);
        // By then it has reached the enemy at z 12: 10 HP − 3 = 7.
        Assert.Equal(7, e.HP.currentValue);
    }

    [Fact]
    public void Fire_GivesMissilesAndBeesTheLaunchVector()
    {
        TestScene.Scene();
        // Fire is called here directly on a bare WeaponBase, with no attack pattern in between.
        var w = new GameObject("Launcher").AddComponent<WeaponBase>();
        w.transform.position = new Vector3(0, 1, 30);
        DamageHitbox missile = Prefab<DamageHitbox>(), bee = Prefab<DamageHitbox>();
        missile.gameObject.AddComponent<MissileGuidance>();
        bee.gameObject.AddComponent<BeeGuidance>();
        foreach (DamageHitbox shot in new[] { missile, bee })
            w.Fire(w.transform, Vector3.back, new ShotPattern { Projectile = shot, ProjectileSpeed = 20 });
        // Guided shots take the launch vector as their movement: Vector3.back times speed 20 is
        // (0, 0, -20).
        Assert.Equal(new Vector3(0, 0, -20), Fired<MissileGuidance>().movement);
        // The missile clone has no Rigidbody.
        Assert.Null(Fired<MissileGuidance>().GetComponent<Rigidbody>());      // it flies itself
        Assert.Equal(new Vector3(0, 0, -20), Fired<BeeGuidance>().movement);
    }

    [Fact]
    public void Fire_StartsABeamAtItsMuzzle_AndItFollowsTheMuzzleAsItTurns()
    {
        TestScene.Scene();
        var w = new GameObject("Gunner").AddComponent<WeaponBase>();
        Transform muzzle = new GameObject("Muzzle").transform;
        // The muzzle is a child of the weapon, so turning the weapon also moves and turns the
        // muzzle.
        muzzle.SetParent(w.transform);
        muzzle.position = new Vector3(0, 1, 0);
        DamageBeam beam = Prefab<DamageBeam>();
        beam.gameObject.AddComponent<LineRenderer>();
        beam.startSphere = new GameObject("Start").transform;
        beam.endSphere = new GameObject("End").transform;
        beam.startSphere.SetParent(beam.transform);
        beam.endSphere.SetParent(beam.transform);
        beam.Range = 20;
        // Fired along +z from the muzzle at (0, 1, 0) with a range of 20.
        w.Fire(muzzle, Vector3.forward, new ShotPattern { Projectile = beam, ProjectileSpeed = 1 });
        EngineLoop.Step();
        DamageBeam fired = Fired<DamageBeam>();
        // The beam's line starts exactly at the muzzle.
        Assert.Equal(muzzle.position, fired.GetComponent<LineRenderer>().GetPosition(0));
        TestScene.Near(new Vector3(0, 1, 20), fired.endSphere.position);
        w.transform.eulerAngles = new Vector3(0, 90, 0);
        EngineLoop.Step();
        // After the weapon turns 90 degrees about y, the beam follows the muzzle: its end moves
        // from (0, 1, 20) to (20, 1, 0).
        TestScene.Near(new Vector3(20, 1, 0), fired.endSphere.position);
    }
}
