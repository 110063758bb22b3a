/*
 * Tests build a scene with TestScene.Scene, which returns the player, then apply input, forces,
 * damage and items to the player and to enemy Characters. They step the engine loop by single
 * frames or by set numbers of seconds before reading the resulting state. Several expected numbers
 * follow from a frame of 0.02 s, which the friction figures below imply, and from the player's
 * default meters of 10 HP and 100 energy shown in its status text. Press and JumpApex feed buttons
 * frame by frame, Scheme swaps the player's movement script, and helpers such as Hit, Pit and
 * MakePowerUp create the objects a test acts on.
 */
using UnityEngine;
using Xunit;

// Characters, damage, items and the player's control schemes, in a scene driven frame by frame.
public class CharacterTests
{
    // The press frame, then the release frame.
    static void Press(string button) { Input.SetButton(button, true); EngineLoop.Step(); Input.SetButton(button, false); EngineLoop.Step(); }

    [Fact]
    public void AddForceAcceleratesToMaxSpeedAndFrictionStops()
    {
        Player p = TestScene.Scene();
        // Thirty frames of forward force reach the speed cap of 10. The 0.8 that friction takes at
        // 40 per second is one 0.02 s frame.
        for (int i = 0; i < 30; i++) { p.AddForce(Vector3.forward); EngineLoop.Step(); }
        // capped at 10, then friction 40/s takes 0.8 in the frame's update
        Assert.Equal(9.2f, p.WalkMovement.z, 3);
        Assert.True(p.transform.position.z > 4);
        // Half a second of friction at 40 per second could remove 20, more than the 9.2 left, so
        // the walk comes to a full stop.
        EngineLoop.Run(0.5f);
        Assert.Equal(Vector3.zero, p.WalkMovement);
    }

    [Fact]
    public void FallPastSafeDistanceDamagesAndLongFallFreezes()
    {
        Player p = TestScene.Scene();
        // Small limits keep the numbers simple: a fall past 10 units costs one point plus one more
        // per whole 5 units beyond, and a fall over 15 freezes the player on landing.
        p.SAFE_FALLING_DISTANCE = 10; p.FALLING_DAMAGE_RATE = 5; p.FALLING_STOP_DISTANCE = 15; p.LAND_STOP_TIME = 0.5f;
        p.transform.position = new Vector3(0, 22, 0);
        EngineLoop.Step();
        // Up to 200 frames are allowed for the drop from y 22, and the loop ends on the landing
        // frame.
        for (int i = 0; i < 200 && !p.isGrounded; i++) EngineLoop.Step();
        Assert.Equal(7, p.HP.currentValue);   // 1 + floor((22 - 10) / 5)
        // The 22-unit fall is past FALLING_STOP_DISTANCE of 15, so landing sets a freeze of
        // LAND_STOP_TIME 0.5, and most of it is still left right after landing.
        Assert.True(p.FreezeTime > 0.4f);
        Assert.Equal("Land", p.Anim.CurrentState);
    }

    [Fact]
    public void DashStartsOnlyOnGroundAndDecaysByFriction()
    {
        Player p = TestScene.Scene();
        // In the air, StartDash does nothing. After one Step the player is on the ground, where
        // the same call starts a dash at 40 along x.
        p.isGrounded = false;
        p.StartDash(Vector3.right);
        Assert.False(p.InAction);
        EngineLoop.Step();
        p.StartDash(Vector3.right);
        Assert.Equal(new Vector3(40, 0, 0), p.DashVector);
        EngineLoop.Step();
        Assert.True(p.DashEffect.activeSelf);
        EngineLoop.Run(0.5f);                 // DashTime
        // The 8 removed in one frame is 400 per second over one 0.02 s frame.
        float before = p.DashVector.x;
        EngineLoop.Step();
        Assert.Equal(8, before - p.DashVector.x, 3);  // 200/s, doubled on the ground
        // At 8 a frame, the remaining dash speed is gone well within 0.2 s, which ends the action.
        // The half second at 40 has already carried the player past x 20.
        EngineLoop.Run(0.2f);
        Assert.False(p.InAction);
        Assert.True(p.transform.position.x > 20);
    }

