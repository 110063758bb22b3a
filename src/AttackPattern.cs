/*
 * Chooses and starts attacks from the Attacks list, then picks which one comes next when an attack
 * ends. Attack records a target or a direction only after BeginAttack succeeds, which needs no
 * attack or telegraph running and the game unpaused. EndAttack clears the target, sets
 * CurrentAttack's AttackTimer to its AttackRate, and selects the next index.
 */
using UnityEngine;

public class AttackPattern : WeaponBase
{
    delegate void OnCanAttack();
    public int CurrentAttackIndex = 0;
    public AttackInfo[] Attacks = new AttackInfo[1];


    public override bool BeginAttack()
    {
        if (!InAttack && !InTelegraph && !GameManager.Paused())
        {
            SetCurrentAttack(Attacks[CurrentAttackIndex]);
            return true;
        }
        return false;
    }
    public override void Attack(Transform target)
    {
        if (BeginAttack())
        {
            this.target = target;
            attackTowardsTarget = true;
        }
    }
    public override void Attack(Vector3 direction)
    {
        if (BeginAttack())
        {
            this.attackDirection = direction;
            attackTowardsTarget = false;
        }
    }
    public override void EndAttack()
    {
        base.EndAttack();
        target = null;
        if (CurrentAttack.NextAttack.Length == 0)
        {
            // With no follow-ups, any attack may come next; the int Range excludes its max, so
            // with 3 attacks the index is 0, 1 or 2.
            CurrentAttackIndex = UnityEngine.Random.Range(0, Attacks.Length);
            CurrentAttack.AttackTimer = CurrentAttack.AttackRate;



        }
        else
        {
            // Otherwise one of the finished attack's NextAttack entries is drawn at random.
            CurrentAttackIndex = CurrentAttack.NextAttack[UnityEngine.Random.Range(0, CurrentAttack.NextAttack.Length)];

            CurrentAttack.AttackTimer = CurrentAttack.AttackRate;

        }


    }
    public void SetNextAttack(int nextAttack)
    {
        // A value of -1 means keep the current index.
        if (nextAttack != -1)
        {
            CurrentAttackIndex = nextAttack;

        }
    }
}
