using UnityEngine;
using UnityEngine.AI;

// Shared scene builders. Layers as the game uses them: 8 level geometry, 9 targets.
public static class TestScene
{
    public const int Solid = 8, Targets = 9;

    // The engine and every static of the game back to a fresh start.
    public static void Reset()
    {
        EngineLoop.Reset();
        Random.InitState(1);
        Player.instance = null;
        GameManager.InCutscene = GameManager.InDialogue = GameManager.InMenu = GameManager.InBossFight = false;
        GameManager.SurvivalMode = GameManager.SwitchingRooms = GameManager.CheckpointActive = false;
        GameManager.CheckpointLocation = Vector3.zero;
        GameManager.LevelData.Clear();
        GameManager.GlobalFlags.Clear();
        GameManager.Achievements.Clear();
        HallucinationManager.HallucinationLevel = 0;
        HallucinationManager.InMysteriousPlace = false;
        BossHealthManager.BossHealth = 0;
        BossHealthManager.BossName = null;
        GConsts.PixelSnap = -1;
        GameUIController.instance = null;
        DialogueHandler.Instance = null;
        LogMenuReadout.Instance = null;
        ObjectIDGenerator.instance = null;
        EnergyBar.instance = null;
    }

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Xunit.Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
    }

    public static GameObject Box(Vector3 center, Vector3 size, int layer = Solid)
    {
        var g = new GameObject("Box") { layer = layer };
        g.transform.position = center;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    // Top face at y = 0.
    public static GameObject Ground() { return Box(new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400)); }

    // Tagged MainCamera, with the AudioSource CameraBase plays music on.
    public static T MakeCamera<T>(Vector3 position) where T : CameraBase
    {
        var g = new GameObject("Main Camera") { tag = "MainCamera" };
        g.transform.position = position;
        g.AddComponent<Camera>();
        g.AddComponent<AudioSource>();
        return g.AddComponent<T>();
    }

    // A character as the game builds one: feet at pos, 2 high, a visual child with the Animator,
    // CharacterController, NavMeshAgent, AudioSource, feedback, targeting; walls on layer 8.
    public static T MakeCharacter<T>(string name, Vector3 pos, int layer = 0) where T : Character
    {
        var g = new GameObject(name) { layer = layer };
        g.transform.position = pos;
        var visual = new GameObject(name + " Visual");
        visual.transform.SetParent(g.transform, false);
        visual.AddComponent<Animator>();
        CharacterController cc = g.AddComponent<CharacterController>();
        cc.center = new Vector3(0, 1, 0);
        g.AddComponent<NavMeshAgent>();
        g.AddComponent<AudioSource>();
        g.AddComponent<FeedbackEffects>();
        g.AddComponent<AutoTarget>();
        g.AddComponent<LockOnTarget>();
        T c = g.AddComponent<T>();
        c.HP = new Meter(10);
        c.VisualObject = visual.transform;
        c.CenterOffset = new Vector3(0, 1, 0);
        c.SolidLayers = 1 << Solid;
        c.MOVE_MAX_SPEED = c.AIR_MAX_SPEED = 10;
        c.MOV_ACC = c.AIR_ACC = 100;
        c.MOV_FRIC = c.AIR_FRIC = 40;
        c.DamagedInvinceTime = 0.2f;
        var dash = new GameObject("Dash Effect");
        dash.transform.SetParent(g.transform, false);
        dash.SetActive(false);
        c.DashEffect = dash;
        c.DeathEffect = new GameObject("Death Effect").transform;
        return c;
    }

    // The player with its MovementBase (a camera must exist first: the scheme tells it its mode).
    public static Player MakePlayer(Vector3 pos)
    {
        Player p = MakeCharacter<Player>("Player", pos);
        p.tag = "Player";
        p.isPlayer = true;
        p.gameObject.AddComponent<MovementBase>().JumpButton = "Jump";
        return p;
    }

    // The HUD: hover text and the lock-on marker.
    public static GameUIController Hud()
    {
        GameUIController hud = new GameObject("HUD").AddComponent<GameUIController>();
        hud.LockTarget = new GameObject("Lock Marker").transform;
        hud.LockTarget.gameObject.AddComponent<LockOnTargetEffects>();
        return hud;
    }

    // Ground, HUD, main camera (MultiCamera unless told) and the player at the origin, started.
    public static Player Scene<T>() where T : CameraBase
    {
        Reset();
        Ground();
        Hud();
        T cam = MakeCamera<T>(new Vector3(0, 3, -8));
        Player p = MakePlayer(Vector3.zero);
        cam.Target = p.transform;
        EngineLoop.Step();
        return p;
    }

    public static Player Scene() { return Scene<MultiCamera>(); }

    public static Character Enemy(Vector3 pos) { return MakeCharacter<Character>("Enemy", pos, Targets); }

    // A target AutoTarget and LockOnTarget can find (layer 9).
    public static GameObject Target(Vector3 pos)
    {
        var g = new GameObject("Target") { layer = Targets };
        g.transform.position = pos;
        g.AddComponent<SphereCollider>();
        return g;
    }
}