    [Fact]
    public void HeadOnWallHitCancelsDashAndBouncesBack()
    {
        Player p = TestScene.Scene();
        // A wall 1 thick centred at x 3 puts its face at x 2.5, in the path of the dash along +x.
        TestScene.Box(new Vector3(3, 1, 0), new Vector3(1, 4, 4));
        p.StartDash(Vector3.right);
        for (int i = 0; i < 10 && p.InAction; i++) EngineLoop.Step();
        Assert.False(p.InAction);
        Assert.Equal(Vector3.zero, p.DashVector);
        // The bounce turns the dash into a knockback of more than 15 toward -x.
        Assert.True(p.Knockback.x < -15);
        Assert.Equal("Idle", p.Anim.CurrentState);
        EngineLoop.Step();
        Assert.NotEqual(1, p.VisualObject.localScale.y);   // FeedbackEffects wobbles
    }

    [Fact]
    public void StatusEffectsMergeMultiplyAndRunOut()
    {
        Player p = TestScene.Scene();
        p.AddStatusEffect(new StatusEffect(EffectType.SPEED_MULT, 1.5f, 1));
        p.AddStatusEffect(new StatusEffect(EffectType.SPEED_MULT, 1.5f, 1));   // same Amount: 2 s
        p.AddStatusEffect(new StatusEffect(EffectType.SPEED_MULT, 2, 0.5f));
        p.AddStatusEffect(new StatusEffect(EffectType.DASH_MULT, 2, 1));
        p.AddStatusEffect(new StatusEffect(EffectType.IMPROVED_FALL, 3, 1));
        // Speed multipliers multiply each other: 10 × 1.5 × 2 = 30. Under DASH_MULT the dash of 40
        // doubles to 80.
        Assert.Equal(30, p.GetCurrentMaxSpeed());
        Assert.Equal(3, p.GetFallMult());
        p.StartDash(Vector3.forward);
        Assert.Equal(80, p.DashVector.magnitude, 3);
        // The merged speed effect appears once in the status text, with the summed 2 s.
        Assert.Contains("HP: 10/10\nEnergy: 100/100\n\n\n Speed x1.5 (2s)", p.GenerateStatusText());
        // After 1.1 s, the 0.5 s speed effect and the 1 s dash and fall effects have run out. Only
        // the merged 1.5 with its 2 s is left, so the speed is 15.
        EngineLoop.Run(1.1f);
        Assert.Equal(15, p.GetCurrentMaxSpeed());
        Assert.Single(p.StatusEffects);
        // Another second passes the end of the merged effect's 2 s and empties the list.
        EngineLoop.Run(1);
        Assert.Empty(p.StatusEffects);
    }

    [Fact]
    public void ItemsHealNeverBelowHalfDrainEnergyAndRaiseMaxHealth()
    {
        Player p = TestScene.Scene();
        p.ApplyItem(new ItemBase { Properties = new[] {
            new ItemProperty { Type = ItemPropertyType.HEALTH, Value = -20 },
            new ItemProperty { Type = ItemPropertyType.HALLUCINATIONS, Value = 2, Duration = 5 },
            new ItemProperty { Type = ItemPropertyType.ENERGY_DRAIN, Value = 10, Duration = 1 } } });
        // 10 - 20 would give -10, but the HEALTH property stops at 0.5.
        Assert.Equal(0.5f, p.HP.currentValue);
        Assert.Contains("HALLUCINATE", GameManager.Achievements);
        // ENERGY_DRAIN of 10 over 1 s takes energy from 100 to 90, and 1.5 s leaves time for it to
        // finish.
        EngineLoop.Run(1.5f);
        Assert.Equal(90, p.Energy.currentValue, 0);
        // A MAX_HEALTH of -1 leaves the player at 9 HP, up from 0.5, and grants the STARMAN
        // achievement.
        p.ApplyItemProperty(new ItemProperty { Type = ItemPropertyType.MAX_HEALTH, Value = -1 });
        Assert.Equal(9, p.HP.currentValue);
        Assert.Contains("STARMAN", GameManager.Achievements);
    }

