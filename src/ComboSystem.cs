/*
 * Runs combo attacks as a per-frame state machine: idle, telegraph, attack, then cooldown. When
 * idle, a pressed Starters button picks CurrentAttack and Attack arms it. Update then counts down
 * the telegraph and fires volleys from each ShotPattern's sources. Once the volleys run out, it
 * counts down AttackTimer before returning to idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboSystem : WeaponBase
{
    delegate void OnCanAttack();

    public List<ComboStarter> Starters;
    public int ProjectileLifetime = 100;
    public override void Update()
    {
        if (InTelegraph)
        {
            TelegraphTimer -= Time.deltaTime;

            // Once the telegraph delay runs out, the volleys begin on the next frame.
            if (TelegraphTimer <= 0f)
            {
                InTelegraph = false;
                InAttack = true;

            }
        }
        else if (InAttack)
        {
            foreach (ShotPattern p in CurrentAttack.ShotPatterns)
            {
                // A pattern fires when its VolleyTimer is at or below zero, and Attack sets it to
                // zero so the first volley is immediate.
                if (p.VolleyTimer <= 0)
                {
                    if (gameObject.GetComponentInChildren<Animator>() != null)
                    {
                        gameObject.GetComponentInChildren<Animator>().Play(CurrentAttack.AttackAnimation);

                    }
                    foreach (Transform x in p.Source)
                    {
                        // The direction is the source's own forward first, then the character's
                        // forward, otherwise attackDirection.
                        if (p.RestrictDirectionSource)
                        {
                            Fire(x, x.forward, p);

                        }
                        else if (p.RestrictDirectionCharacter)
                        {
                            Fire(x, transform.forward, p);

                        }
                        else
                        {
                            Fire(x, attackDirection, p);
                        }
                    }
                    p.VolleyCounter--;
                    // Once a pattern's count reaches zero, InAttack is cleared and cooldown
                    // starts. With VolleyAmt 3 the counter goes 3, 2, 1, 0, so that happens on the
                    // third volley.
                    if (p.VolleyCounter <= 0)
                    {
                        InAttack = false;
                        CurrentAttack.AttackTimer = CurrentAttack.AttackRate;
                    }
                    else
                    {
                        // This pattern waits VolleyRate seconds before its next volley.
                        p.VolleyTimer = p.VolleyRate;
                    }
                }
                else
                {
                    p.VolleyTimer -= Time.deltaTime;
                }
            }
        }
        else if (CurrentAttack != null && CurrentAttack.AttackTimer > 0f)
        {
            CurrentAttack.AttackTimer -= Time.deltaTime;
            // During cooldown ComboTimer counts up the time since the volleys ended.
            CurrentAttack.ComboTimer += Time.deltaTime;

            {
                AttackInfo i = CheckCombo(CurrentAttack);
            }
        }
        else
        {
            // Idle clears CurrentAttack every frame; if several starter buttons go down in one
            // frame, the last matching entry in Starters wins.
            CurrentAttack = null;
            foreach (ComboStarter c in Starters)
            {
                if (Input.GetButtonDown(c.InputButton))
                {
                    CurrentAttack = c.Attack;
                }
            }

            if (CurrentAttack != null)
            {
                Attack(transform.forward);
            }


        }



    }



    public void BeginAttack(Transform target)
    {
    }

    public override void Attack(Transform target)

    {
        // Starts only when the cooldown and the attack's own VolleyTimer are spent and nothing is
        // running; a positive TelegraphTimer inserts a delay before the volleys.
        if (CurrentAttack.AttackTimer <= 0f && CurrentAttack.VolleyTimer <= 0 && !InAttack && !InTelegraph)
        {
            this.target = target;
            if (CurrentAttack.TelegraphTimer > 0)
            {
                InTelegraph = true;
                TelegraphTimer = CurrentAttack.TelegraphTimer;
            }
            else
            {
                InAttack = true;

            }
            // Each pattern counts its own VolleyAmt volleys, the first one as the attack begins.
            foreach (ShotPattern p in CurrentAttack.ShotPatterns) { p.VolleyCounter = CurrentAttack.VolleyAmt; p.VolleyTimer = 0; }
        }


    }
    public override void Attack(Vector3 direction)

    {
        if (CurrentAttack.AttackTimer <= 0f && CurrentAttack.VolleyTimer <= 0 && !InAttack && !InTelegraph)
        {

            if (CurrentAttack.TelegraphTimer > 0)
            {
                InTelegraph = true;
                TelegraphTimer = CurrentAttack.TelegraphTimer;
            }
            else
            {
                InAttack = true;

            }
            foreach (ShotPattern p in CurrentAttack.ShotPatterns) { p.VolleyCounter = CurrentAttack.VolleyAmt; p.VolleyTimer = 0; }
        }


    }



}
