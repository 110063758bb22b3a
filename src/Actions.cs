using UnityEngine;

public enum DIRECTIONS
{
    LEFT,
    RIGHT
}

/// <summary>
/// The base of the tree's actions. An action drives the enemy's Character the way the player's
/// input does, one frame per Run, and is done once Act says so; by default when its time has run.
/// A parallel action runs beside it until its own end, and a sound effect plays as it starts.
/// </summary>
public abstract class ActionNode : BehaviorNode
{
    protected AIController ai;
    protected Character character;
    protected float time;
    protected float elapsed;
    private ActionNode parallel;
    private bool parallelRunning;
    private AudioClip sound;

    public ActionNode AddParallelAction(ActionNode action)
    {
        parallel = action;
        return this;
    }

    public ActionNode AddSoundEffect(AudioClip clip)
    {
        sound = clip;
        return this;
    }

    public override void Begin(AIController ai)
    {
        this.ai = ai;
        character = ai.GetComponent<Character>();
        elapsed = 0;
        if (sound != null)
        {
            ai.GetComponent<AudioSource>().PlayOneShot(sound);
        }
        parallelRunning = parallel != null;
        if (parallelRunning)
        {
            parallel.Begin(ai);
        }
        OnBegin();
    }

    public override bool Run(AIController ai)
    {
        elapsed += Time.deltaTime;
        if (parallelRunning)
        {
            parallelRunning = !parallel.Run(ai);
        }
        return Act();
    }

    protected virtual void OnBegin()
    {

    }

    protected virtual bool Act()
    {
        return elapsed >= time;
    }

    // The way from the enemy to t along the ground.
    protected Vector3 FlatTo(Transform t)
    {
        Vector3 to = t.position - ai.transform.position;
        to.y = 0;
        return to;
    }
}

/// <summary>
/// Waits for the given seconds.
/// </summary>
public class Timer : ActionNode
{
    public Timer(float seconds)
    {
        time = seconds;
    }
}

/// <summary>
/// Plays an animation state, then waits for the given time.
/// </summary>
public class SetAnimation : ActionNode
{
    string anim;

    public SetAnimation(float time, string anim)
    {
        this.time = time;
        this.anim = anim;
    }

    public SetAnimation(string anim, float time) : this(time, anim)
    {
    }

    protected override void OnBegin()
    {
        character.SetAnimation(anim);
    }
}

public class PlaySound : ActionNode
{
    AudioClip clip;

    public PlaySound(AudioClip clip)
    {
        this.clip = clip;
    }

    protected override bool Act()
    {
        ai.GetComponent<AudioSource>().PlayOneShot(clip);
        return true;
    }
}

public class SetTriggeredState : ActionNode
{
    TriggerState state;

    public SetTriggeredState(TriggerState state)
    {
        this.state = state;
    }

    protected override bool Act()
    {
        ai.State = state;
        return true;
    }
}

/// <summary>
/// Turns the enemy about its vertical axis toward the target at rate degrees per second, for
/// the given time.
/// </summary>
public class TurnTowards : ActionNode
{
    Transform target;
    float rate;

    public TurnTowards(Transform target, float time, float rate)
    {
        this.target = target;
        this.time = time;
        this.rate = rate;
    }

    protected override bool Act()
    {
        Quaternion look = Quaternion.LookRotation(FlatTo(target));
        ai.transform.rotation = Quaternion.RotateTowards(ai.transform.rotation, look, rate * Time.deltaTime);
        return base.Act();
    }
}

/// <summary>
/// Walks toward the target for the given time; speed scales the input as in Character.AddForce.
/// </summary>
public class Chase : ActionNode
{
    Transform target;
    float speed;

    public Chase(Transform target, float time, float speed = 1)
    {
        this.target = target;
        this.time = time;
        this.speed = speed;
    }

    protected virtual Vector3 Direction(Vector3 toTarget)
    {
        return toTarget;
    }

    protected override bool Act()
    {
        character.AddForce(Direction(FlatTo(target)).normalized * speed);
        return base.Act();
    }
}

/// <summary>
/// Walks away from the target.
/// </summary>
public class BackUp : Chase
{
    public BackUp(Transform target, float time) : base(target, time)
    {
    }

    protected override Vector3 Direction(Vector3 toTarget)
    {
        return -toTarget;
    }
}

/// <summary>
/// Walks across the target's line, to the enemy's right when facing it, so it circles it.
/// </summary>
public class Strafe : Chase
{
    public Strafe(Transform target, float time, float speed = 1) : base(target, time, speed)
    {
    }

    protected override Vector3 Direction(Vector3 toTarget)
    {
        return Vector3.Cross(Vector3.up, toTarget);
    }
}

/// <summary>
/// Walks along a direction in the enemy's own frame (x right, y forward) for the given time; its
/// size scales the speed as in Character.AddForce.
/// </summary>
public class MoveDirectionAction : ActionNode
{
    Vector2 direction;

    public MoveDirectionAction(Vector2 direction, float time)
    {
        this.direction = direction;
        this.time = time;
    }

    protected override bool Act()
    {
        character.AddForce(ai.transform.right * direction.x + ai.transform.forward * direction.y);
        return base.Act();
    }
}

public class MoveDir : MoveDirectionAction
{
    public MoveDir(DIRECTIONS dir, float time) : base(new Vector2(dir == DIRECTIONS.RIGHT ? 1 : -1, 0), time)
    {
    }
}

/// <summary>
/// Rises or sinks at the character's current max speed until its height is between min and max,
/// then stops there and is done.
/// </summary>
public class MoveToHeight : ActionNode
{
    float min;
    float max;