    /// <summary>
    /// Creates a trigger sphere at pos that carries a PowerUp of the given type and amount. The
    /// pick-up sound lets a pickup be counted on the player's AudioSource.
    /// </summary>
    static PowerUp MakePowerUp(POWERUPTYPE type, float amount, Vector3 pos)
    {
        var g = new GameObject("PowerUp");
        g.transform.position = pos;
        g.AddComponent<SphereCollider>().isTrigger = true;
        PowerUp up = g.AddComponent<PowerUp>();
        up.Type = type; up.Amount = amount;
        up.PickUpSound = AudioClip.Create("ding", 100, 1, 100, false);
        return up;
    }

    [Fact]
    public void PowerUpIsTakenOnTouchUnlessItsMeterIsFull()
    {
        Player p = TestScene.Scene();
        p.HP.decrease(5);
        // Both power-ups overlap the player. Health is 5 short of full, so the health power-up is
        // taken, while the ammo one is left because its meter is full.
        PowerUp health = MakePowerUp(POWERUPTYPE.HEALTH, 3, new Vector3(0, 1, 0.5f));
        PowerUp ammo = MakePowerUp(POWERUPTYPE.AMMO, 3, new Vector3(0, 1, -0.5f));
        EngineLoop.Step();
        EngineLoop.Step();
        // HP is 5 + 3 = 8. The taken power-up is destroyed, the untaken one stays, and exactly one
        // pick-up sound plays.
        Assert.Equal(8, p.HP.currentValue);
        Assert.True(health == null);
        Assert.True(ammo != null);
        Assert.Single(p.GetComponent<AudioSource>().PlayedClips);
    }

    /// <summary>
    /// Creates a Damager that carries the damage, knockback and type, and is passed to TakeDamage
    /// as the hit.
    /// </summary>
    static Damager Hit(float damage, Vector3 knockback, DamageTypes type = DamageTypes.NORMAL)
    {
        Damager d = new GameObject("Hit").AddComponent<Damager>();
        d.Damage = damage; d.KnockbackDirection = knockback; d.Type = type;
        return d;
    }

    [Theory]
    [InlineData(DamageReactionType.NORMALDAMAGE, 8, true)]
    [InlineData(DamageReactionType.STUN, 8, true)]
    [InlineData(DamageReactionType.WEAK, 2, true)]
    [InlineData(DamageReactionType.IMMUNE, 10, false)]
    public void DamageReactionOfTheHitsTypeDecidesTheDamage(DamageReactionType reaction, float hp, bool invincible)
    {
        TestScene.Scene();
        Character e = TestScene.Enemy(new Vector3(0, 0, 5));
        e.DamageReactions = new[] { new DamageReaction { type = DamageTypes.MELEE, reaction = reaction } };
        // The enemy's MELEE reaction decides the outcome of the 2-point melee hit. NORMAL and STUN
        // take HP from 10 to 8. WEAK leaves 2, which is four times the damage. IMMUNE takes
        // nothing and starts no invincibility window.
        e.SendMessage("TakeDamage", Hit(2, Vector3.zero, DamageTypes.MELEE));
        Assert.Equal(hp, e.HP.currentValue);
        Assert.Equal(invincible, e.isDamaged());
    }

    [Fact]
    public void InvincibilityWindowAndKnockbackCappedAndLiftedInTheAir()
    {
        TestScene.Scene();
        // Placed 5 up, the enemy is in the air when hit, and there the upward part of a knockback
        // goes into its vertical speed.
        Character e = TestScene.Enemy(new Vector3(0, 5, 5));
        e.MAX_KNOCKBACK = 5;
        EngineLoop.Step();
        // The second hit in the same frame lands inside the first hit's invincibility window, so
        // only 2 is taken.
        e.SendMessage("TakeDamage", Hit(2, new Vector3(0, 0, 4)));
        e.SendMessage("TakeDamage", Hit(2, new Vector3(0, 0, 4)));
        Assert.Equal(8, e.HP.currentValue);
        // 0.25 s ends the window, so the third hit counts and takes HP to 6.
        EngineLoop.Run(0.25f);
        // (0,6,8) has length 10, so the cap of 5 halves it to (0,3,4). The 3 upward becomes a
        // verticalSpeed of -3, since upward is negative for vertical speed here.
        e.SendMessage("TakeDamage", Hit(2, new Vector3(0, 6, 4)));
        Assert.Equal(new Vector3(0, 0, 4), e.Knockback);    // (0,6,8) capped to 5, y moved
        Assert.Equal(-3, e.verticalSpeed, 3);
        e.TakeDamage(10f);
        Assert.Equal(6, e.HP.currentValue);                 // still invincible
    }

