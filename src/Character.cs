/*
 * Moves and manages a game character through a CharacterController. Each ActionUpdate, while the
 * character is triggered, runs UpdateMovement, then UpdateStatusEffects, then SetAnimation.
 * UpdateMovement combines walking, knockback, slide, dash, movement envelopes and vertical speed
 * into one controller.Move call per frame. Collision callbacks fired during that Move set the wall
 * state and bend walking and dashing along walls. The StatusEffects list is shared state: speed,
 * fall, dash and damage multipliers are products over it. The class also handles pickups and
 * items, interaction and throwing, aiming, and the destruction flow, including a cutscene
 * hand-off.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class Character : ObjectBase {

	/// <summary>
	/// When true and Spawner is set, Start instantiates Spawner at this position and sends it
	/// SetSource with this transform.
	/// </summary>
	public bool Respawn = true;
	/// <summary>
	/// While false, ActionUpdate returns at once. TriggerActivate sets it and starts FightMusic;
	/// Start starts the music if it is already true.
	/// </summary>
	public bool triggered = true;

    [Header("Character Settings")]
    public string DisplayName;
    public Vector3 CenterOffset;
    public Transform Spawner;
	public bool isPlayer;
	public bool isBoss;
	public bool hasCutscene;
	public bool hasAchievement;
	public string AchievementTag;
	public Cutscene CutsceneObject;
    public AudioClip FightMusic;

    /// <summary>
    /// Cached in Start and null-checked for footsteps and landing; the other sounds fetch the
    /// AudioSource with GetComponent at call time.
    /// </summary>
    private AudioSource audioSource;
    
    [Header("Movement Variables")]
	public float MOVE_MAX_SPEED;
	public float AIR_MAX_SPEED;

	/// <summary>
	/// Grounded or climbing characters use MOV_ACC and MOV_FRIC; airborne ones use AIR_ACC and
	/// AIR_FRIC (see GetCurrentAcceleration and GetCurrentFriction).
	/// </summary>
	public float MOV_ACC = 1f;
	public float MOV_FRIC = 1f;
	public float AIR_ACC = 0.2f;
	public float AIR_FRIC;

	[HideInInspector]
	public float ROT_MAX_SPEED = 16;
	/// <summary>
	/// ROT_FRIC pulls rotationSpeed toward zero each frame without letting it cross zero.
	/// </summary>
	public float ROT_ACC;
	public float ROT_FRIC;

    public AudioClip FootstepSound;
    /// <summary>
    /// Counts down while walking on ground and plays a step at zero. The footstep branches only run
    /// while it is zero or above.
    /// </summary>
    protected float FootstepTimer;
    public float FootstepRate = 0.5f;

	private float OldY;
    [HideInInspector]
	public bool climbing;
	[HideInInspector]
	public Vector3 WalkMovement = Vector3.zero;
	[HideInInspector]
	public Vector3 PlatformMovement = Vector3.zero;

	/// <summary>
	/// Each envelope adds its GetDirection every frame until its UpdateEnvelope returns false; Bash
	/// clears them all.
	/// </summary>
	private List<MovementEnvelope> Envelopes = new List<MovementEnvelope>();

	public LayerMask SolidLayers;
	/// <summary>
	/// A bitmask tested against the hit object's layer; collisions with these layers are skipped in
	/// OnControllerColliderHit.
	/// </summary>
	public LayerMask IgnoreLayers;

    public SpriteAnimator animator;
    public Animator Anim;
	
	[HideInInspector]
	public float rotationSpeed;
	[HideInInspector]
	public float pitchSpeed;
	[HideInInspector]
	public float rollSpeed;
	
	
	[Header("Jumping Variables")]
	public bool canJump = true;
	public bool variableJumpHeight = true;
	
	[HideInInspector]
	public float JumpForceTimer;
	public float JumpForce = 20f;
	
	public float JUMP_FORCE_TIME = 10f;
	public float DOUBLE_JUMP_FORCE_TIME = 10f;
	
	public bool CAN_DOUBLE_JUMP;
	[HideInInspector]
	public bool doubleJumpUsed;
	public float doubleJumpForce = 30f;
	
	public AudioClip JumpSfx;
	public AudioClip LandSfx;
	
	[HideInInspector]
	public float CoyoteTimer;
	public float CoyoteTime = 0.15f;
	
	[HideInInspector]
	public RaycastHit wallCollision;
	[HideInInspector]
	public Vector3 wallNormal;
	public bool CanWallJump = true;
	public float WallGrav;
	public float MaxWallFallSpeed;
	public float wallJumpForwardForce = 40f;
	/// <summary>
	/// Used as the ray length in AgainstWall(dir). Scaling the ray direction by it does not change
	/// the distance checked.
	/// </summary>
	public float wallJumpDistance = 2f;
	
	[HideInInspector]
	public Transform cam;

	public bool ResetFallSpeedOnTouchWall = true;

	[Header("Interactive Object")]
	public Transform interactHitbox;
	public Transform GrabPoint;
	public Vector3 GrabOffset;

	public float interactiveHitboxDistance = 1;

	/// <summary>
	/// Multiplies the speed cap while Holding, e.g. MOVE_MAX_SPEED 10 gives 7.
	/// </summary>
	public float HoldingSpeedModifier = 0.7f;

	protected bool Holding;
	protected Transform HoldingObject;
	public float ThrowForce = 200;

	/// <summary>
	/// Cleared in FixedUpdate and LateUpdate, so it is true only if OnInteractCollide ran since the
	/// last clear; Interact needs it.
	/// </summary>
	public bool onInteractive;

	[HideInInspector]
	private InteractiveObject CurrentInteractive;
	[HideInInspector]
	public string hoverText = string.Empty;


	[HideInInspector]
	public Transform currentTarget;
	[Header("Targetting Variables")]
	public float maxDistance = 100;
	public float angleRange = 0.2f;
	public Transform AttackSource;
	public bool AttackTowardsSoftTarget = true;
	public bool AttackTowardsHardTarget = true;
	public bool attackTowardsCamera = true;
    
    [Header("Pathfinding Variables")]
	[HideInInspector]
	public int currentWaypoint;
	public bool pathfinding;
	public float nextWaypointDistance = 0.5f;
	public Vector3 PathfindingTarget = new Vector3();
    
    [Header("Dashing Variables")]
	[HideInInspector]
	public bool InAction;
	public float DashForce = 40f;
	[HideInInspector]
	public Vector3 DashVector = new Vector3();
	/// <summary>
	/// Length of the dash's active phase. Once it runs out, DashVector decays by DashFriction until
	/// EndDash.
	/// </summary>
	private float DashTimer;
	public float DashTime = 0.5f;
	public float DashJumpForce;
	public float DashFriction = 200;
	public bool LookTowardsDash = true;
	/// <summary>
	/// When false, gravity is turned off during the active phase and restored afterwards.
	/// </summary>
	public bool DashGravity = true;
	public GameObject DashEffect;
	/// <summary>
	/// Layer restored after a dash or after stopIgnoreRaycast. Start and ignoreRaycast both
	/// overwrite it with the current layer.
	/// </summary>
	private int oldLayer;
	


	/// <summary>
	/// Rotation at the end of the previous ActionUpdate; UpdateDash rotates DashVector by the turn
	/// made since then.
	/// </summary>
	private Quaternion OldAngle;

	//AI Variables
	[HideInInspector]
	public CharacterController controller;
	public NavMeshAgent agent;
	[HideInInspector]
	public bool Falling;

	private bool inMysteriousPlace;
	public Vector3 MysteriousPlaceResetLocation;

	[HideInInspector]
	public int JustHitWall;

	public Transform StunEffect;

	public AudioClip DashSound;
	public AudioClip FallNoDamageSound;
	public AudioClip FallDamageSound;
	

    //Held Items
	public Meter ammo = new Meter(10, 10);
	/// <summary>
	/// Indexed by a KEY power-up's Amount cast to int.
	/// </summary>
	public int[] keys = new int[10];
	public List<StatusEffect> StatusEffects = new List<StatusEffect>();

	public Meter Energy = new Meter(100);
	public int HungerLevel = 20;
    
    [HideInInspector]
    public float DestructionTimer = -1;
    
    

	public override void Start(){
        oldLayer = gameObject.layer;
        controller = gameObject.GetComponent<CharacterController>();
        agent = gameObject.GetComponent<NavMeshAgent>();
        if(Anim == null){
            Anim = gameObject.GetComponentInChildren<Animator>();
        }
        OldAngle = transform.rotation;
        audioSource = gameObject.GetComponent<AudioSource>();
        // Resets the global time scale whenever any Character starts.
        Time.timeScale = 1;
        if(triggered && FightMusic != null){
            Camera.main.GetComponent<CameraBase>().ChangeMusic(FightMusic, 1);
        }
        if(Respawn && Spawner != null){
            Transform spawnerObject = Instantiate(Spawner, transform.position, Quaternion.identity);
            spawnerObject.SendMessage("SetSource", transform);
        }
        
        aiController = gameObject.GetComponent<AIController>();
        feedbackEffects = gameObject.GetComponent<FeedbackEffects>();

	}
    
    public override void ActionUpdate(){
        if(!triggered){
            return;
        }
        base.ActionUpdate();
        
        
        // Feeds the boss bar a fraction, e.g. HP 30 of 120 gives 0.25. The fight counts as running
        // while HP is above zero.
        if(isBoss){
			BossHealthManager.SetBoss(HP.currentValue / HP.baseValue, DisplayName);
            GameManager.InBossFight = HP.currentValue > 0;
        }
        // In regular play the controller moves the character and the agent is off. CutsceneUpdate
        // does the reverse and disables the controller.
        if(agent != null){
            agent.enabled = false;
        }
        controller.enabled = true;
        
        if(DestructionTimer > 0){
            DestructionTimer -= Time.deltaTime;
            if(DestructionTimer <= 0){
                DestructionTimer = 1;
                gameObject.SendMessage("Destruction");
            }
        }
        
        // OldAngle is stored after these calls, so the next UpdateDash sees exactly one frame of
        // rotation.
        UpdateMovement();
        UpdateStatusEffects();
        SetAnimation();
        
        OldAngle = transform.rotation;     
    }


	public virtual void UpdateStatusEffects(){
		// Removal waits for a second list because removing from a List inside its own foreach
		// throws InvalidOperationException.
		List<StatusEffect> RemovalList = new List<StatusEffect>();
		int hallucinationLevel = 0;
		foreach(StatusEffect i in StatusEffects){
			bool ended = i.Update();
			// Only hallucinations still running add to the level. Energy drain is applied as
			// Amount per second, including on an effect's final frame.
			if(i.type == EffectType.HALLUCINATION && !ended){
				hallucinationLevel += (int)i.Amount;
			}
			if(i.type == EffectType.ENERGY_DRAIN){
				Energy.decrease(i.Amount * Time.deltaTime);
			}
			if(ended){
				RemovalList.Add(i);
			}
		}
		foreach(StatusEffect i in RemovalList){
			StatusEffects.Remove(i);
		}
		// Only the player writes the global hallucination level. A player with no active
		// hallucination sets it back to 0.
		if(isPlayer) HallucinationManager.HallucinationLevel = hallucinationLevel;
	}

	/// <summary>
	/// Product of matching Amounts, and 1 when none match, e.g. 1.5 and 2 give 3. GetSpeedMult,
	/// GetFallMult, GetMult and GetDamageReductionRate compute the same product for one effect type
	/// each.
	/// </summary>
	public float GetStatusEffectMultiplier(EffectType effect){
		float mult = 1;
		foreach(StatusEffect i in StatusEffects){
			if(i.type == effect){
				mult *= i.Amount;
			}
		}
		return mult;
	}
	/// <summary>
	/// Sum of matching Amounts, and 0 when none match.
	/// </summary>
	public float GetStatusEffectAdditive(EffectType effect){
		float sum = 0;
		foreach(StatusEffect i in StatusEffects){
			if(i.type == effect){
				sum += i.Amount;
			}
		}
		return sum;
	}



	public override void FixedUpdate(){
		onInteractive = false;
    }
    
    public void UpdateMovement () {
        
        //Friction
		WalkMovement = WalkMovement.normalized * Mathf.Max(WalkMovement.magnitude - GetCurrentFriction() * Time.deltaTime, 0);
        
		if(rotationSpeed < 0){
			rotationSpeed = Mathf.Min(rotationSpeed + ROT_FRIC * Time.deltaTime, 0);
		}else if(rotationSpeed > 0){
			rotationSpeed = Mathf.Max(rotationSpeed - ROT_FRIC * Time.deltaTime, 0);
		}

		// Grounded characters keep the flag as it is. Airborne ones lose it once the wall is more
		// than wallJumpDistance away.
		if(againstWall && !isGrounded){
			againstWall = AgainstWall(-wallNormal * wallJumpDistance);
		}
   
				//Gravity
		if(hasGravity){
			// Positive verticalSpeed means downward, because the move uses -verticalSpeed along
			// transform.up. GetGravity returns WallGrav while against a wall.
			verticalSpeed = verticalSpeed + GetGravity() * Time.deltaTime;
		}

		// A grounded fall speed is pinned at 10, so the controller keeps pressing into the floor
		// without the speed building up.
		if(controller.isGrounded && verticalSpeed > 0){
			verticalSpeed = 10;
		}
		
		if(!InAction){
			// SPEED_MULT scales the applied displacement here and also the cap in
			// GetCurrentMaxSpeed.
			CurrentMovement = WalkMovement * Time.deltaTime*GetSpeedMult() + Knockback*Time.deltaTime + Slide*Time.deltaTime;
			transform.Rotate(new Vector3(0, rotationSpeed * Time.deltaTime, 0));
		}else{
			CurrentMovement = (DashVector + Knockback) * Time.deltaTime;
            if(DashTimer > 0 || DashVector.magnitude > 0){
                UpdateDash();
            }
        }

		bool wasAgainstWall = againstWall;

		// Move the character
		if(Envelopes.Count > 0){
			// Walking backwards lets RemoveAt drop finished envelopes without skipping the next
			// one. A finished envelope still adds its direction this frame.
			for(int i = Envelopes.Count-1; i >= 0; i--){
				CurrentMovement += Envelopes[i].GetDirection() * Time.deltaTime;
                if(!Envelopes[i].UpdateEnvelope()){
                    Envelopes.RemoveAt(i);
                }
			}
		}
        
        if(!isGrounded){
			// Signed sum, so rising (negative verticalSpeed) subtracts from the distance that land
			// later measures. It uses isGrounded from the previous frame.
			FallDistance += verticalSpeed*Time.deltaTime;
		}
		
		if(isGrounded){
			// Presses a grounded controller down by its step offset, so moving off a step or down
			// a slope keeps it on the ground.
			CurrentMovement += new Vector3(0, -controller.stepOffset, 0);
		}
		Vector3 movement = CurrentMovement + transform.up*(-verticalSpeed)*Time.deltaTime;
		controller.Move(movement);

		// The move's wall hits set againstWall, so a first airborne wall contact shows after it.
		if(!wasAgainstWall && againstWall && !isGrounded){
			SetVerticalSpeed(0);
		}




		// With FootstepRate 0.5, a grounded character that keeps walking plays a step every half
		// second.
		if(WalkMovement.magnitude > 0 || (agent != null && agent.velocity.magnitude > 0 && agent.enabled)){
			if(isGrounded && !bypassFootsteps && FootstepTimer >= 0){
				FootstepTimer -= Time.deltaTime;
				if(FootstepTimer <= 0){
					if(FootstepSound != null && audioSource != null){
						
	                	audioSource.PlayOneShot(FootstepSound);
	                }else{
	                    FootstepTimer = -1;    
	                }
					FootstepTimer = FootstepRate;
				}
			}
		}

		bool wasGround = isGrounded;
		isGrounded = IsGrounded();

		// land runs only on the frame the character goes from air to ground.
		if(!wasGround && isGrounded){
			land();
		}
		// A ground jump stays possible for CoyoteTime seconds after leaving the ground.
		if(isGrounded){
			CoyoteTimer = CoyoteTime;
		}else{
			CoyoteTimer -= Time.deltaTime;
		}

        // Knockback and slide lose KNOCKBACK_FRIC and SLIDE_FRIC per second, clamped at zero.
        Knockback = Knockback.normalized * Mathf.Max(0, Knockback.magnitude - KNOCKBACK_FRIC * Time.deltaTime); 
		Slide = Slide.normalized * Mathf.Max(0, Slide.magnitude - SLIDE_FRIC * Time.deltaTime);

		if(interactHitbox != null){
			// Keeps the interaction hitbox interactiveHitboxDistance in front of the character.
			interactHitbox.position = transform.position + transform.forward * interactiveHitboxDistance;
		}

		if(JustHitWall > 0){
			JustHitWall -= 1;
		}
	}

	public void Bash(){
		Envelopes.RemoveRange(0, Envelopes.Count);
	}

    public float GetSpeedMult(){
		float mult = 1;
		foreach(StatusEffect e in StatusEffects){
			if(e.type == EffectType.SPEED_MULT){
				mult *= e.Amount;
			}
		}
		return mult;
    }

	public float GetFallMult(){
		float mult = 1;
		foreach(StatusEffect e in StatusEffects){
			if(e.type == EffectType.IMPROVED_FALL){
				mult *= e.Amount;
			}
		}
		return mult;
    }

	public float GetMult(EffectType type){
		float mult = 1;
		foreach(StatusEffect e in StatusEffects){
			if(e.type == type){
				mult *= e.Amount;
			}
		}
		return mult;
    }

	public override void CutsceneUpdate(){
		
        controller.enabled = false;
		// With the controller off, footsteps follow the NavMeshAgent's velocity instead of
		// WalkMovement.
		if(agent != null && agent.velocity.magnitude > 0 && agent.enabled && !bypassFootsteps && FootstepTimer >= 0){
			FootstepTimer -= Time.deltaTime;
			if(FootstepTimer <= 0){
				AudioSource source = gameObject.GetComponent<AudioSource>();
				if(FootstepSound != null && source != null){
					
                	source.PlayOneShot(FootstepSound);
                }else{
                    FootstepTimer = -1;    
                }
				FootstepTimer = FootstepRate;
			}
		}

    }
    
    
    public virtual void land(){
		if(audioSource != null && LandSfx != null){
			audioSource.PlayOneShot(LandSfx);
		}
		
		// IMPROVED_FALL scales both the threshold and the rate, and -1 disables the check. E.g.
		// SAFE 10, rate 5, multiplier 1, fall 22 gives 1 + floor(12/5) = 3 damage.
		if(FallDistance > (SAFE_FALLING_DISTANCE * GetFallMult()) && SAFE_FALLING_DISTANCE != -1){
			gameObject.SendMessage("TakeDamage", 1 + Mathf.Floor((FallDistance - (SAFE_FALLING_DISTANCE * GetFallMult()))/ (FALLING_DAMAGE_RATE * GetFallMult())));
			if(FallDamageSound != null){
				GetComponent<AudioSource>().PlayOneShot(FallDamageSound);
			}
		}
		// A long fall that leaves HP above empty freezes the character for LAND_STOP_TIME, plays
		// LandAnimation and stops walking.
		if(FallDistance > (FALLING_STOP_DISTANCE * GetFallMult()) && FALLING_STOP_DISTANCE != -1 && !HP.empty()){
			Freeze(LAND_STOP_TIME);
			SetAnimation(LandAnimation);
			if(FallNoDamageSound != null){
				GetComponent<AudioSource>().PlayOneShot(FallNoDamageSound);
			}
			WalkMovement = Vector3.zero;
		}
		// Reset on each landing so the next fall is measured from zero.
		FallDistance = 0;
		
	}

	public virtual void CheckPathfinding(){
		if(GetComponent<NavMeshAgent>() == null){
			return;
		}
		// Uses a fixed 0.5 rather than nextWaypointDistance.
		if(GetComponent<NavMeshAgent>().remainingDistance < 0.5f){
			pathfinding = false;
		}
	}


	public virtual void LateUpdate(){
        onInteractive = false;
		
		
	}

	public override void TakeDamage(Damager source){
        base.TakeDamage(source);
    }

	public void UpdateDash(){
		InAction = true;
		// Moves the character to layer 0 for the dash; oldLayer is restored when the active phase
		// ends or a head-on wall hit cancels it.
		gameObject.layer = 0;
		Quaternion angleDif = Quaternion.Inverse(OldAngle) * transform.rotation;
		DashTimer -= Time.deltaTime;
		
		WalkMovement = Vector3.zero;

		if(LookTowardsDash){
			LookInDirection(DashVector);
		}
		// In decay the vector loses DashFriction times deltaTime once, and twice on ground with
		// SlideEffect spawned. E.g. 40, friction 200, deltaTime 0.02 gives 36 in air and 32 on
		// ground.
		if(DashTimer <= 0){
			gameObject.layer = oldLayer;
			float dashMag = DashVector.magnitude; 
			if(!DashGravity){
				hasGravity = true;
			}
			dashMag -= DashFriction * Time.deltaTime;
			if(dashMag > 0){
				if(isGrounded){
					if(SlideEffect != null){
						Instantiate(SlideEffect, transform.position, Quaternion.identity);
					}
					dashMag -= DashFriction * Time.deltaTime;
				}
			}
			if(dashMag > 0){
				DashVector = DashVector.normalized * dashMag;
				DashVector = angleDif * DashVector;
			}else{
				EndDash();
			}
            
		}else{
			// Assumes DashEffect is assigned.
			DashEffect.transform.LookAt(DashEffect.transform.position + DashVector);
			DashEffect.SetActive(true);
			DashVector = angleDif * DashVector;
			if(!DashGravity){
				hasGravity = false;
				// With gravity off, verticalSpeed can only stay at or below zero (no downward
				// motion), while an upward hop still decays toward zero.
				verticalSpeed = Mathf.Min(0, verticalSpeed + GRAVITY * Time.deltaTime);
			}
		}
	}

	public virtual void EndDash(){
		InAction = false;
		if(!DashGravity){
			hasGravity = true;
		}
		DashVector = Vector3.zero;
	}

	public override float GetDamageReductionRate(){
		float mult = 1;
		foreach(StatusEffect effect in StatusEffects){
			if(effect.type == EffectType.DAMAGE_MULT){
				mult *= effect.Amount;
			}
		}
		return mult;
	}
	
	public virtual void StartDash(Vector3 dir){
		// Starts only from the ground, outside another action and unfrozen.
		if(!InAction && FreezeTime <= 0 && isGrounded){
            damaged = DashTime;
			if(isGrounded){
				// Negative verticalSpeed gives the dash an upward hop of DashJumpForce.
				verticalSpeed = -DashJumpForce;
			}
			DashTimer = DashTime;
			if(DashSound != null){
				GetComponent<AudioSource>().PlayOneShot(DashSound);
			}
			GetComponentInChildren<Animator>().Play("Dash");
			if(dir.magnitude==0){
				dir = transform.forward;
			}
			// A zero direction falls back to forward. E.g. DashForce 40 with one DASH_MULT of 1.5
			// gives 60.
			DashVector = dir.normalized*GetDashForce();
			InAction = true;
			
		}
	}
    
    /*****************************************************************/
    /* COLLIDER FUNCTIONS */
    /*****************************************************************/
    public virtual void OnControllerColliderHit(ControllerColliderHit hit) {

		// Tests the hit object's layer bit against the IgnoreLayers mask.
		if((IgnoreLayers & (1 << hit.gameObject.layer)) != 0){
            return;
        }


        // A wall is a surface whose horizontal normal exceeds 1.02 times its vertical part, just
        // steeper than 45 degrees.
        Vector2 normal = new Vector2(hit.normal.normalized.x, hit.normal.normalized.z);
		if(normal.magnitude > Mathf.Abs(hit.normal.normalized.y) * 1.02f){
            // Skips contacts where the move points mostly away from the surface (dot at least
            // 0.8).
            if(Vector3.Dot(hit.moveDirection.normalized, hit.normal) < 0.8){
				wallNormal = hit.normal;
				againstWall = true;
				// Push strength comes from walking speed, or from dash speed while the dash is
				// active.
				var pushvector = new Vector3(wallNormal.x, 0, wallNormal.z) * WalkMovement.magnitude;
				if(DashTimer > 0){
					pushvector = new Vector3(wallNormal.x, 0, wallNormal.z) * DashVector.magnitude;
				}
               
               if(hit.moveDirection.y != 0){ //Slide along wall if hit while falling for improved movement
                    Slide = new Vector3(hit.normal.x, 0, hit.normal.z) * SLIDE_AMT;
					Scrape();
               }else{
                	gameObject.SendMessage("HitWall", pushvector);
               }
			   
				// Objects tagged Rigidbody are expected to carry a Rigidbody component.
				if(hit.collider.tag == "Rigidbody"){
					hit.collider.gameObject.GetComponent<Rigidbody>().AddForce(hit.normal * WalkMovement.magnitude);
				}
				return;
			}
        }else if(normal.magnitude < Mathf.Abs(hit.normal.normalized.y) * 0.5f && verticalSpeed < 0){
            verticalSpeed = 0;
        }

        // Passes PlatformMovement on through SetInheritedMovement.
        if(hit.gameObject.tag == "MovingPlatform"){
            gameObject.SendMessage("SetInheritedMovement", PlatformMovement);
        }


    }
	
	void HitWall (Vector3 force){
		// Removes the walking part that points into the wall. E.g. WalkMovement (5,0,0) against a
		// normal (-1,0,0) becomes zero; a glancing hit keeps the part along the wall.
		WalkMovement += Vector3.Dot(WalkMovement.normalized, -force.normalized) * WalkMovement.magnitude * force.normalized;
		JustHitWall = 2;



			if(DashTimer > 0){
				// A dash within about 32 degrees of head-on is cancelled with knockback 20
				// backwards, a wobble and the Idle animation. Otherwise the dash is redirected
				// along the wall.
				if(Vector3.Dot(force.normalized, DashVector.normalized) < -0.85f){
					InAction = false;
					if(!DashGravity){
						hasGravity = true;
					}
					DashTimer = 0;
					InAction = false;
					gameObject.layer = oldLayer;
					Knockback = -DashVector.normalized * 20;
					gameObject.SendMessage("Wobble", 0.5f);
					GetComponentInChildren<Animator>().Play("Idle");
					DashVector = Vector3.zero;
				}else{
					DashVector += Vector3.Dot(DashVector.normalized, -force.normalized) * DashVector.magnitude * force.normalized;
				}
			}
	}
	
	/// <summary>
	/// Movement is blocked by an attack that freezes movement, an active dash, or FreezeTime.
	/// </summary>
	public virtual bool CanAct(){
		WeaponBase weapon = GetComponent<WeaponBase>();
		if(weapon != null && weapon.AttackInProgress()){
			if(weapon.CurrentAttack.FreezeMovement){
				return false;
			}
		}
		if(InAction || FreezeTime > 0){
			return false;
		}
		return true;
	}

    public bool IsGrounded()
    {
		// In cutscenes the controller is disabled, so agent-driven characters are reported as
		// grounded.
		if(GameManager.InCutscene){
			if(agent != null){
				return true;
			}
		}
        return gameObject.GetComponent<CharacterController>().isGrounded;
    }
    
    public bool AgainstWall(Vector3 dir)
    {
		// Casts from the transform's pivot against SolidLayers only and stores the hit in
		// wallCollision.
		return Physics.Raycast(transform.position, dir, out wallCollision, wallJumpDistance, SolidLayers.value);
    }

	public bool AgainstWall(Vector3 dir, float distance)
    {
		return Physics.Raycast(transform.position, dir, out wallCollision, distance, SolidLayers.value);
    }
	
	public float GetGravity(){
		if(againstWall){
			return WallGrav;
		}
		return GRAVITY;
	}

    public virtual float GetCurrentAcceleration(){
		if(isGrounded || climbing){
            return MOV_ACC;
    	}
    	return AIR_ACC;
    }

	public virtual float GetCurrentFriction(){
    	if(isGrounded || climbing){
            return MOV_FRIC;
    	}
    	return AIR_FRIC;
    }

	/// <summary>
	/// E.g. MOVE_MAX_SPEED 10, holding with modifier 0.7, SPEED_MULT 1.5 gives 10.5.
	/// </summary>
	public virtual float GetCurrentMaxSpeed(){
		float max;
		if(!isGrounded){
			max = AIR_MAX_SPEED;
		}else{
			max = MOVE_MAX_SPEED;
		}
		if(Holding){
			max *= HoldingSpeedModifier;
		}
		max *= GetMult(EffectType.SPEED_MULT);
        return max;
    }
    
    public float GetMaxVerticalSpeed()
    {
        // Caps falling at MaxWallFallSpeed only while airborne, against a wall and allowed to wall
        // jump.
        if(againstWall && CanWallJump && !isGrounded){
            return MaxWallFallSpeed;
        }
        return MAX_VERTICAL_SPEED;
    }

	public float GetDashForce(){
		return DashForce * GetStatusEffectMultiplier(EffectType.DASH_MULT); 
	}

	
	public void AddForce(Vector3 force){
		WeaponBase weapon = GetComponent<WeaponBase>();
		if(weapon != null && weapon.AttackInProgress()){
			if(weapon.CurrentAttack.FreezeMovement){
				return;
			}
		}
		if(!InAction){
			// The force's magnitude scales the cap and its direction sets the acceleration. The
			// clamp keeps a higher existing speed instead of cutting it: cap 5 and current 8 clamp
			// to 8, so the character can steer but not speed up.
			Vector3 acceleration = force.normalized * GetCurrentAcceleration();
			float maxSpeed = GetCurrentMaxSpeed() * force.magnitude;
			WalkMovement = Vector3.ClampMagnitude(WalkMovement + acceleration*Time.deltaTime, Mathf.Max(maxSpeed, WalkMovement.magnitude));
			
		}
	}

	
	public virtual void SetAnimation(){
         if(animator != null){
            if(WalkMovement.magnitude > 0){
                // Passes a heading in degrees from +x toward +z: moving +x gives 0 and moving +z
                // gives 90.
                animator.setAnim("walk", Mathf.Atan2(-WalkMovement.z, WalkMovement.x) *-180 / Mathf.PI);
            }else{
                animator.setAnim("stand");
            }
        }
    }


   
   
	public void SetMovement(Vector3 movement)
	{
		WalkMovement = movement;
	}

	public void LookTowardsMovement(){
    }

    public void LookInDirection(Vector3 direction){
    	Quaternion oldRot = transform.rotation;
    	transform.LookAt(transform.position + direction); 
        // Each call turns halfway to the target facing, so repeated calls ease into it.
        transform.rotation = Quaternion.Slerp(oldRot, transform.rotation, 0.5f);
    }
   
	public void SetVerticalSpeed(float speed){
        verticalSpeed = speed;
	}
   
	public void OnInteractCollide(InteractiveObject interactive){
		// Ignored while holding, so a held object cannot be swapped for a new interactive.
		if(!Holding){
			onInteractive = true;
			CurrentInteractive = interactive;
			hoverText = interactive.hoverText;
			GameUIController.instance.SetHoverText(hoverText);
		}
	}
	
	public void SetInMysteriousPlace(Vector3 resetLocation){
		inMysteriousPlace = true;
		MysteriousPlaceResetLocation = resetLocation;
	}

	public void SetOutMysteriousPlace(){
		inMysteriousPlace = false;
	}

	public void Interact(){
		// CurrentInteractive is set by OnInteractCollide; the call does nothing while paused or
		// with no fresh contact.
		if(onInteractive && !GameManager.Paused()){
			CurrentInteractive.OnInteract(this);
		}
	}

	public virtual void ApplyItem(ItemBase item){
		foreach(ItemProperty prop in item.Properties){
			ApplyItemProperty(prop);
		}
	}

	public virtual bool ApplyPowerup(PowerUp powerUp){

		switch(powerUp.Type){
			case POWERUPTYPE.HEALTH:
			// Full health or ammo returns false before playing the sound or effect. MAX_HEALTH
			// raises the base and refills.
			if(HP.full()){
				return false;
			}
			HP.increase(powerUp.Amount);
			break;

			case POWERUPTYPE.AMMO:
			if(ammo.full()){
				return false;
			}
			ammo.increase(powerUp.Amount);
			break;

			case POWERUPTYPE.KEY:
			keys[(int)powerUp.Amount] += 1;
			break;

			case POWERUPTYPE.MAX_HEALTH:
			HP.baseValue += powerUp.Amount;
			HP.setToMax();
			break;
		}
		
		if(powerUp.PickUpSound != null){
			GetComponent<AudioSource>().PlayOneShot(powerUp.PickUpSound);
		}

		if(powerUp.PickUpEffect != null){
			Instantiate(powerUp.PickUpEffect, powerUp.gameObject.transform.position, Quaternion.identity);
		}
		return true;
	}

	public virtual void ApplyItemProperty(ItemProperty prop){
		switch(prop.Type){
			case ItemPropertyType.DAMAGE_MULT:
			AddStatusEffect(new StatusEffect(EffectType.DAMAGE_MULT, prop.Value, prop.Duration));
			break;
			case ItemPropertyType.HEALTH:
			HP.increase(prop.Value);
			// A negative HEALTH value that would empty HP is floored to 0.5, so an item never
			// brings HP to zero.
			if(HP.currentValue <= 0){
				HP.currentValue = 0.5f;
			}
			break;
			case ItemPropertyType.ENERGY:
			Energy.increase(prop.Value);
			break;
			case ItemPropertyType.SPEED:
			AddStatusEffect(new StatusEffect(EffectType.SPEED_MULT, prop.Value, prop.Duration));
			break;
			case ItemPropertyType.HALLUCINATIONS:
			GameManager.GiveAchievement("HALLUCINATE");
			AddStatusEffect(new StatusEffect(EffectType.HALLUCINATION, prop.Value, prop.Duration));
			break;
			case ItemPropertyType.IMPROVED_FALL:
			AddStatusEffect(new StatusEffect(EffectType.IMPROVED_FALL, prop.Value, prop.Duration));
			break;
			case ItemPropertyType.DASH_MULT:
			AddStatusEffect(new StatusEffect(EffectType.DASH_MULT, prop.Value, prop.Duration));
			break;
			case ItemPropertyType.ENERGY_DRAIN:
			AddStatusEffect(new StatusEffect(EffectType.ENERGY_DRAIN, prop.Value, prop.Duration));
			break;
			case ItemPropertyType.MAX_HEALTH:
			HP.baseValue += prop.Value;
			// Grants the achievement once the base HP reaches 9 or more.
			if(HP.baseValue >= 9){
				GameManager.GiveAchievement("STARMAN");
			}
			HP.setToMax();
			break;
		}
		return;
	}

	public virtual void AddStatusEffect(StatusEffect Effect){
		bool alreadyPresent = false;
		// An effect of the same type and Amount only extends the existing entry's Duration.
		// Different Amounts stack as separate entries, and hallucinations are added every time.
		// E.g. two SPEED_MULT 1.5 for 10s give one 20s entry.
		if(Effect.type != EffectType.HALLUCINATION){
			foreach(StatusEffect i in StatusEffects){
				if(i.type == Effect.type){
					if(i.Amount == Effect.Amount){
						alreadyPresent = true;
						i.Duration += Effect.Duration;
						return;
					}
				}
			}
		}
		if(!alreadyPresent){
			StatusEffects.Add(Effect);
		}
	}


	public void GetLockOnTarget(){
		Collider[] NearbyObjects = Physics.OverlapSphere(transform.position, maxDistance, 1 << 9);

		currentTarget = null;
		foreach(Collider i in NearbyObjects){
			// Accepts colliders within about 26 degrees of forward (dot above 0.9). The last match
			// in array order wins, not the nearest.
			if(Vector3.Dot((i.transform.position - transform.position).normalized, transform.forward.normalized) > 0.9){
				currentTarget = i.transform;
			}
		}
	}

	public void ignoreRaycast(){
		oldLayer = gameObject.layer;
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		gameObject.layer = 2;
	}

	public void stopIgnoreRaycast(){
		gameObject.layer = oldLayer;
	}

	public void FindPath(Vector3 destination){
		GetComponent<NavMeshAgent>().enabled = true;
		// Warping first starts the agent where the controller left the character. ActionUpdate
		// disables the agent again on its next run.
		GetComponent<NavMeshAgent>().Warp(transform.position);
        GetComponent<NavMeshAgent>().SetDestination(destination);
		GetComponent<NavMeshAgent>().isStopped = false;
	}


	public string GenerateStatusText(){
		string str = string.Empty;
		str+= "Current Status \n";
		str += "HP: " + HP.currentValue + "/" + HP.baseValue + "\n";
		// Energy is shown truncated to an integer, and hungry below HungerLevel.
		str += "Energy: " + (int)Energy.currentValue + "/" + Energy.baseValue + "\n";
		if(Energy.currentValue < HungerLevel){
			str+= "   (hungry)\n";
		}else{
			str += "\n";
		}
		foreach(StatusEffect effect in StatusEffects){
			str += "\n " + effect.GenerateDescription();
		}
		return str;
	}

	public void InitiateAttack(Vector3 Direction){
		WeaponBase weapon = gameObject.GetComponent<WeaponBase>();
		weapon.Attack(Direction);
	}

	public void InitiateAttack(Transform Target){
		WeaponBase weapon = gameObject.GetComponent<WeaponBase>();
		weapon.Attack(Target);
	}

	public void InitiateAttack(){
		WeaponBase weapon = gameObject.GetComponent<WeaponBase>();
		// Aims from AttackSource using the target priority of DetermineShootingDirection.
		weapon.Attack(DetermineShootingDirection(AttackSource.transform.position));
	}

	public void ContinueAttack(){
		WeaponBase weapon = gameObject.GetComponent<WeaponBase>();
		weapon.HoldAttack(DetermineShootingDirection(AttackSource.transform.position));
	}
    
    public override void Destruction(){
        if(FightMusic != null){
            Camera.main.GetComponent<CameraBase>().RevertMusic();
        }
        if(hasAchievement){
            GameManager.GiveAchievement(AchievementTag);
        }
        if(isBoss){
        	GameManager.InBossFight = false;
        }
        
        // Assumes Camera.main also carries a MultiCamera.
        Camera.main.GetComponent<MultiCamera>().Freeze(3f);
        // With a cutscene the object is kept and the cutscene activated instead of running base
        // destruction.
        if(DestructionCleanup()){
            base.Destruction();
        }
    }

	public virtual void Fall(){
    	Falling = true;
    	DestructionTimer = 1;
	}

	public bool DestructionCleanup(){
		bool remove = true;
        if(hasCutscene){
            CutsceneObject.gameObject.SetActive(true);
            remove = false;
        }
        return remove;
	}

	public Vector3 DetermineShootingDirection(Vector3 source){
		
		Vector3 shootingDirection = transform.forward;


		// Priority: hard lock-on, then soft auto-target, then the camera aim point, then forward.
		// Targets turn the character in yaw only. The returned vector is not normalized.
		if(AttackTowardsHardTarget && gameObject.GetComponent<LockOnTarget>().targetting){
			Transform target = gameObject.GetComponent<LockOnTarget>().currentTarget;
			transform.LookAt(target);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			shootingDirection = target.position - source;
		}else if(AttackTowardsSoftTarget && gameObject.GetComponent<AutoTarget>().targetting){
			Transform target = gameObject.GetComponent<AutoTarget>().currentTarget;
			transform.LookAt(target);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
			shootingDirection = target.position - source;
		}else if (attackTowardsCamera){
			shootingDirection = FindCameraAimPoint() - source;
		}else{
			shootingDirection = transform.forward;
		}



		return shootingDirection;
	}

	public Vector3 FindCameraAimPoint(){
		// Hiding this character from raycasts keeps the camera ray from hitting it. A miss falls
		// back to 100 units along the camera's forward.
		ignoreRaycast();
		RaycastHit hit;
		Physics.Raycast(Camera.main.transform.position,Camera.main.transform.forward, out hit, 100);
		stopIgnoreRaycast();

		if(hit.collider != null){
			return hit.point;
		}else{
			return Camera.main.transform.position + Camera.main.transform.forward * 100;
		}
		
		
	}
    
    public override void SetAnimation(string AnimName){
        Anim.Play(AnimName);
    }
    
    public override void UpdateAnimationVariables()
	{ 
		Anim.logWarnings = false;
		// Cutscenes read motion from the agent and force Grounded true.
		if(GameManager.InCutscene){
			if(agent != null){
				Anim.SetFloat("MovementSpeed", agent.velocity.magnitude);
		        Anim.SetFloat("ForwardMovement", Vector3.Dot(transform.forward, agent.velocity.normalized));
		        Anim.SetFloat("LateralMovement", Vector3.Dot(transform.right, agent.velocity.normalized));
			}else{
				Anim.SetFloat("MovementSpeed", 0);
		        Anim.SetFloat("ForwardMovement", 0);
		        Anim.SetFloat("LateralMovement", 0);
			}
	        Anim.SetBool("Grounded", true);
		}else{
			Anim.SetFloat("MovementSpeed", WalkMovement.magnitude);
	        Anim.SetFloat("ForwardMovement", Vector3.Dot(transform.forward, WalkMovement.normalized));
	        Anim.SetFloat("LateralMovement", Vector3.Dot(transform.right, WalkMovement.normalized));
	        Anim.SetFloat("VerticalMovement", verticalSpeed);
	        Anim.SetBool("Grounded", isGrounded);
		}
	}

	public virtual void OnTriggerEnter(Collider other){
    	// Non-players are destroyed at once, even when cleanup activated a cutscene. The player
    	// goes through Fall's one-second timer. Both send Splash with the x and z position.
    	if(other.tag == "Reset" || other.tag == "Pit"){
    		if(hasGravity){
    			if(!isPlayer){
    				DestructionCleanup();
    				Destroy(gameObject);
    			}else{
    				Fall();
    			}
    			other.gameObject.SendMessage("Splash",new Vector2(transform.position.x, transform.position.z));
    		}
    	}
    }

	public void CancelPath(){
        
		GetComponent<NavMeshAgent>().isStopped = true;
		GetComponent<NavMeshAgent>().enabled = false;
	}


	public override void Stun(){
		base.Stun();
		// Bosses go through Destruction. Others leave their visual detached with a paused animator
		// and destroy themselves.
		if(isBoss){
			Destruction();
		}else{
			if(StunEffect != null){
				Instantiate(StunEffect, transform.position, Quaternion.identity);
			}

			VisualObject.SetParent(null);
			VisualObject.GetComponentInChildren<Animator>().speed = 0;
			Destroy(gameObject);
		}
	}


	public void SetHolding(Transform ob){
		HoldingObject = ob;
		Holding = true;
	}

	public void Throw(){
		if(Holding){
			HoldingObject.SendMessage("MakeProjectile", this.transform.forward * ThrowForce);
			SetAnimation("Throw");
			Holding = false;
		}
	}

	public void Throw(Transform target){
		if(Holding){
			// The throw direction runs from the held object to the target, and the object is then
			// placed one unit forward and up from the character.
			HoldingObject.SendMessage("MakeProjectile", (target.position - HoldingObject.position).normalized * ThrowForce);
			Holding = false;
			HoldingObject.transform.position = transform.position + transform.forward + transform.up;
			SetAnimation("Throw");
		}
	}

	public int GetAmmo(AMMOTYPE ammoType){
		// Reads the slot from an Inventory component, or 0 when there is none.
		if(gameObject.GetComponent<Inventory>() != null){
			return gameObject.GetComponent<Inventory>().Ammo[(int)ammoType];
		}
		return 0;
	}

	public void AddEnvelope(MovementEnvelope env){
		Envelopes.Add(env);
	}

	public void TriggerActivate(){
		triggered = true;
        if(FightMusic != null){
            Camera.main.GetComponent<CameraBase>().ChangeMusic(FightMusic, 1);
        }
	}

    public bool IsHolding(){
        return Holding;
    }

	public float SpeedPercentage(){
		return 1;
	}

	public override Vector3 GetCenterOffset(){
		return CenterOffset;
	}

  
}