    public MoveToHeight(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    // The height the band is measured from.
    protected virtual float BaseHeight()
    {
        return 0;
    }

    protected override bool Act()
    {
        float height = ai.transform.position.y - BaseHeight();
        float speed = character.GetCurrentMaxSpeed();
        // A positive verticalSpeed moves the character down.
        character.verticalSpeed = height < min ? -speed : height > max ? speed : 0;
        return height >= min && height <= max;
    }
}

/// <summary>
/// MoveToHeight with the band measured from the target's height.
/// </summary>
public class MoveToRelativeHeight : MoveToHeight
{
    public MoveToRelativeHeight(float min, float max) : base(min, max)
    {
    }

    protected override float BaseHeight()
    {
        return ai.target.position.y;
    }
}

/// <summary>
/// Rushes along the ground at where the target is as it starts, for the given time, at speed
/// times the character's max speed (a MovementEnvelope on top of its walking).
/// </summary>
public class Charge : ActionNode
{
    protected Transform target;
    float speed;

    public Charge(Transform target, float time, float speed = 1)
    {
        this.target = target;
        this.time = time;
        this.speed = speed;
    }

    protected virtual Vector3 Direction()
    {
        return FlatTo(target);
    }

    protected override void OnBegin()
    {
        character.AddEnvelope(new MovementEnvelope(Direction().normalized * character.GetCurrentMaxSpeed() * speed, time));
    }
}

/// <summary>
/// A charge straight at the target, climbing or diving.
/// </summary>
public class Charge3D : Charge
{
    public Charge3D(Transform target, float time, float speed = 1) : base(target, time, speed)
    {
    }

    protected override Vector3 Direction()
    {
        return target.position - ai.transform.position;
    }
}

/// <summary>
/// Done once the character no longer moves across the ground.
/// </summary>
public class WaitUntilStopped : ActionNode
{
    protected override bool Act()
    {
        Vector3 move = character.CurrentMovement;
        return new Vector2(move.x, move.z).magnitude < 0.001f;
    }
}

/// <summary>
/// Scrapes along the ground (ObjectBase.Scrape) until stopped.
/// </summary>
public class ScrapeUntilStopped : WaitUntilStopped
{
    protected override bool Act()
    {
        character.Scrape();
        return base.Act();
    }
}

public class ShootAtTarget : ActionNode
{
    protected override bool Act()
    {
        character.InitiateAttack(ai.target);
        return true;
    }
}

/// <summary>
/// Attacks along the enemy's facing, first choosing the AttackPattern's next attack unless the
/// index is -1.
/// </summary>
public class ShootForwardAction : ActionNode
{
    int attack;

    public ShootForwardAction(int attack = -1)
    {
        this.attack = attack;
    }

    protected override bool Act()
    {
        AttackPattern pattern = ai.GetComponent<AttackPattern>();
        if (pattern != null)
        {
            pattern.SetNextAttack(attack);
        }
        character.InitiateAttack(ai.transform.forward);
        return true;
    }
}

public class WaitUntilDoneAttacking : ActionNode
{
    protected override bool Act()
    {
        return !ai.GetComponent<WeaponBase>().AttackInProgress();
    }
}

/// <summary>
/// Points the gun at the target.
/// </summary>
public class OrientGun : ActionNode
{
    Transform gun;

    public OrientGun(Transform gun)
    {
        this.gun = gun;
    }

    protected override bool Act()
    {
        gun.LookAt(ai.target);
        return true;
    }
}

public class BypassFootstepAction : ActionNode
{
    bool bypass;

    public BypassFootstepAction(bool bypass)
    {
        this.bypass = bypass;
    }

    protected override bool Act()
    {
        character.bypassFootsteps = bypass;
        return true;
    }
}

/// <summary>
/// Switches the invulnerability of the damage source (the enemy itself unless given) on or off:
/// while on, a zero damage-taken multiplier leaves its HP untouched.
/// </summary>
public class SetInvulnerability : ActionNode
{
    bool on;
    Transform damageSource;

    public SetInvulnerability(bool on, Transform damageSource = null)
    {
        this.on = on;
        this.damageSource = damageSource;
    }

    protected override bool Act()
    {
        Character body = (damageSource != null ? damageSource : ai.transform).GetComponent<Character>();
        if (on)
        {
            body.AddStatusEffect(new StatusEffect(EffectType.DAMAGE_MULT, 0, Mathf.Infinity));
        }
        else
        {
            body.StatusEffects.RemoveAll(e => e.type == EffectType.DAMAGE_MULT && e.Amount == 0);
        }
        return true;
    }
}

/// <summary>
/// Sends a message to the enemy's object.
/// </summary>
public class SendMessageAction : ActionNode
{
    string message;

    public SendMessageAction(string message)
    {
        this.message = message;
    }

    protected override bool Act()
    {
        ai.gameObject.SendMessage(message);
        return true;
    }
}

public class DebugMessage : ActionNode
{
    string text;

    public DebugMessage(string text)
    {
        this.text = text;
    }

    protected override bool Act()
    {
        Debug.Log(text);
        return true;
    }
}

/// <summary>
/// Sends "Wobble" with the time to the enemy's object, then waits that long.
/// </summary>
public class Wobble : ActionNode
{
    public Wobble(float time)
    {
        this.time = time;
    }

    protected override void OnBegin()
    {
        ai.gameObject.SendMessage("Wobble", time);
    }
}

/// <summary>
/// Walks forward without end, turning by angle (radians) each time it hits a wall.
/// </summary>
public class PacMove : ActionNode
{
    float angle;

    public PacMove(float angle)
    {
        this.angle = angle;
    }

    protected override bool Act()
    {
        if (character.JustHitWall > 0)
        {
            ai.transform.Rotate(0, angle * Mathf.Rad2Deg, 0);
        }
        character.AddForce(ai.transform.forward);
        return false;
    }
}