    [Fact]
    public void DestructionLeavesDeathEffectAndKicksCamera()
    {
        TestScene.Scene();
        Character e = TestScene.Enemy(new Vector3(0, 0, 5));
        // A 1 HP meter makes the 1-point hit fatal, and the removal shows after the next frame.
        e.HP = new Meter(1);
        EngineLoop.Step();
        e.SendMessage("TakeDamage", Hit(1, Vector3.zero));
        EngineLoop.Step();
        Assert.True(e == null);
        // The death effect appears 1 above the enemy's base at (0,0,5).
        TestScene.Near(new Vector3(0, 1, 5), GameObject.Find("Death Effect(Clone)").transform.position);
        Assert.Equal(0, Time.timeScale);                    // the camera's freeze frames
    }

    static AudioClip Clip(string name) { return AudioClip.Create(name, 100, 1, 100, false); }

    [Fact]
    public void BossDestructionRevertsMusicGivesAchievementAndStartsCutsceneInsteadOfRemoval()
    {
        TestScene.Scene();
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        AudioClip level = Clip("level"), fight = Clip("fight");
        // Level music is set first, so the boss's defeat has something to revert to.
        Camera.main.GetComponent<CameraBase>().ChangeLevelMusic(level, 1);
        Character boss = TestScene.Enemy(new Vector3(0, 0, 5));
        boss.isBoss = boss.hasAchievement = boss.hasCutscene = true;
        boss.AchievementTag = "BOSS"; boss.DisplayName = "Moth"; boss.FightMusic = fight;
        var scene = new GameObject("Cutscene");
        scene.SetActive(false);
        boss.CutsceneObject = scene.AddComponent<Cutscene>();
        // Within a second the boss starts the fight: fight music plays, the boss-fight flag is
        // raised and the boss health display takes DisplayName.
        EngineLoop.Run(1);
        Assert.Same(fight, music.clip);
        Assert.True(GameManager.InBossFight);
        Assert.Equal("Moth", BossHealthManager.BossName);
        // 10 damage ends the boss's 10 HP at once. Before the next frame the fight flag drops, the
        // achievement tag is recorded and the cutscene object is switched on.
        boss.SendMessage("TakeDamage", Hit(10, Vector3.zero));
        Assert.False(GameManager.InBossFight);
        Assert.Contains("BOSS", GameManager.Achievements);
        Assert.True(scene.activeSelf);
        EngineLoop.Run(1);
        // With a cutscene set, the boss object is still not removed a second later.
        Assert.True(boss != null);
        scene.SetActive(false);                             // the game, and the music, go on after the cutscene
        EngineLoop.Run(1);
        // Level music returns only once the cutscene object is off again.
        Assert.Same(level, music.clip);
    }

    [Fact]
    public void KillingABossEndsTheFightAndReopensItsFlagDoor()
    {
        TestScene.Scene();
        Character boss = TestScene.Enemy(new Vector3(0, 0, 5));
        boss.isBoss = true;
        FlagDoor door = new GameObject("Door").AddComponent<FlagDoor>();
        door.gameObject.AddComponent<Animator>();
        EngineLoop.Run(0.5f);
        Assert.True(GameManager.InBossFight && !door.Opened);
        // The hitbox is a trigger placed on the boss at (0,1,5). damageLayers is a bit mask, and 1
        // << TestScene.Targets selects only that layer.
        var blast = new GameObject("Blast").AddComponent<DamageHitbox>();   // kills it inside a frame
        blast.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        blast.transform.position = new Vector3(0, 1, 5);
        blast.damageLayers = 1 << TestScene.Targets;
        blast.Damage = 10;
        EngineLoop.Run(0.5f);
        Assert.True(boss == null);
        Assert.False(GameManager.InBossFight);
        // The end of the boss fight opens the FlagDoor, which stayed closed while the fight
        // lasted.
        Assert.True(door.Opened);
    }

