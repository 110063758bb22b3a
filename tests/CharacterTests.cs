using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Characters, damage, items and the player's control schemes, in a scene driven frame by frame.
public class CharacterTests
{
    static void Press(string button) { Input.SetButton(button, true); EngineLoop.Step(); Input.SetButton(button, false); }

    [Fact]
    public void AddForceAcceleratesToMaxSpeedAndFrictionStops()
    {
        Player p = TestScene.Scene();
        for (int i = 0; i < 30; i++) { p.AddForce(Vector3.forward); EngineLoop.Step(); }
        // capped at 10, then friction 40/s takes 0.8 in the frame's update
        Assert.Equal(9.2f, p.WalkMovement.z, 3);
        Assert.True(p.transform.position.z > 4);
        EngineLoop.Run(0.5f);
        Assert.Equal(Vector3.zero, p.WalkMovement);
    }

    [Fact]
    public void FallPastSafeDistanceDamagesAndLongFallFreezes()
    {
        Player p = TestScene.Scene();
        p.SAFE_FALLING_DISTANCE = 10; p.FALLING_DAMAGE_RATE = 5; p.FALLING_STOP_DISTANCE = 15; p.LAND_STOP_TIME = 0.5f;
        p.transform.position = new Vector3(0, 22, 0);
        EngineLoop.Step();
        for (int i = 0; i < 200 && !p.isGrounded; i++) EngineLoop.Step();
        Assert.Equal(7, p.HP.currentValue);   // 1 + floor((22 - 10) / 5)
        Assert.True(p.FreezeTime > 0.4f);
        Assert.Equal("Land", p.Anim.CurrentState);
    }

    [Fact]
    public void DashStartsOnlyOnGroundAndDecaysByFriction()
    {
        Player p = TestScene.Scene();
        p.isGrounded = false;
        p.StartDash(Vector3.right);
        Assert.False(p.InAction);
        EngineLoop.Step();
        p.StartDash(Vector3.right);
        Assert.Equal(new Vector3(40, 0, 0), p.DashVector);
        EngineLoop.Step();
        Assert.True(p.DashEffect.activeSelf);
        EngineLoop.Run(0.6f);                 // past DashTime 0.5
        float before = p.DashVector.x;
        EngineLoop.Step();
        Assert.Equal(8, before - p.DashVector.x, 3);  // 200/s, doubled on the ground
        EngineLoop.Run(0.2f);
        Assert.False(p.InAction);
        Assert.True(p.transform.position.x > 20);
    }

    [Fact]
    public void HeadOnWallHitCancelsDashAndBouncesBack()
    {
        Player p = TestScene.Scene();
        TestScene.Box(new Vector3(3, 1, 0), new Vector3(1, 4, 4));
        p.StartDash(Vector3.right);
        for (int i = 0; i < 10 && p.InAction; i++) EngineLoop.Step();
        Assert.False(p.InAction);
        Assert.Equal(Vector3.zero, p.DashVector);
        Assert.True(p.Knockback.x < -15);
        Assert.Equal("Idle", p.Anim.CurrentState);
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
        Assert.Equal(30, p.GetCurrentMaxSpeed());
        Assert.Equal(3, p.GetFallMult());
        p.StartDash(Vector3.forward);
        Assert.Equal(80, p.DashVector.magnitude, 3);
        Assert.Contains("HP: 10/10\nEnergy: 100/100\n\n\n Speed x1.5 (2s)", p.GenerateStatusText());
        EngineLoop.Run(1.1f);
        Assert.Equal(15, p.GetCurrentMaxSpeed());
        Assert.Single(p.StatusEffects);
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
        Assert.Equal(0.5f, p.HP.currentValue);
        Assert.Contains("HALLUCINATE", GameManager.Achievements);
        EngineLoop.Run(1.5f);
        Assert.Equal(90, p.Energy.currentValue, 0);
        p.ApplyItemProperty(new ItemProperty { Type = ItemPropertyType.MAX_HEALTH, Value = -1 });
        Assert.Equal(9, p.HP.currentValue);
        Assert.Contains("STARMAN", GameManager.Achievements);
    }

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
        PowerUp health = MakePowerUp(POWERUPTYPE.HEALTH, 3, new Vector3(0, 1, 0.5f));
        PowerUp ammo = MakePowerUp(POWERUPTYPE.AMMO, 3, new Vector3(0, 1, -0.5f));
        EngineLoop.Step();
        EngineLoop.Step();
        Assert.Equal(8, p.HP.currentValue);
        Assert.True(health == null);
        Assert.True(ammo != null);
        Assert.Single(p.GetComponent<AudioSource>().PlayedClips);
    }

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
        e.SendMessage("TakeDamage", Hit(2, Vector3.zero, DamageTypes.MELEE));
        Assert.Equal(hp, e.HP.currentValue);
        Assert.Equal(invincible, e.isDamaged());
    }

    [Fact]
    public void InvincibilityWindowAndKnockbackCappedAndLiftedInTheAir()
    {
        TestScene.Scene();
        Character e = TestScene.Enemy(new Vector3(0, 5, 5));
        e.MAX_KNOCKBACK = 5;
        EngineLoop.Step();
        e.SendMessage("TakeDamage", Hit(2, new Vector3(0, 0, 4)));
        e.SendMessage("TakeDamage", Hit(2, new Vector3(0, 0, 4)));
        Assert.Equal(8, e.HP.currentValue);
        EngineLoop.Run(0.25f);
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
        e.HP = new Meter(1);
        EngineLoop.Step();
        e.SendMessage("TakeDamage", Hit(1, Vector3.zero));
        EngineLoop.Step();
        Assert.True(e == null);
        Assert.True(new Vector3(0, 1, 5) == GameObject.Find("Death Effect(Clone)").transform.position);
        Assert.Equal(0, Time.timeScale);                    // the camera's freeze frames
    }
}
