/*
 * Base for characters. Update gates per-frame work by distance to the player, then by pause and
 * freeze state, and calls the ActionUpdate, CutsceneUpdate and UpdateAnimationVariables hooks that
 * subclasses override. TakeDamage picks a reaction by damage type and lowers the HP Meter. It then
 * opens a short invincibility window held in damaged, triggers Destruction when HP is empty, and
 * adds clamped knockback. Knockback and verticalSpeed are left as shared state for subclasses to
 * read.
 */
using UnityEngine;

/// <summary>
/// The base for all enemies and neutral characters within the game.
/// Handles basic gravity, and knockback application.
/// </summary>
public class ObjectBase : MonoBehaviour {

    [HideInInspector]
    public Vector3 Knockback = new Vector3();
    public Vector3 Slide = new Vector3();
    public Transform VisualObject;
    public float SLIDE_AMT = 30f;
    public float SLIDE_FRIC = 200f;
    public Meter HP;
    public float MAX_KNOCKBACK;
    public float KNOCKBACK_FRIC;
    public bool hasGravity = true;
    public float GRAVITY = 30F;
    public float MAX_VERTICAL_SPEED = 60F;
    public int PointValue;
    public Transform NumBurst;
    [HideInInspector]
    public bool isGrounded;
    [HideInInspector]
    public bool bypassFootsteps;
    [HideInInspector]
    public bool againstWall;
    public float verticalSpeed;
    protected float FallDistance;
    public float FALLING_DAMAGE_RATE;
    public float FALLING_STOP_DISTANCE = -1;
    public float SAFE_FALLING_DISTANCE = -1;
    public float LAND_STOP_TIME;
    public string LandAnimation = "Land";
    /// <summary>
    /// Remaining invincibility seconds. Each accepted hit sets it to DamagedInvinceTime, and Update
    /// counts it down only while unpaused and unfrozen. A hit is ignored until it reaches zero or
    /// below.
    /// </summary>
    protected float damaged;
    public DamageReaction[] DamageReactions;
    /// <summary>
    /// Seconds during which ActionUpdate and the invincibility countdown are skipped. It still
    /// counts down while paused, because the decrement at the end of Update is not gated by pause.
    /// </summary>
    public float FreezeTime = 0;
    public float DamagedInvinceTime = 0.2f;
    [HideInInspector]
    public Vector3 CurrentMovement = new Vector3();
    /// <summary>
    /// Size of the camera push on death. Destruction negates it, so the push points from the camera
    /// toward this object.
    /// </summary>
    private float DeathKickback = 6f;
    public bool HasAnimation = false;

    public Transform DeathEffect;
    public Transform SlideEffect;
    protected AIController aiController;
    protected FeedbackEffects feedbackEffects;

    public virtual void Awake()
    {
      
    }

    public virtual void Start() {   
        
    }

    /// <summary>
    /// Beyond 200 units the object skips everything below, so its invincibility and freeze timers
    /// stop counting down. Its visual is hidden past 500 units and shown again within 500.
    /// </summary>
    public virtual void Update() {
        float distToPlayer = Vector3.Distance(transform.position, Player.instance.transform.position);
        if (distToPlayer > 200f)
        {
            if (aiController != null)
            {
                aiController.enabled = false;
            }
            if (feedbackEffects != null)
            {
                feedbackEffects.enabled = false;
            }
            if(VisualObject != null)
            {//hide object
                if (distToPlayer > 500f)
                {
                    VisualObject.gameObject.SetActive(false);
                }
                else
                { 
                VisualObject.gameObject.SetActive(true);
                }
            }
            return;
        }
        else
        {
            if (aiController != null)
            {
                aiController.enabled = true;
            }
            if (feedbackEffects != null)
            {
                feedbackEffects.enabled = true;    
            }
            if (VisualObject != null)
            {
                VisualObject.gameObject.SetActive(true);
            }
        }
        // The cutscene and dialogue branches below ignore pause and freeze. When unpaused,
        // unfrozen and in a cutscene, UpdateAnimationVariables can therefore run two or three
        // times in one frame.
        if (!GameManager.Paused() && FreezeTime <= 0)
        {
            ActionUpdate();
            if (HasAnimation)
            {
                UpdateAnimationVariables();
            }
            damaged -= Time.deltaTime;
        }
        if (GameManager.InCutscene)
        {
            CutsceneUpdate();
            if (HasAnimation)
            {
                UpdateAnimationVariables();
            }
        }
        if (GameManager.InDialogue) {
            if (HasAnimation)
            {
                UpdateAnimationVariables();
            }
        }
        if (FreezeTime > 0)
        {
            FreezeTime -= Time.deltaTime;
        }
    }

    public virtual void FixedUpdate()
    {

    }