    /// <summary>
    /// Creates a trigger box on layer 0 tagged Pit, 2 wide and 1 high.
    /// </summary>
    static GameObject Pit(Vector3 pos)
    {
        GameObject pit = TestScene.Box(pos, new Vector3(2, 1, 2), 0);
        pit.tag = "Pit";
        pit.GetComponent<BoxCollider>().isTrigger = true;
        return pit;
    }

    [Fact]
    public void PitRemovesOthersAtOnceAndThePlayerASecondAfterFalling()
    {
        Player p = TestScene.Scene();
        Character e = TestScene.Enemy(new Vector3(5, 0, 0));
        // One pit lies under the enemy at x 5 and one under the player at the origin.
        Pit(new Vector3(5, 0.5f, 0));
        Pit(new Vector3(0, 0.5f, 0));
        EngineLoop.Step();
        // An enemy touching a pit is removed on the first frame, while the player only starts
        // falling.
        Assert.True(e == null);
        Assert.True(p.Falling);
        EngineLoop.Run(0.9f);
        Assert.True(p != null);
        // The player is gone within ten more frames, about a second after the fall began.
        for (int i = 0; i < 10 && p != null; i++) EngineLoop.Step();
        Assert.True(p == null);
    }

    [Fact]
    public void StunLeavesTheFrozenVisualBehind()
    {
        TestScene.Scene();
        Character e = TestScene.Enemy(new Vector3(0, 0, 5));
        // The stun spawns a copy of this StunEffect, which is found below by its "(Clone)" name.
        e.StunEffect = new GameObject("Stars").transform;
        Transform visual = e.VisualObject;
        EngineLoop.Step();
        // The stun removes the character by the next frame but leaves its visual in the scene,
        // unparented, with its Animator speed at 0.
        e.Stun();
        EngineLoop.Step();
        Assert.True(e == null);
        Assert.Null(visual.parent);
        Assert.Equal(0, visual.GetComponent<Animator>().speed);
        Assert.NotNull(GameObject.Find("Stars(Clone)"));
    }

    /// <summary>
    /// Records who interacted, so the test can check that OnInteract was called with the player.
    /// </summary>
    class Lever : InteractiveObject { public Character user; public override void OnInteract(Character c) { user = c; } }

    [Fact]
    public void InteractUsesTouchedObjectAndThrowsHeldOneAtTheLockedTarget()
    {
        Player p = TestScene.Scene();
        var hitbox = new GameObject("Interact Hitbox");
        // A trigger sphere with a kinematic Rigidbody serves as the player's interact reach.
        hitbox.AddComponent<SphereCollider>().isTrigger = true;
        hitbox.AddComponent<Rigidbody>().isKinematic = true;
        p.interactHitbox = hitbox.transform;
        Lever lever = TestScene.Box(new Vector3(0, 0, 1.5f), Vector3.one, 0).AddComponent<Lever>();
        lever.GetComponent<BoxCollider>().isTrigger = true;
        lever.hoverText = "Pull";
        // 0.1 s lets the overlap with the lever be found before the press.
        EngineLoop.Run(0.1f);
        Press("Interact");
        Assert.Same(p, lever.user);
        Assert.Equal("Pull", GameUIController.instance.HoverText);

        // A crate in reach is picked up, carried above the player and thrown ahead, then at the lock.
        Object.Destroy(lever.gameObject);
        // The crate sits within reach at the lever's old spot, 1.5 ahead of the player.
        HoldableObject crate = TestScene.Box(new Vector3(0, 0.5f, 1.5f), Vector3.one, 0).AddComponent<HoldableObject>();
        Rigidbody body = crate.gameObject.AddComponent<Rigidbody>();
        EngineLoop.Run(0.1f);
        Press("Interact");
        Assert.True(p.IsHolding());
        // Once picked up, the crate is carried 2.5 above the player.
        TestScene.Near(p.transform.position + new Vector3(0, 2.5f, 0), crate.transform.position);
        Press("Interact");
        Assert.False(p.IsHolding());
        Assert.Equal("Throw", p.Anim.CurrentState);
        // The throw goes ahead along +z at more than 190 and has already carried the crate past z
        // 3.
        Assert.True(body.velocity.z > 190 && crate.transform.position.z > 3);
        body.velocity = Vector3.zero;
        // The crate is stopped and put back so the aimed throw starts from the same place.
        crate.transform.position = new Vector3(0, 0.5f, 1.5f);
        TestScene.Target(new Vector3(3, 2.5f, 10));
        Press("LockOn");
        Press("Interact");
        Press("Interact");
        // Held at y 2.5, the crate is level with the target's y of 2.5, so the throw aims along
        // (3,0,10), normalized and scaled to 200.
        TestScene.Near(new Vector3(3, 0, 10).normalized * 200, body.velocity, 1);
    }

