/*
 * Holds the settings of one hit, such as damage, knockback, freeze, rumble, layers, lifetime and
 * its source. These are set through virtual setter methods. In this class the setters only store
 * values, and Start sets Source to this object.
 */
using UnityEngine;

public class Damager : MonoBehaviour
{
    public Vector3 Trajectory;
    public bool melee;
    public bool canKnockDown;
    public float Damage;
    public float freeze = 0.05f;
    public float rumbleAmt = 0.1f;
    public DamageTypes Type;
    public float Range;
    public bool hitWall;
    public bool ranOut;
    public LayerMask damageLayers;
    public LayerMask destroyLayers;
    public Vector3 KnockbackDirection;

    public GameObject Source;
    public Transform locationSource;
    public Transform HitEffect;
    public float Lifetime = -1f;

    // Use this for initialization
    public virtual void Start()
    {
        Source = gameObject;

    }

    // Update is called once per frame
    public virtual void Update()
    {


    }
    public virtual void setTrajectory(Vector3 trajectory)
    {
        Trajectory = trajectory;
    }
    public virtual void setLifetime(float lifetime)
    {
        Lifetime = lifetime;

    }
    public virtual void setDamage(float dmg)
    {
        Damage = dmg;

    }
    /// <summary>
    /// setLife and setLifetime both write the same Lifetime field.
    /// </summary>
    public virtual void setLife(float life)
    {
        Lifetime = life;
    }
    public virtual void setKnockback(Vector3 knockback)
    {
        KnockbackDirection = knockback;
    }
    /// <summary>
    /// Scales the normalized Trajectory, so the trajectory must be set first. For example,
    /// trajectory (0,0,10) with knockback 5 gives (0,0,5), and a zero trajectory gives zero
    /// knockback.
    /// </summary>
    public virtual void setKnockback(float knockback)
    {
        KnockbackDirection = Trajectory.normalized * knockback;
    }

    public virtual void setFreeze(float freeze)
    {
        this.freeze = freeze;
    }
    /// <summary>
    /// Does nothing in this class.
    /// </summary>
    public virtual void Destruction()
    {

    }

    public void SetKnockDown()
    {
        canKnockDown = true;
    }
    public void SetSource(GameObject source)
    {
        this.Source = source;
    }
    public void SetLocationSource(Transform source)
    {
        this.locationSource = source;
    }


}
