/*
 * Places world objects in scenes stepped by EngineLoop: switches, flag-driven bridges and doors,
 * gates, platforms, the elevator, far-object hiding, trigger volumes, camera, music and fog
 * triggers, spawners, credits and menus. It then checks the GameManager and LevelManager rules for
 * flags, levels and saving that these objects rely on. The local Scene helper adds an interact
 * hitbox one unit in front of the player. Press gives a one-frame press. MoveTo teleports the
 * player and steps so contacts with volumes are seen. Saved state is keyed by PersistantObject
 * IDs, so building a second object with an ID already used shows how the object looks after a
 * reload.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Doors, switches, platforms, the elevator, triggers and UI, each in a scene run by the frame loop;
// then the game-state rules they rest on.
public class WorldTests
{
    // --- scene helpers ---

    static GameObject Box(Vector3 center, Vector3 size, bool trigger = false)
    {
        // The trigger flag is applied after TestScene.Box has built the box with its collider.
        GameObject g = TestScene.Box(center, size, 0);
        g.GetComponent<BoxCollider>().isTrigger = trigger;
        return g;
    }

    static GameObject Hidden(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    // The player with the HUD and an interact hitbox, standing at the origin facing +z.
    static Player Scene()
    {
        Player p = TestScene.Scene();
        GameObject hitbox = Box(new Vector3(0, 1, 1), new Vector3(1, 1, 1), true);
        hitbox.layer = 2;
        // A kinematic Rigidbody lets the hitbox take part in trigger contacts without being moved
        // by physics.
        hitbox.AddComponent<Rigidbody>().isKinematic = true;
        // The hitbox spans z 0.5 to 1.5 in front of the player, so objects placed at z 1.5 touch
        // it.
        p.interactHitbox = hitbox.transform;
        return p;
    }

    /// <summary>
    /// Holds the button for one frame, then releases it for one frame. Releasing lets the next
    /// Press count as a new press.
    /// </summary>
    static void Press(string button)
    {
        Input.SetButton(button, true);
        EngineLoop.Step();
        Input.SetButton(button, false);
        EngineLoop.Step();
    }

    // Teleports the player, then lets the physics step see it there.
    static void MoveTo(Player p, Vector3 pos)
    {
        // Setting the position alone is not enough; the step afterwards is needed before trigger
        // enter and exit are seen.
        p.transform.position = pos;
        EngineLoop.Step();
    }

    /// <summary>
    /// Reads the state reported by the first Animator found on the object or its children.
    /// </summary>
    static string Anim(GameObject g) { return g.GetComponentInChildren<Animator>().CurrentState; }

    static PersistantObject Persistant(GameObject g, int id)
    {
        PersistantObject po = g.AddComponent<PersistantObject>();
        po.ID = id;
        return po;
    }

    // --- jobs ---

    [Fact]
    public void ActivateSwitch_PressedThroughInteractHitbox_ActsOnceAndStaysDown()
    {
        Scene();
        GameObject lamp = Hidden("Lamp");
        // The switch box at z 1.5 overlaps the interact hitbox, so its prompt shows without moving
        // the player.
        GameObject sw = Box(new Vector3(0, 1, 1.5f), new Vector3(1, 2, 1));
        sw.AddComponent<Animator>();
        ActivateSwitch s = sw.AddComponent<ActivateSwitch>();
        s.PO = Persistant(sw, 3);
        s.ActivateObject = lamp;
        EngineLoop.Run(0.1f);
        // While the hitbox touches the switch, the HUD shows the switch's hover text.
        Assert.Equal("Activate", GameUIController.instance.HoverText);
        Assert.Equal("SwitchUp", Anim(sw));

        Press("Interact");
        Assert.True(lamp.activeSelf);
        Assert.Equal("SwitchChangeDown", Anim(sw));
        // Pressing activates the lamp, starts the down animation, and records flag 0 as TRUE on
        // PersistantObject 3.
        Assert.Equal(FLAGSTATE.TRUE, s.PO.GetFlag(0));

        // The same switch built again (a reload) rests down with nothing to offer.
        GameObject again = new GameObject("Switch again");
        again.AddComponent<Animator>();
        ActivateSwitch s2 = again.AddComponent<ActivateSwitch>();
        // The rebuilt switch has the same ID, 3, so it reads the recorded flag: it shows
        // SwitchDown at once and offers no prompt.
        s2.PO = Persistant(again, 3);
        EngineLoop.Step();
        Assert.Equal("SwitchDown", Anim(again));
        Assert.Equal("", s2.hoverText);
    }

    [Fact]
    public void FlagSwitch_Interact_SetsGlobalFlagAndShowsObject()
    {
        Player p = Scene();
        GameObject bell = Hidden("Bell");
        GameObject sw = new GameObject("Switch");
        sw.AddComponent<Animator>();
        FlagSwitch s = sw.AddComponent<FlagSwitch>();
        s.flag = (GlobalFlag)4;
        s.ActivateObject = bell;
        EngineLoop.Step();
        Assert.Equal("SwitchUp", Anim(sw));

        // OnInteract is called directly, so no hitbox contact is needed here.
        s.OnInteract(p);
        EngineLoop.Step();
        // Global flag 4 is set, the bell is shown, and the switch animates down.
        Assert.True(GameManager.GetGlobalFlag((GlobalFlag)4));
        Assert.True(bell.activeSelf);
        Assert.Equal("SwitchChangeDown", Anim(sw));
    }

    [Theory]
    [InlineData(true, false, "Raised")]
    [InlineData(false, true, "Lowered")]
    [InlineData(true, true, "Raised")]
    [InlineData(false, false, "")]
    public void FlagBridge_PoseFollowsFlags(bool raised, bool lowered, string pose)
    {
        Scene();
        GameManager.SetGlobalFlag((GlobalFlag)1, raised);
        GameManager.SetGlobalFlag((GlobalFlag)2, lowered);
        GameObject bridge = new GameObject("Bridge");
        bridge.AddComponent<Animator>();
        FlagBridge b = bridge.AddComponent<FlagBridge>();
        b.RaisedFlag = (GlobalFlag)1;
        b.LoweredFlag = (GlobalFlag)2;
        b.RaisedAnimation = "Raised";
        b.LoweredAnimation = "Lowered";
        EngineLoop.Step();
        // When both flags are set, Raised wins. With neither set, no pose plays and the state
        // stays empty.
        Assert.Equal(pose, Anim(bridge));
    }

    [Fact]
    public void FlagDoor_OpensOnlyWithKeyFlagsAndNoBossFight()
    {
        Player p = Scene();
        GameObject door = Box(new Vector3(0, 1, 20), new Vector3(4, 2, 1));
        door.AddComponent<Animator>();
        FlagDoor d = door.AddComponent<FlagDoor>();
        // Key 0 is the slot the door checks in the player's keys array. The door needs flag 1 set,
        // flag 2 clear, and no boss fight.
        d.Key = 0;
        d.ActivateFlags = new[] { (GlobalFlag)1 };
        d.DeactivateFlags = new[] { (GlobalFlag)2 };
        d.OpenAnimation = "Open";
        d.CloseAnimation = "Close";
        d.ToggleCollisionObject = true;
        d.CollisionObject = door.transform;
        Collider wall = door.GetComponent<Collider>();
        EngineLoop.Step();
        Assert.Equal("Closed", Anim(door));
        // With the key missing, the door stays in its Closed state and its hover text asks for the
        // keycard.
        Assert.Equal("Requires Keycard", d.hoverText);

        GameManager.SetGlobalFlag((GlobalFlag)1, true);
        EngineLoop.Step();
        // Flag 1 alone does not open it while the key is missing.
        Assert.False(d.Opened);
        p.keys[0] = 1;
        EngineLoop.Step();
        // With the key too it opens, turning off its own collider because ToggleCollisionObject is
        // on.
        Assert.True(d.Opened);
        Assert.False(wall.enabled);
        Assert.Equal("Open", Anim(door));

        GameManager.InBossFight = true;
        EngineLoop.Step();
        // A boss fight shuts the door again and restores the collider.
        Assert.False(d.Opened);
        Assert.True(wall.enabled);
        GameManager.InBossFight = false;
        GameManager.SetGlobalFlag((GlobalFlag)2, true);
        EngineLoop.Step();
        // Once flag 2, the deactivate flag, is set, the door stays closed even after the boss
        // fight ends.
        Assert.False(d.Opened);
    }

    [Fact]
    public void FlagDoor_OpenWhenNear_OpensOnEnterAndClosesOnExit()
    {
        Player p = Scene();
        // A 4×4 trigger volume around the doorway, with the solid leaf as a separate box behind
        // it.
        GameObject door = Box(new Vector3(0, 1, 20), new Vector3(4, 2, 4), true);
        door.AddComponent<Animator>();
        GameObject leaf = Box(new Vector3(0, 1, 22.5f), new Vector3(4, 2, 1));
        FlagDoor d = door.AddComponent<FlagDoor>();
        d.OpenWhenNear = true;
        d.OpenAnimation = "Open";
        d.CloseAnimation = "Close";
        d.ToggleCollisionObject = true;
        d.CollisionObject = leaf.transform;
        EngineLoop.Step();

        // Stepping into the volume opens the door and disables the leaf; stepping out closes it
        // and turns the leaf back on.
        MoveTo(p, new Vector3(0, 0, 20));
        Assert.Equal("Open", Anim(door));
        Assert.False(leaf.GetComponent<Collider>().enabled);
        MoveTo(p, Vector3.zero);
        Assert.Equal("Close", Anim(door));
        Assert.True(leaf.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void ButtonUnlockDoor_OpensOnceFlagIsSet_NearDoorOnlyWhilePlayerIn()
    {
        Player p = Scene();
        GameObject far = new GameObject("Door");
        far.AddComponent<Animator>();
        GameObject farLeaf = Box(new Vector3(30, 1, 0), new Vector3(4, 2, 1));
        ButtonUnlockDoor d = far.AddComponent<ButtonUnlockDoor>();
        d.OpenAnimation = "Open";
        d.CollisionObject = farLeaf.transform;
        // The far door is keyed to PersistantObject 5, whose flag is not set yet.
        PersistantObject po = Persistant(far, 5);
        GameObject near = Box(new Vector3(0, 1, 20), new Vector3(4, 2, 4), true);
        near.AddComponent<Animator>();
        GameObject nearLeaf = Box(new Vector3(0, 1, 22.5f), new Vector3(4, 2, 1));
        ButtonUnlockDoor n = near.AddComponent<ButtonUnlockDoor>();
        n.OpenWhenNear = true;
        n.OpenAnimation = "Open";
        n.CloseAnimation = "Close";
        n.CollisionObject = nearLeaf.transform;
        // The near door's flag is set before the first frame, but with OpenWhenNear it still waits
        // for the player.
        Persistant(near, 6).SetFlag(0, true);
        EngineLoop.Run(0.1f);
        // After 0.1 s both doors are still solid: the far one's flag is unset, and the player is
        // far from the near one.
        Assert.True(farLeaf.GetComponent<Collider>().enabled);
        Assert.True(nearLeaf.GetComponent<Collider>().enabled);

        // Setting the flag at runtime opens the far door on the next frame.
        po.SetFlag(0, true);
        EngineLoop.Step();
        Assert.False(farLeaf.GetComponent<Collider>().enabled);
        Assert.Equal("Open", Anim(far));

        MoveTo(p, new Vector3(0, 0, 20));
        // PlayerInZone is true and the leaf is off only while the player is inside the near door's
        // volume.
        Assert.True(n.PlayerInZone);
        Assert.False(nearLeaf.GetComponent<Collider>().enabled);
        MoveTo(p, Vector3.zero);
        Assert.True(nearLeaf.GetComponent<Collider>().enabled);
        Assert.Equal("Close", Anim(near));
    }

    [Fact]
    public void BossGate_ShutWhileTargetLives_OpenOnceGone()
    {
        Scene();
        GameObject boss = new GameObject("Boss");
        AIController brain = boss.AddComponent<AIController>();
        GameObject gate = Box(new Vector3(0, 1, 20), new Vector3(4, 2, 1));
        gate.AddComponent<Animator>();
        gate.AddComponent<AudioSource>();
        Persistant(gate, 8);
        BossGate bossGate = gate.AddComponent<BossGate>();
        bossGate.Target = brain;
        bossGate.OpenSound = AudioClip.Create("open", 1, 1, 1, false);
        bossGate.CloseSound = AudioClip.Create("close", 1, 1, 1, false);
        var played = gate.GetComponent<AudioSource>().PlayedClips;
        // While the target AIController exists, the gate is closed with its collider on.
        EngineLoop.Step();
        Assert.True(gate.GetComponent<Collider>().enabled);
        Assert.Equal("Close", Anim(gate));
        // The gate starts shut but plays no close sound.
        Assert.Empty(played);                   // shut from the start: no sound

        Object.Destroy(boss);
        // After the boss is destroyed the gate opens, playing only OpenSound.
        EngineLoop.Run(0.1f);
        Assert.False(gate.GetComponent<Collider>().enabled);
        Assert.Equal("Open", Anim(gate));
        Assert.Equal(new[] { bossGate.OpenSound }, played);

        // Giving the gate a new live target closes it again, and CloseSound is added after
        // OpenSound.
        bossGate.Target = new GameObject("Next Boss").AddComponent<AIController>();
        EngineLoop.Run(0.1f);
        Assert.True(gate.GetComponent<Collider>().enabled);
        Assert.Equal(new[] { bossGate.OpenSound, bossGate.CloseSound }, played);
    }

    /// <summary>
    /// A platform at waypoint 0, (10, 0, 0), whose waypoint 1 is ten units along z. It is keyed by
    /// the given PersistantObject ID and given 1 HP.
    /// </summary>
    static ButtonActivatedPlatform Platform(int id)
    {
        GameObject g = new GameObject("Platform");
        g.transform.position = new Vector3(10, 0, 0);
        g.AddComponent<WaypointSystem>().WaypointPositions = new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 10) };
        Persistant(g, id);
        ButtonActivatedPlatform b = g.AddComponent<ButtonActivatedPlatform>();
        b.HP = new Meter(1);
        return b;
    }

    [Fact]
    public void ButtonActivatedPlatform_PressSendsItToWaypoint1_SavedFlagPlacesItThere()
    {
        Scene();
        ButtonActivatedPlatform b = Platform(11);
        // A second of idle time with no interaction leaves it where it started.
        EngineLoop.Run(1f);
        Assert.Equal(new Vector3(10, 0, 0), b.transform.position);

        b.SendMessage("OnInteract");
        EngineLoop.Run(1f);
        // Halfway after one second, about 5 units/s. At that speed the 10 units take about 2 s, so
        // it has arrived by 2.5 s.
        Assert.InRange(b.transform.position.z, 4.5f, 5.5f);
        EngineLoop.Run(1.5f);
        Assert.True(b.ReachedDestination);
        Assert.InRange(b.transform.position.z, 9.8f, 10.2f);

        // A second platform with the same ID, 11, reads the saved flag and starts at waypoint 1.
        ButtonActivatedPlatform reloaded = Platform(11);
        EngineLoop.Step();
        Assert.Equal(new Vector3(10, 0, 10), reloaded.transform.position);
    }

    [Fact]
    public void Elevator_CallOpenEnterCloseAndMovePlayer()
    {
        Player p = Scene();
        GameObject lift = new GameObject("Elevator");
        lift.transform.position = new Vector3(0, 0, 20);
        ElevatorOperation e = lift.AddComponent<ElevatorOperation>();
        e.LeftDoor = new GameObject("Left").transform;
        e.RightDoor = new GameObject("Right").transform;
        e.SolidCollider = new GameObject("Solid").transform;
        e.Target = new GameObject("Top").transform;
        e.Target.position = new Vector3(50, 20, 50);
        // CallTime is 1, and the trigger inside the lift stays in place when parented to it.
        e.CallTime = 1;
        GameObject inside = Box(new Vector3(0, 1, 20), new Vector3(2, 2, 2), true);
        inside.transform.SetParent(lift.transform, true);
        inside.AddComponent<ElevatorTrigger>();
        EngineLoop.Step();
        Assert.Equal(ElevatorState.CLOSED, e.State);

        e.OnInteract(p);
        // The lift is still calling at 0.9 s and has opened by 1.6 s, turning off its solid
        // collider.
        EngineLoop.Run(0.9f);
        Assert.Equal(ElevatorState.CALLING, e.State);
        EngineLoop.Run(0.7f);
        Assert.Equal(ElevatorState.OPEN, e.State);
        Assert.False(e.SolidCollider.gameObject.activeSelf);
        // Opened, the left door has moved to x 6.
        Assert.Equal(6f, e.LeftDoor.position.x, 2);

        // Walking into the open lift starts it closing at once. The inside trigger goes off so it
        // does not fire again, and the doors start moving from their fully open place.
        MoveTo(p, new Vector3(0, 0, 20));
        Assert.Equal(ElevatorState.CLOSING, e.State);
        Assert.InRange(e.LeftDoor.position.x, 5.5f, 6f);   // closing starts from fully open
        Assert.False(inside.activeSelf);
        EngineLoop.Run(0.5f);
        Assert.Equal(ElevatorState.CLOSED, e.State);
        // When closed, the lift takes the player to the Target point (50, 20, 50); the player's
        // height ends half a unit or less below 20.
        Assert.Equal(50f, p.transform.position.x, 2);
        Assert.InRange(p.transform.position.y, 19.5f, 20f);
    }

    [Fact]
    public void FarObject_HidesPast500_AndShowsAgainWhenThePlayerArrivesAtOnce()
    {
        Player p = Scene();
        // An enemy 700 units away, more than 500, has its visuals hidden after one step.
        Character far = TestScene.Enemy(new Vector3(0, 0, 700));
        EngineLoop.Step();
        Assert.False(far.VisualObject.gameObject.activeSelf);
        // Jumping to 50 units away in one move shows it again on that very step.
        MoveTo(p, new Vector3(0, 0, 650));      // a respawn or teleport: straight to within 200
        Assert.True(far.VisualObject.gameObject.activeSelf);
    }

    [Fact]
    public void DestroyButton_Destroyed_SendsOnInteractToTarget()
    {
        Scene();
        GameObject sw = new GameObject("Switch");
        sw.AddComponent<Animator>();
        FlagSwitch s = sw.AddComponent<FlagSwitch>();
        s.flag = (GlobalFlag)7;
        s.ActivateObject = Hidden("Light");
        GameObject g = new GameObject("Button");
        DestroyButton b = g.AddComponent<DestroyButton>();
        // 1 HP, so any hit destroys it.
        b.HP = new Meter(1);
        b.DeathEffect = new GameObject("Puff").transform;
        b.target = sw.transform;
        EngineLoop.Step();

        // 5 damage against 1 HP destroys the button, which sends OnInteract to its target switch.
        // The switch then sets global flag 7.
        b.TakeDamage(5f);
        EngineLoop.Step();
        Assert.True(GameManager.GetGlobalFlag((GlobalFlag)7));
        Assert.True(g == null);
    }

    [Theory]
    [InlineData(new[] { 1f }, 1, true)]
    [InlineData(new[] { 1f }, 2, false)]
    [InlineData(new[] { 1f, 1f }, 2, true)]
    public void HallWall_PassableAtPlayersHallucinationLevel(float[] items, int wallLevel, bool passable)
    {
        // Each row is a list of hallucination item values, the wall's level, and whether the wall
        // should become passable.
        Player p = Scene();
        GameObject wall = Box(new Vector3(0, 1, 30), new Vector3(4, 2, 1));
        wall.AddComponent<MeshRenderer>();
        HallWall h = wall.AddComponent<HallWall>();
        h.HallucinationLevel = wallLevel;
        h.inTrigger = new GameObject("In").transform;
        h.outTrigger = new GameObject("Out").transform;
        EngineLoop.Step();
        Assert.True(wall.GetComponent<Renderer>().enabled);

        foreach (float v in items)
            p.ApplyItem(new ItemBase { Properties = new[] { new ItemProperty { Type = ItemPropertyType.HALLUCINATIONS, Value = v, Duration = 1 } } });
        EngineLoop.Run(0.1f);
        // A passable wall hides its renderer, turns off its collider and activates inTrigger. One
        // value-1 item reaches level 1 but not 2; two reach level 2.
        Assert.Equal(!passable, wall.GetComponent<Renderer>().enabled);
        Assert.Equal(!passable, wall.GetComponent<Collider>().enabled);
        Assert.Equal(passable, h.inTrigger.gameObject.activeSelf);
        // The HALLUCINATE achievement is given in every row, whether or not the wall became
        // passable.
        Assert.Equal(new[] { "HALLUCINATE" }, GameManager.Achievements);

        // After the one-second duration the wall shows again.
        EngineLoop.Run(1f);
        Assert.True(wall.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void TransparencyManager_AskedAlphaLastsOneFrame()
    {
        Scene();
        GameObject g = new GameObject("Glass");
        g.AddComponent<MeshRenderer>().material.color = new Color(1, 0, 0, 1);
        TransparencyManager t = g.AddComponent<TransparencyManager>();
        EngineLoop.Step();
        // The alpha asked for is applied at once, keeping the red colour.
        t.SetTransparency(0.1f);
        Assert.Equal(new Color(1, 0, 0, 0.1f), g.GetComponent<Renderer>().material.color);
        EngineLoop.Step();
        // If no new request comes during the next frame, the full alpha comes back.
        Assert.Equal(new Color(1, 0, 0, 1), g.GetComponent<Renderer>().material.color);
    }

    [Theory]
    [InlineData(false, false, false, true)]
    [InlineData(false, false, true, false)]
    [InlineData(true, false, false, false)]
    [InlineData(true, true, false, true)]
    public void PersistantObject_RecordedDestroyedIsRemovedOnLoad(bool survivalOnly, bool survival, bool switchingRooms, bool removed)
    {
        Scene();
        GameObject crate = new GameObject("Crate");
        PersistantObject po = Persistant(crate, 21);
        po.SurvivalModeOnly = survivalOnly;
        GameManager.SurvivalMode = survival;
        GameManager.SwitchingRooms = switchingRooms;
        // Destruction records the crate as destroyed under ID 21; the crate itself stays.
        crate.SendMessage("Destruction");
        // The copy carries the same ID, so on its first step it finds the record and, in the
        // removing rows, destroys itself.
        GameObject copy = Object.Instantiate(crate);
        EngineLoop.Step();
        Assert.Equal(removed, copy == null);
        Assert.True(crate != null);
    }

    /// <summary>
    /// Logs each callback as a letter so the test can read back the order and count.
    /// </summary>
    class Counting : CenterPointTrigger
    {
        public string Calls = "";
        public override void Enter() { Calls += "E"; }
        public override void Stay() { Calls += "S"; }
        public override void Leave() { Calls += "L"; }
    }

    [Fact]
    public void CenterPointTriggers_EnterStayLeave_AndMysteriousPlaceTold()
    {
        Player p = Scene();
        Counting c = Box(new Vector3(0, 1, 10), new Vector3(4, 4, 4), true).AddComponent<Counting>();
        MysteriousInTrigger into = Box(new Vector3(20, 1, 0), new Vector3(4, 4, 4), true).AddComponent<MysteriousInTrigger>();
        into.ResetPosition = new GameObject("Reset").transform;
        into.ResetPosition.position = new Vector3(18, 0, 0);
        Box(new Vector3(40, 1, 0), new Vector3(4, 4, 4), true).AddComponent<MysteriousOutTrigger>();
        EngineLoop.Step();

        MoveTo(p, new Vector3(0, 0, 10));
        EngineLoop.Step();
        MoveTo(p, Vector3.zero);
        // The first step inside gives Enter, the single extra step gives one Stay, and leaving
        // gives Leave.
        Assert.Equal("ESL", c.Calls);

        MoveTo(p, new Vector3(20, 0, 0));
        Assert.True(HallucinationManager.InMysteriousPlace);
        // Entering the in-trigger turns on the mysterious place and stores its ResetPosition as
        // the player's reset location.
        Assert.Equal(new Vector3(18, 0, 0), p.MysteriousPlaceResetLocation);
        MoveTo(p, new Vector3(40, 0, 0));
        Assert.False(HallucinationManager.InMysteriousPlace);
        // Neither trigger's call to the player produced a "no receiver" message.
        Assert.DoesNotContain(Debug.Messages, m => m.Contains("no receiver"));
    }

    [Fact]
    public void CutsceneTrigger_ShowsCutsceneOnceAndRecordsIt()
    {
        Player p = Scene();
        GameObject scene = Hidden("Cutscene");
        scene.AddComponent<Cutscene>();
        GameObject trigger = Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true);
        Persistant(trigger, 30);
        trigger.AddComponent<CutsceneTrigger>().CutsceneObject = scene.transform;
        EngineLoop.Step();
        Assert.False(GameManager.InCutscene);

        MoveTo(p, new Vector3(0, 0, 10));
        // Touching the trigger shows the cutscene, sets InCutscene, and destroys the trigger with
        // ID 30 recorded as destroyed for this level.
        Assert.True(scene.activeSelf);
        Assert.True(GameManager.InCutscene);
        Assert.True(trigger == null);
        Assert.True(GameManager.LevelData[GameManager.GetCurrentLevel()].CheckDestroyed(30));
        scene.SetActive(false);
        // InCutscene follows the cutscene object: hiding it clears the flag.
        Assert.False(GameManager.InCutscene);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DialogueTrigger_RunsDialogueToItsEnd(bool onStart)
    {
        Player p = Scene();
        DialogueHandler h = new GameObject("Dialogue").AddComponent<DialogueHandler>();
        GameObject g = Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true);
        DialogueTrigger t = g.AddComponent<DialogueTrigger>();
        t.OnStart = onStart;
        t.Tree = new DialogueTree { Lines = new[] { "Hello", "Bye" } };
        // Neither form starts during the first 0.3 s.
        EngineLoop.Run(0.3f);
        Assert.False(GameManager.InDialogue);

        // With OnStart the dialogue begins after the extra 0.3 s even without entering; without
        // it, the player has to walk in.
        if (onStart) EngineLoop.Run(0.3f); else MoveTo(p, new Vector3(0, 0, 10));
        EngineLoop.Step();
        Assert.True(GameManager.InDialogue);
        Assert.Equal("Hello", h.CurrentText);
        Assert.True(g == null);
        Vector3 at = p.transform.position;
        // The stick is held forward the whole time, but the player does not move until the last
        // line is closed.
        Input.SetAxis("Move Vertical", 1);                  // the stick is ignored while the lines step
        Press(CreditsScreen.DialogueSelect);
        Assert.Equal("Bye", h.CurrentText);
        Assert.Equal(at, p.transform.position);
        Press(CreditsScreen.DialogueSelect);
        Assert.False(GameManager.InDialogue);
        EngineLoop.Step();
        // One step after the dialogue ends, the held stick moves the player forward.
        Assert.True(p.transform.position.z > at.z);
    }

    [Fact]
    public void TriggerCheckpoint_FillsHpKeepsCheckpointAndSaves()
    {
        Player p = Scene();
        GameManager.SavePath = Path.Combine(Path.GetTempPath(), "world-checkpoint.txt");
        // The old file is deleted, so the save read below can only come from this checkpoint.
        File.Delete(GameManager.SavePath);
        GameObject g = Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true);
        TriggerCheckpoint c = g.AddComponent<TriggerCheckpoint>();
        c.System = g.AddComponent<ParticleSystem>();
        p.HP.currentValue = 3;
        EngineLoop.Step();

        MoveTo(p, new Vector3(0, 0, 10));
        // HP goes from 3 back to the full 10, and the checkpoint is stored at the trigger's z.
        Assert.Equal(10, p.HP.currentValue);
        Assert.True(GameManager.CheckpointActive);
        Assert.Equal(10f, GameManager.CheckpointLocation.z, 1);
        // One burst of 100 particles.
        Assert.Equal(100, c.System.EmittedCount);
        Assert.StartsWith("checkpoint True", File.ReadAllLines(GameManager.SavePath)[0]);
    }

    [Fact]
    public void TriggerEnemies_PlayerEntryActivatesEachEnemyOnce()
    {
        Player p = Scene();
        Spawner s = new GameObject("Spawner").AddComponent<Spawner>();
        TriggerEnemies t = Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true).AddComponent<TriggerEnemies>();
        // A null entry in the list is allowed; only the real spawner needs activating.
        t.Enemies = new[] { s.transform, null };
        EngineLoop.Step();
        Assert.False(s.Activated);
        MoveTo(p, new Vector3(0, 0, 10));
        Assert.True(s.Activated && t.activated);
    }

    [Fact]
    public void TutorialTrigger_TextShownOnlyWhilePlayerInside()
    {
        Player p = Scene();
        GameObject text = Hidden("Text");
        Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true).AddComponent<TutorialTrigger>().TextObject = text.transform;
        EngineLoop.Step();
        MoveTo(p, new Vector3(0, 0, 10));
        Assert.True(text.activeSelf);
        MoveTo(p, Vector3.zero);
        Assert.False(text.activeSelf);
    }

    [Theory]
    [InlineData(-1f, 8f)]
    [InlineData(3f, 3f)]
    public void ZoomTrigger_SetsOrResetsCameraDistance(float distance, float expected)
    {
        Player p = Scene();
        CameraBase cam = Camera.main.GetComponent<CameraBase>();
        cam.FollowDistance = 20;
        Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true).AddComponent<ZoomTrigger>().FollowDistance = distance;
        MoveTo(p, new Vector3(0, 0, 10));
        Assert.Equal(expected, cam.FollowDistance);
    }

    // A body tagged TriggerActivator, as the player carries for music and fog volumes.
    static void Activate(Vector3 at)
    {
        // The activator is made 30 units behind the player and stepped once there, so moving it in
        // the next step is seen as an enter.
        GameObject a = Box(new Vector3(0, 1, -30), Vector3.one, true);
        a.tag = "TriggerActivator";
        a.AddComponent<Rigidbody>().isKinematic = true;
        EngineLoop.Step();
        a.transform.position = at;
        EngineLoop.Step();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MusicChangeTrigger_ChangesMusicUnlessBossFight(bool bossFight)
    {
        Scene();
        AudioClip song = AudioClip.Create("song", 1, 1, 1, false);
        Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true).AddComponent<MusicChangeTrigger>().Music = song;
        GameManager.InBossFight = bossFight;
        Activate(new Vector3(0, 1, 10));
        EngineLoop.Run(2f);
        // The trigger changes the music only when there is no boss fight.
        Assert.Equal(!bossFight, Camera.main.GetComponent<AudioSource>().clip == song);
    }

    [Fact]
    public void FogChangeTrigger_SetsFogThenBackToDefault()
    {
        Scene();
        float start = RenderSettings.fogDensity;
        FogChangeTrigger thick = Box(new Vector3(0, 1, 10), new Vector3(4, 2, 4), true).AddComponent<FogChangeTrigger>();
        thick.TargetDensity = 0.3f;
        thick.TargetColor = Color.white;
        // The second volume does not set a density; it restores the default.
        Box(new Vector3(0, 1, 20), new Vector3(4, 2, 4), true).AddComponent<FogChangeTrigger>().SetToDefault = true;
        Activate(new Vector3(0, 1, 10));
        EngineLoop.Run(1f);
        Assert.Equal(0.3f, RenderSettings.fogDensity, 3);
        Activate(new Vector3(0, 1, 20));
        EngineLoop.Run(1f);
        // After the second volume, the density is back to what it was before the first.
        Assert.Equal(start, RenderSettings.fogDensity, 3);
    }

    [Fact]
    public void Spawner_OnceActivated_SpawnsCountEnemiesRateApart()
    {
        Scene();
        GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
        Spawner s = new GameObject("Spawner").AddComponent<Spawner>();
        s.Enemy = enemy.transform;
        s.Rate = 0.5f;
        s.Count = 3;
        // An inactive spawner makes nothing in a second; the one Enemy counted is the template.
        EngineLoop.Run(1f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));

        // Activated by the same message a trigger would send.
        s.SendMessage("TriggerActivate");
        EngineLoop.Run(0.6f);
        // By 0.6 s one enemy has spawned, and by 3.6 s all three have, 0.5 s apart, for four
        // including the template.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
        EngineLoop.Run(3f);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CreditsScreen_ScrollsSelectSkipsThenSceneChanges(bool pressToLeave)
    {
        TestScene.Reset();
        GameObject g = new GameObject("Credits");
        CreditsScreen c = g.AddComponent<CreditsScreen>();
        c.rect = g.AddComponent<RectTransform>();
        c.EndY = 5.5f;
        EngineLoop.Run(4f);
        // After the 4 s run the scroll has reached -2.5 + 8 × 0.25 = -0.5.
        Assert.Equal(-2.5f + 8f * 0.25f, c.rect.anchorMin.y, 1);

        Press(CreditsScreen.DialogueSelect);
        // Select jumps the scroll straight to EndY without leaving the scene.
        Assert.Equal(5.5f, c.rect.anchorMin.y, 3);
        Assert.Equal("", SceneManager.LoadedScene);
        // Either a second Select press or 2 s of waiting then loads the start screen.
        if (pressToLeave) Press(CreditsScreen.DialogueSelect); else EngineLoop.Run(2f);
        Assert.Equal("Start Screen", SceneManager.LoadedScene);
    }

    [Fact]
    public void UICursor_FollowsMouse()
    {
        TestScene.Reset();
        UICursor c = new GameObject("Cursor").AddComponent<UICursor>();
        Input.mousePosition = new Vector3(120, 40, 0);
        EngineLoop.Step();
        Assert.Equal(new Vector3(120, 40, 0), c.transform.position);
    }

    [Fact]
    public void InventoryButton_OpensLogMenuWithStatusAndPauses_PressAgainCloses()
    {
        Scene();
        LogMenuReadout menu = new GameObject("Log").AddComponent<LogMenuReadout>();
        EngineLoop.Step();
        // Opening the log pauses the game and lists the player's HP, here full at 10/10; a second
        // press closes the log and unpauses.
        Press("Inventory");
        Assert.True(menu.Open);
        Assert.True(GameManager.Paused());
        Assert.Contains("HP: 10/10", menu.Text);
        Press("Inventory");
        Assert.False(menu.Open);
        Assert.False(GameManager.Paused());
    }

    // --- rules ---

    [Fact]
    public void Interaction_OnlyWhileHitboxTouches()
    {
        Scene();
        GameObject sw = Box(new Vector3(0, 1, 1.5f), new Vector3(1, 2, 1));
        sw.AddComponent<Animator>();
        FlagSwitch s = sw.AddComponent<FlagSwitch>();
        s.ActivateObject = Hidden("Lamp");
        // The switch keeps its default global flag; only its hover text is set here.
        s.hoverText = "Flip";
        EngineLoop.Run(0.1f);
        Assert.Equal("Flip", GameUIController.instance.HoverText);
        sw.transform.position = new Vector3(0, 1, 10);
        EngineLoop.Step();
        // Moved 10 units away, the switch no longer touches the hitbox, and a press does nothing.
        Assert.Empty(GameUIController.instance.HoverText);     // the prompt goes with the contact
        Press("Interact");
        Assert.False(GameManager.GetGlobalFlag(s.flag));
        sw.transform.position = new Vector3(0, 1, 1.5f);
        EngineLoop.Run(0.1f);
        // Back in contact, one press sets the flag.
        Press("Interact");
        Assert.True(GameManager.GetGlobalFlag(s.flag));
    }

    [Fact]
    public void Flags_KeptPerObjectAndPerLevel()
    {
        TestScene.Reset();
        // Level flags are stored by object ID and flag index, and any pair not yet set reads
        // UNSET.
        GameManager.GoToLevel("A");
        Assert.Equal(FLAGSTATE.UNSET, GameManager.GetFlag(1, 0));
        GameManager.SetFlag(1, 0, true);
        GameManager.SetFlag(2, 0, false);
        Assert.Equal(FLAGSTATE.TRUE, GameManager.GetFlag(1, 0));
        Assert.Equal(FLAGSTATE.FALSE, GameManager.GetFlag(2, 0));
        Assert.Equal(FLAGSTATE.UNSET, GameManager.GetFlag(1, 1));
        // ID 9 is recorded as destroyed in level A only.
        LevelManager.SetDestroyed(9);

        GameManager.GoToLevel("B");
        // Level B starts with its own empty flags and destroyed list; returning to A finds its
        // values kept.
        Assert.Equal(FLAGSTATE.UNSET, GameManager.GetFlag(1, 0));
        Assert.False(GameManager.LevelData[GameManager.GetCurrentLevel()].CheckDestroyed(9));
        GameManager.GoToLevel("A");
        Assert.Equal(FLAGSTATE.TRUE, GameManager.GetFlag(1, 0));
        Assert.True(GameManager.LevelData[GameManager.GetCurrentLevel()].CheckDestroyed(9));

        GameManager.SetGlobalFlag((GlobalFlag)3, true);
        GameManager.SetGlobalFlag((GlobalFlag)3, false);
        // A global flag can be cleared again after being set.
        Assert.False(GameManager.GetGlobalFlag((GlobalFlag)3));
    }

    [Fact]
    public void Save_WritesCheckpointFlagsAchievementsAndLevels()
    {
        TestScene.Reset();
        GameManager.SavePath = Path.Combine(Path.GetTempPath(), "world-save.txt");
        GameManager.GoToLevel("Forest");
        GameManager.CheckpointActive = true;
        GameManager.CheckpointLocation = new Vector3(1.5f, 2, -3);
        GameManager.SetGlobalFlag((GlobalFlag)4, true);
        GameManager.GiveAchievement("STARMAN");
        // The repeated achievement and destroyed ID each appear only once in the save.
        GameManager.GiveAchievement("STARMAN");
        GameManager.SetFlag(7, 1, true);
        LevelManager.SetDestroyed(12);
        LevelManager.SetDestroyed(12);
        GameManager.Save();
        // The expected lines, in order: checkpoint state and position, current scene, set global
        // flags, achievements, then each level with its destroyed IDs and flags.
        Assert.Equal(new[] { "checkpoint True 1.5 2 -3", "scene Forest", "global 4", "achievement STARMAN",
            "level Forest", "destroyed 12", "flag 7 1 True" }, File.ReadAllLines(GameManager.SavePath));
    }
}
