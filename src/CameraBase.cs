using UnityEngine;

public class CameraBase : MonoBehaviour 
{
	//Basic Camera Variables
	public Transform Target;
	public float FollowDistance = 8;
	public float MaxZoomIn = 5;
	public float MaxZoomOut = 10;
	public float MovementDistanceMod = 3;
	protected string verticalAxis = "Aim Vertical";
	protected string horizontalAxis = "Aim Horizontal";
	public Vector3 CameraCenter = new Vector3( 0, 0, 0 );
	protected Vector3 UnmodifiedRotation= new Vector3( 0, 0, 0 );
	public Vector3 offset;
	public float pitch;
	public Vector3 forwardNormal = new Vector3( 0, 0, 0 );
	protected float sweepSpeed = 40;
	protected float StartFollowDistance;
	
	//Feedback Effect Variables
	protected float PositionShakeMagnitude;
	public float PositionShakeDecay = 7;
	protected float AngleShakeMagnitude;
	public float AngleShakeDecay = 7;
	protected float KickbackAcceleration;
	protected Vector3 KickbackDirection;
	public float KickbackDecay = 14;
	public float FreezeTime;
	
	//Shop Variables
	public Transform Shop;
	public Transform InventoryScreen;
	
	//Music Handling Variables
	float MusicVolume = 1;
	float MusicVolumeDirection;
	float VolumeFadeSpeed = 4;
	protected AudioClip LevelMusic;
	protected AudioClip NewMusic;
	
	//Other Camera Scripting Variables
	public bool AngleLock;
	
	//Update is called every frame
	public virtual void Update ()
	{
		if ( !GameManager.Paused() )
		{
			//Controlling the Global Time Scale for Bullet Time and Freeze Frame
			if ( FreezeTime >= 0 )
			{
				Time.timeScale = 0;
				// Counts frames, not seconds, since Time.deltaTime is zero while timeScale is 0.
				FreezeTime --;
				if ( FreezeTime <= 0 )
					Time.timeScale = 1;
			}
			
			//Very basic dynamic music controls
			AudioSource Music = GetComponent<AudioSource>();
			if ( Music != null )
			{
				//We are fading music out
				if ( MusicVolumeDirection < 0 )
				{
					// Fade rate is speed times VolumeFadeSpeed per second. With speed 1 that is 4
					// per second, so a full fade from 1 to 0 takes about 0.25 seconds.
					MusicVolume = Mathf.Max( MusicVolume + Time.deltaTime * MusicVolumeDirection * VolumeFadeSpeed, 0 );
					Music.volume = MusicVolume;
					if ( MusicVolume <= 0 )
					{
						// The clip is swapped only at silence, then the same fade speed brings it
						// back up.
						Music.clip = NewMusic;
						Music.Play();
						MusicVolumeDirection = 1;
						MusicVolumeDirection = Mathf.Abs( MusicVolumeDirection );
					}
				}
				
				//We are fading music in
				else if ( MusicVolumeDirection > 0 )
				{
					MusicVolume = Mathf.Min( MusicVolume + Time.deltaTime * MusicVolumeDirection * VolumeFadeSpeed, 1 );
					Music.volume = MusicVolume;
					if ( MusicVolume >= 1 )
						MusicVolumeDirection = 0;
				}
			}
		}
	}
	
	//Remember Update and FixedUpdate happen per frame and Late Update Happens after all these have occured a frames-worth of time, very useful for camera
	public virtual void LateUpdate ()
	{
		if ( !GameManager.InCutscene )
			UpdateCamera();
		
		//Visual Juice affects should keep running during a cutscene but not when paused.
		if ( !GameManager.InMenu )
			UpdateFeedbackEffects();
	}

	//We save some things on start of the game for the camera to be able to access
	public virtual void Start ()
	{
		// Requires an AudioSource on this object, unlike Update, which tolerates a missing one.
		LevelMusic = GetComponent<AudioSource>().clip;
		// Kept so ResetDistance can restore the inspector value after SetDistance.
		StartFollowDistance = FollowDistance;
		UnmodifiedRotation = transform.eulerAngles;
		
		//Sets up the player's rotation for camera r-stick aiming
		Player.instance.GetComponent<Player>().ROT_MAX_SPEED = sweepSpeed;
	}
	
	//This should be overridden in the inherited scripts as an update function
	public virtual void UpdateCamera()
	{}
	
