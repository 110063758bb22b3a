/*
 * Drives a character's gun on top of WeaponBase. It counts down the reload timer, refills the clip
 * when the timer expires, and turns attack requests into a primary or secondary attack set through
 * SetCurrentAttack. Direction attacks store a normalized attackDirection, while target attacks
 * store the Transform and set attackTowardsTarget instead. CurrentGun must be assigned, with at
 * least one shot pattern, before Attack is called.
 */
using Rewired;
using Rewired.Data;
using UnityEngine;
using UnityEngine.UI;

public class Gun : WeaponBase
{
    public GunData CurrentGun;
    public Transform container;
    public float zValue;
    public float fallingSpeed;
    public Character character;
    public AudioSource sfx;
    public AudioSource reloadSfx;
    public bool twoHanded;
    public float RecentlyShot;

    public int throwSpeed = 100;    //Strength of Throw

    private float grav = 2;

    public override void Start()
    {
        base.Start();
        character = gameObject.GetComponent<Character>();
        sfx = gameObject.GetComponent<AudioSource>();

        if (CurrentGun != null) {
            // Starts with a full clip so the first shot needs no reload.
            CurrentGun.clip.setToMax();
        }
    }

    public override void Update()
    {
        base.Update();

        // Reload progress halts while the game is paused, while no gun is held, and during an
        // attack.
        if (!GameManager.Paused() && CurrentGun != null && !InAttack)
        {
            if (CurrentGun.reloadTime.currentValue > 0) {
                CurrentGun.reloadTime.currentValue -= Time.deltaTime;
                if (CurrentGun.reloadTime.currentValue <= 0)
                {
                    CurrentGun.clip.setToMax();
                    reloadSfx.Play();
                }
              }
            else
            {
                // Clamps any overshoot below zero so the timer rests at exactly 0 when idle.
                CurrentGun.reloadTime.currentValue = 0;
            }
         }

    }

    public override void HoldAttack(Vector3 direction)
    {
        base.HoldAttack(direction);

        if (CurrentGun.AutoFire) {
            // Auto-fire guns call the one-argument Attack on every held frame; the gates in the
            // attack paths decide whether a shot actually starts.
            Attack(direction);
        }
    }
    public virtual void Attack(Vector3 direction, int AttackIndex)
    {
        float Damage = CurrentGun.Attack.ShotPatterns[0].ProjectileDamage;
        float Shotspeed = CurrentGun.Attack.ShotPatterns[0].ProjectileSpeed;
        Vector2 Acc = CurrentGun.Attack.ShotPatterns[0].Inaccuracy;

        Vector3 rotations = Quaternion.LookRotation(direction).eulerAngles;

        direction = direction.normalized * CurrentGun.Attack.ShotPatterns[0].ProjectileSpeed;

        attackDirection = direction.normalized;
        attackTowardsTarget = false;

        // Both attack indices are gated on the primary attack's timer. Indices other than 0 and 1
        // start nothing.
        if (canFire() && CurrentGun.Attack.AttackTimer <= 0 && !AttackInProgress()) {
            
            if (AttackIndex == 0) {
                SetCurrentAttack(CurrentGun.Attack);
            } 
            if (AttackIndex == 1) {
                SetCurrentAttack(CurrentGun.SecondaryAttack);
            }

        }
    }
    public virtual void Attack(Transform target, int AttackIndex)
    {
        float Damage = CurrentGun.Attack.ShotPatterns[0].ProjectileDamage;
        float Shotspeed = CurrentGun.Attack.ShotPatterns[0].ProjectileSpeed;
        Vector2 Acc = CurrentGun.Attack.ShotPatterns[0].Inaccuracy;

        this.target = target;
        attackTowardsTarget = true;

        if (canFire() && CurrentGun.Attack.AttackTimer <= 0 && !AttackInProgress())
        {
            if (AttackIndex == 0)
            {
                SetCurrentAttack(CurrentGun.Attack);
            } 
            if (AttackIndex == 1) {
                SetCurrentAttack(CurrentGun.SecondaryAttack);
            }
        }
    }
    public void Release(int AttackIndex) {
        // Indices 0 and 1 release the same way; other values do nothing.
        if (AttackIndex == 0) {
            Release();
        }
        if (AttackIndex == 1) {
            Release();
        }
    }
    /// <summary>
    /// Always permits firing here; overrides can add conditions.
    /// </summary>
    public virtual bool canFire() {
        return true;
    }
    private void setCharacter(Character c) {
        character = c;
    }
}