    [Fact]
    public void PathfindingArrivesAndCancels()
    {
        TestScene.Scene();
        Character npc = TestScene.Enemy(new Vector3(0, 0, 5));
        npc.triggered = false;
        EngineLoop.Step();
        npc.FindPath(new Vector3(0, 0, 8));
        npc.pathfinding = true;
        // 1.5 s covers the 3-unit walk to z 8, after which CheckPathfinding sees the arrival and
        // clears the flag.
        EngineLoop.Run(1.5f);
        npc.CheckPathfinding();
        Assert.False(npc.pathfinding);
        Assert.Equal(8, npc.transform.position.z, 3);
        npc.FindPath(new Vector3(0, 0, 20));
        EngineLoop.Run(0.5f);
        // Cancelled half a second into the walk toward z 20, the npc stops at 9.75, far short of
        // it, and its agent is switched off.
        npc.CancelPath();
        EngineLoop.Run(0.5f);
        Assert.Equal(9.75f, npc.transform.position.z, 2);
        Assert.False(npc.agent.enabled);
    }

    [Fact]
    public void CutsceneUpdateHandsTheBodyToTheAgentWithFootsteps()
    {
        TestScene.Scene();
        Character npc = TestScene.Enemy(new Vector3(0, 0, 5));
        npc.FootstepSound = Clip("step");
        npc.FootstepRate = 0.25f;
        // In a cutscene the agent moves the body, and the character controller is switched off.
        GameManager.InCutscene = true;
        EngineLoop.Step();
        npc.FindPath(new Vector3(0, 0, 10));
        EngineLoop.Run(1);
        Assert.False(npc.controller.enabled);
        // In 1 s the npc covers 3.5 units from z 5. With a footstep every 0.25 s, that makes 4
        // steps.
        Assert.Equal(8.5f, npc.transform.position.z, 1);
        Assert.Equal(4, npc.GetComponent<AudioSource>().PlayedClips.Count);
    }

    // Highest feet height of a jump with Jump held for the given frames.
    static float JumpApex(Player p, int held)
    {
        float apex = 0;
        Input.SetButton("Jump", true);
        // Jump is held from the first frame and released on frame number held. The 100 frames give
        // every jump below time to peak.
        for (int i = 0; i < 100; i++)
        {
            if (i == held) Input.SetButton("Jump", false);
            EngineLoop.Step();
            apex = Mathf.Max(apex, p.transform.position.y);
        }
        return apex;
    }