	//This updates our different feedback effect variables to control the camera based on them
	public virtual void UpdateFeedbackEffects()
	{
		//We use that remaining Position Shake magnitude to offset the camera's position while we decay it as well before it gets reset to 0
		if ( PositionShakeMagnitude > 0 )
		{
			// Each axis is offset by a random amount in [-m/2, m/2] every frame. Magnitude 1 with
			// decay 7 fades out in about 0.14 seconds.
			transform.position = transform.position + new Vector3( Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2 );
			PositionShakeMagnitude -= Time.deltaTime * PositionShakeDecay;
		}
		
		//We use the remaining Angle Shake magnitude to offset the camera's angle while we decay it as well before it gets reset to 0
		if ( AngleShakeMagnitude > 0 )
		{
			// Stores the pre-shake angles before the random offset is added.
			UnmodifiedRotation = transform.eulerAngles;
			transform.eulerAngles = transform.eulerAngles + new Vector3( Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2 );
			AngleShakeMagnitude -= Time.deltaTime * AngleShakeDecay;
		}
		
		//We push the camera back then accelerate it in the opposite direction and decay it overtime after being damaged / gaining benefit from damaging enemies
		if ( KickbackDirection.magnitude > 0 )
		{
			transform.position = transform.position + KickbackDirection;
			// Length grows while acceleration is positive, then shrinks and is clamped at 0. With
			// a direction of length 7 and decay 14, growth stops after 0.5 seconds.
			KickbackDirection = KickbackDirection.normalized * Mathf.Max( KickbackDirection.magnitude + KickbackAcceleration * Time.deltaTime, 0 );
			KickbackAcceleration -= KickbackDecay * Time.deltaTime;
		}
	}
	
	//We center the camera behind it's target with respect to the input camera angles
	public virtual void CenterCamera(){}
	
	//apply an intended shake to the camera in both directions
	public void Shake( float Magnitude )
	{
		PositionShake( Magnitude );
		AngleShake( Magnitude );
	}
	
	//apply an intended shake to the camera in direciton
	public void PositionShake( float magnitude )
	{
		// Replaces rather than adds to any shake in progress.
		PositionShakeMagnitude = magnitude;
	}
	
	//apply an intended shake to the camera in angle
	public void AngleShake( float magnitude )
	{
		AngleShakeMagnitude = magnitude;
	}
	
	//apply an intended freeze to the camera
	public void Freeze( float time )
	{
		// A freeze already running is not extended or restarted by a new call.
		if ( FreezeTime <= 0 )
		{
			FreezeTime = time;
			Time.timeScale = 0;
		}
	}
	
	//turn off our freeze to respect a user's optoin
	public void TurnOffFreezeTime()
	{
		FreezeTime = -1;
	}
	
	//apply an intended directional blast to the camera
	public void Kickback( Vector3 direction )
	{
		// The initial push is always 0.2 units per frame. The input length only sets how long it
		// keeps growing.
		KickbackDirection = direction.normalized * 0.2f;
		KickbackAcceleration = direction.magnitude;
	}
	
	//adjust our target when nescessary
	public void SetTarget( Transform target )
	{
		Target = target;
	}
	
	//open a shop screen for the given character
	public void CreateShop( GameObject character )
	{
		Transform shop = Instantiate( Shop );
		shop.gameObject.GetComponent<ShopScreen>().SetCharacter( character.GetComponent< Inventory >() );
	}
	
	//adjust our music directly
	public void ChangeMusic( AudioClip music, float speed )
	{
		// Restarts the fade unless this clip is already playing, or a fade-out toward a different
		// clip is pending.
		if ( GetComponent<AudioSource>().clip != music || ( MusicVolumeDirection < 0 && NewMusic != music ) )
		{
			this.NewMusic = music;
			MusicVolumeDirection = -speed;
		}
	}
	
	//adjust our music directly
	public void ChangeLevelMusic( AudioClip music, float speed )
	{
		if ( GetComponent<AudioSource>().clip != music )
		{
			this.NewMusic = music;
			MusicVolumeDirection = -speed;
			// Also becomes the clip that RevertMusic returns to.
			this.LevelMusic = music;
		}
	}
	
	//go back to the music the level originally was initialized with.
	public void RevertMusic()
	{
		NewMusic = LevelMusic;
		MusicVolumeDirection = -1;
	}

	//set a new distance
	public void SetDistance( float Distance )
	{
		FollowDistance = Distance;
	}
	
	//reset our distance
	public void ResetDistance()
	{
		FollowDistance = StartFollowDistance;
	}
}	
