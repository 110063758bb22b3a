/*
 * Turns player energy into pistol ammo while ChargeButton is held on Rewired player 0. A held
 * press first runs a short wind-up on ChargeTimer. Each conversion then takes ConversionRate
 * energy for one round, with a repeating charge sound, effect spawns and a shake of the energy
 * bar. Charging keeps the player frozen and the animator in its charge state, and letting go
 * resets the wind-up.
 */
using UnityEngine;
using Rewired;

public class ConvertEnergyToAmmo: MonoBehaviour
{
    public string ChargeButton;
    public Player player;
    public Inventory inv;
    public WeaponSwitcher ws;
    public float EnergyResevoir;

    protected Rewired.Player p;
    public Transform Effect;

    private Animator anim;

    public AudioClip ChargeSound;

    public float ChargeTimer = 0.2f;
    float ChargeTime;
    public float ConversionRate = 0.5f;

    public float MinEnergy = 30;
    public float MaxAmmo = 64;
    public float SoundRate = 0.3f;
    float SoundTimer;

    void Awake()
    {
        this.p = ReInput.players.GetPlayer(0);
    }
	// Use this for initialization
	void Start () {
        player = gameObject.GetComponent<Player>();
        inv = gameObject.GetComponent<Inventory>();
        ws = gameObject.GetComponent<WeaponSwitcher>();
        if (player == null || inv == null)
        {
            // Removes only this component, and not until the frame ends, so the rest of Start
            // still runs.
            Destroy(this);
        }
        anim = GetComponentInChildren<Animator>();
        ChargeTime = ChargeTimer;
    }
	
	// Update is called once per frame
	void Update () {
        // All of these must hold every frame: button held, energy above MinEnergy, pistol slot
        // below MaxAmmo, pistol equipped, Player enabled; failing any counts as a release.
        if (p.GetButton(ChargeButton) && player.Energy.currentValue > MinEnergy && inv.Ammo[0] < MaxAmmo && ws.CurrentGun.AmmoType == AMMOTYPE.PISTOL && player.enabled)
        {
            if (ChargeTimer > 0) //Add a small delay to "wind up" so that people don't make an empty shot
            {
                ChargeTimer -= Time.deltaTime;
            }
            else
            {
                // Counts the seconds held past the wind-up.
                EnergyResevoir += Time.deltaTime;
                //Play sound
                SoundTimer -= Time.deltaTime;
                // SoundTimer starts at zero, so the first charging frame plays the sound, then it
                // repeats every SoundRate seconds.
                if (SoundTimer <= 0)
                {
                    SoundTimer = SoundRate;
                    GetComponent<AudioSource>().PlayOneShot(ChargeSound);
                }
                
                

                if (Effect != null) Instantiate(Effect, transform.position, Quaternion.identity);
                if (EnergyResevoir > ConversionRate)
                {
                    EnergyBar.instance.transform.parent.gameObject.SendMessage("Shake", .3f);
                    player.Energy.decrease(ConversionRate);
                    inv.AddAmmo(AMMOTYPE.PISTOL, 1);
                    EnergyResevoir -= ConversionRate;
                }
            }
            // Refreshed every held frame, wind-up included, so the player stays frozen until about
            // 0.1 s after release.
            player.Freeze(.1f);
            anim.SetBool("Charging", true);
            anim.Play("ChargeWeapon");
        }
        else
        {
            anim.SetBool("Charging", false);
            // Restarts the wind-up so each new press waits again.
            ChargeTimer = ChargeTime;
        }
	}
}