    [Fact]
    public void FixedJumpReachesItsHeightAndHeldVariableJumpRisesHigherThanATap()
    {
        Player p = TestScene.Scene();
        p.variableJumpHeight = false;
        // Without variable height, a one-frame tap still gives the full jump.
        Assert.InRange(JumpApex(p, 1), 6, 6.7f);     // about 20^2 / (2 * 30)
        p.variableJumpHeight = true;
        // With variable height, the rise depends on how long Jump is held: a one-frame tap peaks
        // below 0.5, and twenty frames rise more than ten times higher.
        p.JumpForce = 200;
        p.controller.stepOffset = 0.05f;
        float tap = JumpApex(p, 1), held = JumpApex(p, 20);
        Assert.InRange(tap, 0.01f, 0.5f);
        Assert.True(held > 10 * tap);
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(10, false)]
    public void CoyoteTimeAllowsAGroundJumpJustAfterLeavingTheGround(int framesInAir, bool jumps)
    {
        Player p = TestScene.Scene();
        p.variableJumpHeight = false;
        p.CAN_DOUBLE_JUMP = true;
        // Starting 5 up, the player is in the air from the first frame and falls.
        p.transform.position = new Vector3(0, 5, 0);
        for (int i = 0; i < framesInAir; i++) EngineLoop.Step();
        Input.SetButton("Jump", true);
        EngineLoop.Step();
        // One frame after leaving the ground, the press still counts as the ground jump, whose
        // speed is -JumpForce. After ten frames the press becomes the double jump instead.
        Assert.Equal(jumps, p.verticalSpeed == -p.JumpForce);
        Assert.Equal(!jumps, p.doubleJumpUsed);   // a coyote jump does not also spend the double jump
    }

    [Fact]
    public void DoubleJumpOnceInTheAirUntilLanding()
    {
        Player p = TestScene.Scene();
        p.variableJumpHeight = false;
        p.CAN_DOUBLE_JUMP = true;
        Press("Jump");
        EngineLoop.Run(0.2f);
        Input.SetButton("Jump", true);
        EngineLoop.Step();
        // The double jump sets vertical speed to -30, with upward negative.
        Assert.Equal(-30, p.verticalSpeed);
        Input.SetButton("Jump", false);
        EngineLoop.Step();
        Press("Jump");
        // A second press in the same flight does nothing, so gravity has already slowed the rise
        // past -29.
        Assert.True(p.verticalSpeed > -29);
        EngineLoop.Run(3);
        // Landing within the 3 s resets the double jump.
        Assert.False(p.doubleJumpUsed);
    }

    [Fact]
    public void WallJumpPushesOffTheTouchedWall()
    {
        Player p = TestScene.Scene();
        // With coyote time off, the player counts as airborne at once.
        p.CoyoteTime = p.CoyoteTimer = 0;
        // The wall's face is at x 1.0, and a player at x 0.55 touches it, as againstWall confirms.
        TestScene.Box(new Vector3(1.5f, 3, 0), new Vector3(1, 6, 4));
        p.transform.position = new Vector3(0, 3, 0);
        EngineLoop.Step();
        p.transform.position = new Vector3(0.55f, 3, 0);
        EngineLoop.Step();
        Assert.True(p.againstWall);
        Assert.Equal(0, p.verticalSpeed);   // the first airborne touch stops the fall
        Input.SetButton("Jump", true);
        EngineLoop.Step();
        // The jump pushes off at 40 toward -x, away from the wall at +x, and starts the jump-force
        // timer at its full length.
        Assert.Equal(new Vector3(-40, 0, 0), p.WalkMovement);
        Assert.Equal(p.JUMP_FORCE_TIME, p.JumpForceTimer);
    }

    [Fact]
    public void DashGoesInTheStickDirectionSeenFromTheCamera()
    {
        Player p = TestScene.Scene();
        // With the camera behind the player, stick right means world +x.
        Input.SetAxis("Move Horizontal", 1);
        Press("Dash");
        Assert.True(p.InAction);
        TestScene.Near(new Vector3(1, 0, 0), p.DashVector.normalized);
    }

    [Fact]
    public void StickWalksThePlayerAwayFromTheCamera()
    {
        Player p = TestScene.Scene();
        p.agent = null;     // built without a NavMeshAgent: it stands, waits out a cutscene and walks
        EngineLoop.Step();
        GameManager.InCutscene = true;
        // One frame of cutscene passes, then control returns.
        EngineLoop.Step();
        GameManager.InCutscene = false;
        Input.SetAxis("Move Vertical", 1);
        // Stick forward walks the player along +z, away from the camera behind it.
        EngineLoop.Run(0.5f);
        Assert.True(p.transform.position.z > 1, "walked to " + p.transform.position);
        EngineLoop.Run(1);
        // At this check the walk speed has not gone past MOVE_MAX_SPEED.
        Assert.True(p.WalkMovement.magnitude <= p.MOVE_MAX_SPEED, "top speed " + p.WalkMovement.magnitude);
    }