    public virtual void ActionUpdate()
    {
        
    }

    public virtual void CutsceneUpdate()
    {

    }

	public virtual void TakeDamage(Damager source)
    {
        if (damaged <= 0f)
        {
            DamageReaction reaction = new DamageReaction();
            // When the array is empty the search is skipped, and the freshly constructed reaction
            // is used as it is.
            if (DamageReactions.Length > 0)
            {
                reaction = FindDamageReaction(source.Type);
            }
            switch (reaction.reaction)
            {
                case (DamageReactionType.NORMALDAMAGE)://normal damage
                    HP.decrease(source.Damage * GetDamageReductionRate());
                    break;
                case (DamageReactionType.STUN)://stun
                    HP.decrease(source.Damage * GetDamageReductionRate());
                    break;
                // Uses a fixed multiplier of 4 instead of GetDamageReductionRate, so 5 damage
                // removes 20 HP.
                case (DamageReactionType.WEAK)://take extra damage 
                    HP.decrease(source.Damage * 4f);
                    break;
                case (DamageReactionType.IMMUNE)://immune
                    // Returning here also skips the invincibility window, so an immune hit leaves
                    // damaged unchanged.
                    return;//you dont apply knockback if you are immune say
            }
            damaged = DamagedInvinceTime;
            if (HP.empty())
            {
                gameObject.SendMessage("Destruction");
            }
            ApplyKnockback(source.KnockbackDirection);
        }
    }

    public virtual float GetDamageReductionRate()
    {
        //should be overridden by child calsses
        return 1f;
    }

    /// <summary>
    /// Returns the first entry whose type matches, so duplicates after it are ignored. If none
    /// match, it returns a NORMALDAMAGE reaction for t, so unlisted damage types take normal
    /// damage.
    /// </summary>
    public DamageReaction FindDamageReaction(DamageTypes t)
    {
        DamageReaction result = new DamageReaction();
        result.reaction = DamageReactionType.NORMALDAMAGE;
        result.type = t;
        foreach (DamageReaction d in DamageReactions)
        {
            if (d.type == t)
            {
                result = d;
                return result;
            }
        }
        return result;
    }

    /// <summary>
    /// Plain numeric path: applies the reduction rate, but does no reaction lookup and no
    /// knockback, and calls Destruction directly rather than through SendMessage.
    /// </summary>
    public virtual void TakeDamage(float dmg)
    {
        if (damaged <= 0f)
        {
            damaged = DamagedInvinceTime;
            HP.decrease(dmg * GetDamageReductionRate());
            if (HP.empty())
            {
                Destruction();
            }
        }
    }

    public virtual void Stun()
    {
        //Virtual Function to be changed by children
    }

    public void ApplyKnockback(Vector3 direction)
    {
        // Adds the new push to any knockback still pending and caps the sum at MAX_KNOCKBACK. With
        // a cap of 10, existing (6,0,0) plus (6,0,0) gives (10,0,0).
        Knockback = Vector3.ClampMagnitude((Knockback + direction), MAX_KNOCKBACK);
        if (!isGrounded && hasGravity)
        {
            // While airborne, the vertical part of the knockback becomes vertical speed with its
            // sign flipped.
            verticalSpeed = -Knockback.y;
        }
        if (hasGravity)
        {
            // With gravity, the y component is then removed so that verticalSpeed alone carries
            // vertical motion. A grounded object loses it entirely.
            Knockback = new Vector3(Knockback.x, 0f, Knockback.z);
        }
    }

    public virtual void Destruction()
    {
        Camera.main.SendMessage("Kickback", (Camera.main.transform.position - transform.position).normalized * -DeathKickback);
        Instantiate(DeathEffect, transform.position + GetCenterOffset(), transform.rotation);
        Destroy(gameObject);
    }

	public void Freeze(float time)
    {
        FreezeTime = time;
    }

    public bool isDamaged()
    {
        return damaged > 0f;
    }

    public virtual void UpdateAnimationVariables()
    {
        //virtual function to be overridden by child classes
    }

    public virtual void SetAnimation(string AnimName)
    {
        // Looks up the Animator on every call. When neither this object nor any child has one, the
        // call does nothing.
        Animator anim = GetComponentInChildren<Animator>();
        if(anim != null)
        {
            anim.Play(AnimName);
        }
    }

    public void Scrape()
    {
        if(SlideEffect != null)
        {
            Instantiate(SlideEffect, transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Offset from the pivot to the visual center, used to place the death effect. It is zero
    /// unless a subclass overrides it.
    /// </summary>
    public virtual Vector3 GetCenterOffset()
    {
        return Vector3.zero;
    }

    public virtual Vector3 GetCombinedMovement()
    {
        return Vector3.zero;
    }
}
