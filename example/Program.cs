// The start: does the engine's part. It builds a small scene in code from the game's own classes,
// presses a few inputs over some seconds of frames and prints what happens each second.
using System;
using UnityEngine;
using UnityEngine.AI;

public static class Program
{
    /// <summary>
    /// Gives both characters the same stats. SolidLayers 1 &lt;&lt; 8 is the mask of layer 8, the
    /// layer of the Ground and Door boxes, so those two count as solid. It returns the component it
    /// was given, so the caller can cast it back to its own type.
    /// </summary>
    static Character Body(Character c, Vector3 position)
    {
        c.transform.position = position;
        c.HP = new Meter(10);
        c.MOVE_MAX_SPEED = c.AIR_MAX_SPEED = 8;
        c.MOV_ACC = c.AIR_ACC = 60;
        c.MOV_FRIC = c.AIR_FRIC = 40;
        c.SolidLayers = 1 << 8;
        return c;
    }

    /// <summary>
    /// Makes a named object with a BoxCollider of the given size; a trigger box reports overlaps
    /// instead of blocking, and the layer stays 0 unless given.
    /// </summary>
    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger, int layer = 0)
    {
        GameObject box = new GameObject(name);
        box.layer = layer;
        box.transform.position = position;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    public static void Main()
    {
        EngineLoop.Reset();
        // Save would otherwise write to "save.txt" in the working directory, so it is sent to the
        // temp folder.
        GameManager.SavePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-save.txt");

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<MultiCamera>();

        GameUIController ui = new GameObject("UI").AddComponent<GameUIController>();
        ui.LockTarget = new GameObject("Lock Marker").transform;
        ui.LockTarget.gameObject.AddComponent<LockOnTargetEffects>();
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), false, 8);

        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        player.AddComponent<NavMeshAgent>().enabled = false;
        player.AddComponent<AudioSource>();
        player.AddComponent<Animator>();
        player.AddComponent<LockOnTarget>();
        // The cast holds because Body returns the Player component just added.
        Player hero = (Player)Body(player.AddComponent<Player>(), new Vector3(0, 1, 0));
        hero.isPlayer = true;
        player.AddComponent<MovementBase>().JumpButton = "Jump";
        // The box is 2 wide and centred on the player's x, so it reaches from x -1 to 1, one unit
        // ahead of the player.
        GameObject hitbox = Box("Interact Hitbox", new Vector3(0, 1, 1), new Vector3(2, 2, 2), true, 2);
        // Unity sends trigger events only when one of the colliders has a Rigidbody; kinematic
        // keeps physics from moving it.
        hitbox.AddComponent<Rigidbody>().isKinematic = true;
        hero.interactHitbox = hitbox.transform;

        // The door is on layer 8, so it blocks the walk at z 30 until it opens.
        GameObject door = Box("Door", new Vector3(0, 1, 30), new Vector3(6, 2, 1), false, 8);
        door.AddComponent<Animator>();
        FlagDoor flagDoor = door.AddComponent<FlagDoor>();
        flagDoor.ActivateFlags = new GlobalFlag[] { (GlobalFlag)0 };
        flagDoor.OpenAnimation = "Open";
        flagDoor.CloseAnimation = "Close";
        flagDoor.ToggleCollisionObject = true;
        flagDoor.CollisionObject = door.transform;

        GameObject lamp = new GameObject("Lamp");
        // The lamp starts inactive, so its column reads "off" until the switch turns it on.
        lamp.SetActive(false);
        // The switch is 1 wide at x 1.2, so it spans 0.7 to 1.7 and overlaps the interact box's -1
        // to 1. It sits on layer 0, so it is not solid for the player.
        GameObject button = Box("Switch", new Vector3(1.2f, 1, 8), new Vector3(1, 2, 1), false);
        button.AddComponent<Animator>();
        button.AddComponent<FlagSwitch>().ActivateObject = lamp;

        GameObject checkpoint = Box("Checkpoint", new Vector3(0, 1, 4), new Vector3(4, 2, 1), true);
        checkpoint.AddComponent<AudioSource>();
        checkpoint.AddComponent<TriggerCheckpoint>().System = checkpoint.AddComponent<ParticleSystem>();

        GameObject enemy = new GameObject("Soldier");
        enemy.AddComponent<CharacterController>();
        enemy.AddComponent<NavMeshAgent>().enabled = false;
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<Animator>();
        Character soldier = Body(enemy.AddComponent<Character>(), new Vector3(20, 1, 45));
        // The soldier's shot, a hitbox that lives for its Range: kept out of the way, as a prefab would be.
        GameObject bullet = new GameObject("Bullet");
        bullet.transform.position = new Vector3(0, -100, 0);
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        DamageHitbox shot = bullet.AddComponent<DamageHitbox>();
        // A mask of 1 is layer 0, where the player object stays because its layer is never set.
        shot.damageLayers = 1;
        shot.Range = 20;
        AttackPattern gun = enemy.AddComponent<AttackPattern>();
        // One attack with one shot per volley, fired from the soldier at speed 20 for 1 damage.
        // NextAttack is empty.
        gun.Attacks = new AttackInfo[] { new AttackInfo { AttackRate = 1, VolleyAmt = 1, NextAttack = new int[0],
            ShotPatterns = new ShotPattern[] { new ShotPattern { Projectile = shot,
                Source = new Transform[] { enemy.transform }, ProjectileSpeed = 20, ProjectileDamage = 1 } } } };
        enemy.AddComponent<EnemySoldier>();

        Console.WriteLine("second  player position        HP    lamp    door    soldier position       shots");
        // Walk forward past the checkpoint and the switch, tapping Interact every tenth of a second,
        // and on through the door once the switch has opened it.
        Input.SetAxis("Move Vertical", 1);
        // 400 frames at 0.02 s make 8 seconds.
        for (int frame = 1; frame <= 8 * 50; frame++)
        {
            // Interact is held only on every fifth frame, so it goes down and up again every 0.1
            // s.
            Input.SetButton("Interact", frame % 5 == 0);
            EngineLoop.Step(0.02f);
            if (frame % 50 == 0)
            {
                // The shots column subtracts one for the Bullet template, which is itself a
                // DamageHitbox.
                Console.WriteLine($"{frame / 50,6}  {player.transform.position,-22} {hero.HP.currentValue,4}  {(lamp.activeSelf ? "on" : "off"),-6}  {(flagDoor.Opened ? "open" : "shut"),-6}  {enemy.transform.position,-22} {UnityEngine.Object.FindObjectsOfType<DamageHitbox>().Length - 1,4}");
            }
        }
        Console.WriteLine($"checkpoint saved: {GameManager.CheckpointActive} at {GameManager.CheckpointLocation}");
    }
}
