using UnityEngine;

/// <summary>
/// Base of every weapon. SetCurrentAttack starts an attack and Update runs it: the attack's own
/// cooldown (AttackTimer) runs out first, then its telegraph, then VolleyAmt volleys VolleyRate
/// apart. Each volley fires every shot pattern from each of its sources, at the target or along
/// attackDirection. EndAttack then restarts the cooldown, which counts down before the next attack.
/// </summary>
public class WeaponBase : MonoBehaviour
{
    public AttackInfo CurrentAttack;
    public Transform target;
    public Vector3 attackDirection;
    public bool attackTowardsTarget;

    public bool InAttack;
    public bool InTelegraph;
    public float TelegraphTimer;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (CurrentAttack == null)
        {
            return;
        }
        if (CurrentAttack.AttackTimer > 0)
        {
            CurrentAttack.AttackTimer -= Time.deltaTime;
        }
        else if (InTelegraph)
        {
            TelegraphTimer -= Time.deltaTime;
            if (TelegraphTimer <= 0)
            {
                InTelegraph = false;
                InAttack = true;
            }
        }
        else if (InAttack)
        {
            // The first volley goes on the first frame of the attack, the rest VolleyRate apart.
            CurrentAttack.VolleyTimer -= Time.deltaTime;
            if (CurrentAttack.VolleyTimer <= 0)
            {
                foreach (ShotPattern p in CurrentAttack.ShotPatterns)
                {
                    foreach (Transform x in p.Source)
                    {
                        // A target that is gone leaves the shot on attackDirection.
                        Fire(x, attackTowardsTarget && target != null ? target.position - x.position : attackDirection, p);
                    }
                }
                CurrentAttack.VolleyCounter--;
                CurrentAttack.VolleyTimer = CurrentAttack.VolleyRate;
                if (CurrentAttack.VolleyCounter <= 0)
                {
                    EndAttack();
                }
            }
        }
    }

    public void SetCurrentAttack(AttackInfo attack)
    {
        CurrentAttack = attack;
        TelegraphTimer = attack.TelegraphTimer;
        InTelegraph = TelegraphTimer > 0;
        InAttack = !InTelegraph;
        attack.VolleyCounter = attack.VolleyAmt;
        attack.VolleyTimer = 0;
    }

    public bool AttackInProgress()
    {
        return InAttack || InTelegraph;
    }

    /// <summary>
    /// Starts the current attack again when none is running; the weapon's own attack list, if it
    /// has one, is the subclass's.
    /// </summary>
    public virtual bool BeginAttack()
    {
        if (CurrentAttack != null && !AttackInProgress())
        {
            SetCurrentAttack(CurrentAttack);
            return true;
        }
        return false;
    }

    public virtual void Attack(Transform target)
    {
        if (BeginAttack())
        {
            this.target = target;
            attackTowardsTarget = true;
        }
    }

    public virtual void Attack(Vector3 direction)
    {
        if (BeginAttack())
        {
            attackDirection = direction;
            attackTowardsTarget = false;
        }
    }

    /// <summary>
    /// A held button keeps steering the running attack.
    /// </summary>
    public virtual void HoldAttack(Vector3 direction)
    {
        attackDirection = direction;
    }

    public virtual void EndAttack()
    {
        InTelegraph = false;
        InAttack = false;
        CurrentAttack.AttackTimer = CurrentAttack.AttackRate;
    }

    /// <summary>
    /// Letting go of the button ends a running attack early, cooldown included.
    /// </summary>
    public void Release()
    {
        if (AttackInProgress())
        {
            EndAttack();
        }
    }

    /// <summary>
    /// The attack that follows the given one; the base weapon keeps no combo routes, so it is the
    /// same attack.
    /// </summary>
    public AttackInfo CheckCombo(AttackInfo attack)
    {
        return attack;
    }

    /// <summary>
    /// Makes the pattern's projectile at the source and sends it along direction at the pattern's
    /// speed, turned at random by up to Inaccuracy.x degrees sideways and Inaccuracy.y up or down.
    /// Every component of the shot is told its trajectory (missiles and bees steer from it), a
    /// plain hitbox flies it, and a beam starts at and follows the source.
    /// It lives for as long as it takes to cross its Range; a Range of 0 keeps its own Lifetime.
    /// </summary>
    public void Fire(Transform source, Vector3 direction, ShotPattern pattern)
    {
        Quaternion aim = Quaternion.LookRotation(direction) * Quaternion.Euler(Random.Range(-pattern.Inaccuracy.y, pattern.Inaccuracy.y), Random.Range(-pattern.Inaccuracy.x, pattern.Inaccuracy.x), 0);
        Damager projectile = Instantiate(pattern.Projectile, source.position, aim);
        Vector3 trajectory = aim * Vector3.forward * pattern.ProjectileSpeed;
        projectile.SendMessage("setTrajectory", trajectory);
        // A plain hitbox has no mover of its own (a missile's or bee's guidance is an ObjectBase
        // beside it): a Rigidbody without gravity carries it, added if the shot has none.
        if (projectile is DamageHitbox && !projectile.melee && projectile.GetComponent<ObjectBase>() == null)
        {
            Rigidbody body = projectile.GetComponent<Rigidbody>();
            if (body == null)
            {
                body = projectile.gameObject.AddComponent<Rigidbody>();
            }
            body.isKinematic = false;
            body.useGravity = false;
            body.velocity = trajectory;
        }
        projectile.setDamage(pattern.ProjectileDamage);
        projectile.SetSource(gameObject);
        projectile.SetLocationSource(source);
        if (projectile.Range > 0)
        {
            projectile.setLifetime(projectile.Range / pattern.ProjectileSpeed);
        }
    }
}