    static T Scheme<T>(Player p) where T : MovementBase
    {
        // DestroyImmediate removes the old scheme at once, so only the new one drives the player,
        // starting on the Step that follows.
        Object.DestroyImmediate(p.GetComponent<MovementBase>());
        T scheme = p.gameObject.AddComponent<T>();
        EngineLoop.Step();
        return scheme;
    }

    [Fact]
    public void TankControlsTurnTheBodyAndThrustAlongIt()
    {
        Player p = TestScene.Scene();
        Scheme<TankControls>(p);
        p.ROT_ACC = 10;
        Input.SetAxis("Aim Horizontal", 1);
        EngineLoop.Run(0.06f);
        Input.SetAxis("Aim Horizontal", 0);
        // Letting go of the stick drops rotationSpeed to 0 on the next frame.
        EngineLoop.Step();
        Assert.Equal(0, p.rotationSpeed);
        Assert.InRange(p.transform.eulerAngles.y, 60, 62);   // 10 + 20 + 30 per frame, plus the body's own spin
        Input.SetAxis("Move Vertical", 1);
        // Stick forward drives along the body's facing, so the position stays on the forward line.
        EngineLoop.Run(1);
        Assert.True(Vector3.Dot(p.transform.position.normalized, p.transform.forward) > 0.99f);
    }

    [Fact]
    public void SixDegreesOfFreedomElevatesAndRolls()
    {
        Player p = TestScene.Scene();
        Scheme<SixDegreesOfFreedom>(p);
        p.hasGravity = false;       // a craft, in the air
        p.verticalSpeed = 0;
        p.transform.position = new Vector3(0, 5, 0);
        p.ROT_ACC = 5;
        Input.SetAxis("Elevation", 1);
        Input.SetAxis("Roll", 1);
        // One frame of roll input adds ROT_ACC 5 to the roll speed and turns the body 5 degrees
        // about z.
        EngineLoop.Step();
        Assert.Equal(5, p.transform.eulerAngles.z, 3);
        Input.SetAxis("Roll", 0);
        EngineLoop.Run(1);
        // Elevation alone lifts the craft more than 7 units in a second from its start at y 5.
        Assert.True(p.transform.position.y > 12);
        // Pitch and roll each build on their own speed, not the yaw's.
        Input.SetAxis("Aim Horizontal", 1);
        Input.SetAxis("Mouse Y", 1);
        Input.SetAxis("Roll", 1);
        EngineLoop.Step();
        EngineLoop.Step();
        // Two frames at ROT_ACC 5 give 10 on pitch and on roll alike, each built from its own
        // input.
        Assert.Equal(10, p.pitchSpeed);
        Assert.Equal(10, p.rollSpeed);
    }

    // Faults in the rules these rest on.

    [Fact]
    public void MovementEnvelopePushesForItsWholeDurationAndBashClearsIt()
    {
        Player p = TestScene.Scene();
        // A 1 s envelope pushing (10,0,0) moves the player 10 along x, and 1.5 s lets it finish.
        p.AddEnvelope(new MovementEnvelope(new Vector3(10, 0, 0), 1));
        EngineLoop.Run(1.5f);
        Assert.Equal(10, p.transform.position.x, 0);
        p.AddEnvelope(new MovementEnvelope(new Vector3(10, 0, 0), 1));
        // Bash clears the new envelope before it moves the player, so x stays at 10.
        p.Bash();
        EngineLoop.Run(0.5f);
        Assert.Equal(10, p.transform.position.x, 0);
    }

    [Fact]
    public void TankControlsReverseNoFasterThanForward()
    {
        Player p = TestScene.Scene();
        Scheme<TankControls>(p);
        // Full reverse for a second has to end between 9 and 10, no faster than the forward cap of
        // 10.
        Input.SetAxis("Move Vertical", -1);
        EngineLoop.Run(1);
        Assert.InRange(p.WalkMovement.magnitude, 9, 10);
    }
}
