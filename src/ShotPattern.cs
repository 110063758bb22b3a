using UnityEngine;

/// <summary>
/// What one volley of an attack fires: the projectile, the transforms it leaves from, its speed,
/// damage and spread (degrees sideways in x, up or down in y).
/// </summary>
[System.Serializable]
public class ShotPattern
{
    public Damager Projectile;
    public Transform[] Source;

    public float ProjectileSpeed;
    public float ProjectileDamage;
    public Vector2 Inaccuracy;

    public bool RestrictDirectionSource;
    public bool RestrictDirectionCharacter;

    public float VolleyRate;
    public float VolleyTimer;
    public int VolleyCounter;
}
