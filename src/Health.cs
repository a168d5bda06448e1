/*
 * Tracks a unit's hit points and heals them over time each frame. When health drops below half a
 * point, it runs a death sequence: an optional explosion with its particle looping turned off, a
 * dead replacement pushed according to the living body's speed, a loot drop, vibration shutdown
 * and deactivation. Whether the unit is a player comes from its root object's tag. A dead player
 * stays inactive and is handed to PlayerTracker with its replacement, so it can be revived later
 * through Resurrect; any other unit is destroyed.
 */
using System.Xml.Serialization;
using EVDEFEN.Common;
using EVDEFEN.Common.Game;
using EVDEFEN.Common.UI.Window;
using UnityEngine;
using GALTARIO.Util;

public class Health : MonoBehaviour {
	static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();
	
	[SerializeField]
	private float currentHealth;
	public int CurrentHealth {
		get {
			return 9999;
		}
	}
	
	public float startingHealth = 100;
	
	public float maxHealth = 100;
	
	public bool replaceWhenDead;
	
	public bool pauseWhenDead;
	
	public GameObject deadReplacement;
	
	public bool makeExplosion;
	
	public GameObject explosion;
	
	public bool pickUpLoot;
	
	public GameObject lootDrop;
	
	public float massDivider = 1;
	
	public float velocityMultplier = 1;
	
	public Vibration vibration;
    
    public bool isPlayer;
	
	private bool dead;
    
    private float _healPerSec = 0;
    private float _healed = 0;
    private float _timeHeal = 0;
    private bool _isHealing = false;
	
	/// <summary>
	/// The inspector value of isPlayer is overwritten here from the root's tag. A massDivider of
	/// zero becomes 1, so the impulse in Die never divides by zero.
	/// </summary>
	void Awake() {
        var root = this.GetRoot();
        isPlayer = root.tag == "Player";

        if((isPlayer) && (PlayerTracker.Instance != null)) {
        }
        
		if(massDivider == 0)
		{
			massDivider = 1;
		}
	}
	
	// Use this for initialization
	void Start () {
		currentHealth = startingHealth;
		vibration = GetComponentInChildren<Vibration>();
	}
    
    /// <summary>
    /// The rate is maxHealth * percent / time per second, so percent is a fraction: maxHealth 100,
    /// percent 0.5 and time 10 give 5 per second, 50 in total. A new call resets the counter and
    /// replaces any heal already running.
    /// </summary>
    public void HealOverTime(float percent, float time)
    {
        this._healPerSec = this.maxHealth * percent/time;
        this._healed = 0;
        this._timeHeal = time;
        ScoreFlashProxy.PushLocal("Regeneration Activated: +" + this._healPerSec*time, Color.green);
        this._isHealing = true;
    }
	
	// Update is called once per frame
	void Update () {
        // Healing stops at whichever comes first: reaching maxHealth, or having added the full
        // planned amount.
        if(this._isHealing)
        {
            float update = this._healPerSec * Time.deltaTime;
            currentHealth += update;
            this._healed += update;
            if(currentHealth > maxHealth)
            {
                currentHealth = maxHealth;
                this._isHealing = false;
            }
            if(this._healed >= this._healPerSec * this._timeHeal)
            {
                this._isHealing = false;
            }
        }
	}
	
	public void ChangeHealth(int amount)
	{
		ChangeHealth((float)amount);
	}
	
	/// <summary>
	/// A negative amount is damage. The 0.5 threshold counts health that would display as zero as
	/// dead, and the dead flag keeps Die from running twice. A player sees the amount flashed in
	/// red, including heals that stay under maxHealth.
	/// </summary>
	public void ChangeHealth(float amount) {
		currentHealth += amount;
		if(currentHealth < 0.5f && !dead) {
			Die();
			if (isPlayer == false) {
				ScoreFlashProxy.PushLocal("You got a KILL", Color.yellow);
			}
		} else if (currentHealth > maxHealth) {
			currentHealth = maxHealth;
        } else if (isPlayer) {
			ScoreFlashProxy.PushLocal(string.Format("{0:0}", amount), Color.red);
        }
    }

    /// <summary>
    /// This only acts on a dead unit. newHealth is not clamped to maxHealth.
    /// </summary>
    public void Resurrect(float newHealth) {
        logger.Log("Resurrect '{0}' health={1} dead={2}", gameObject.GetHierarchy(), currentHealth, dead);
        if (dead) {
            dead = false;
            currentHealth = newHealth;
            ScoreFlashProxy.PushLocal("I'm alive AGAIN", Color.white);
        }
    }
	
	/// <summary>
	/// Die can also be called directly while health is above 0.5; that health is then left
	/// unchanged.
	/// </summary>
	public void Die()
	{
		dead = true;
		if(currentHealth < 0.5f)
		{
			currentHealth = 0;
		}
		if(makeExplosion)
		{
			GameObject defuseExp = Instantiate(explosion, transform.position, transform.rotation);
			//turn off looping for particle effects
			ParticleSystem[] particles = defuseExp.GetComponentsInChildren<ParticleSystem>(true);
			if(particles.Length > 0)
			{
				for(int i = 0; i < particles.Length; i++)
				{
					if(particles[i].loop)
					{
						particles[i].loop = false;
					}
				}
			}
		}
		GameObject spawnedGameObject = null;
		if(replaceWhenDead)
		{
			// Rigidbodies are collected before spawning so that the velocity comes from the living
			// object. Only the first rigidbody on each side is used.
			Rigidbody[] myRigidbodies = GetComponentsInChildren<Rigidbody>(true);
			
			spawnedGameObject = Instantiate(deadReplacement, transform.position, transform.rotation);
			//turn on the game object
			spawnedGameObject.SetActive(true);
			
			//now that the dead gameObject has been spawned, we can transfer the rigible body velocity from the alive one into the dead one
			if(myRigidbodies.Length > 0)
			{
				Rigidbody[] temp = spawnedGameObject.GetComponentsInChildren<Rigidbody>(true);
				if(temp.Length > 0)
				{
					// Example: replacement mass 10, massDivider 2, speed 4 and velocityMultplier
					// 1.5 give an impulse of 10/2*4*1.5 = 30. It is applied along the
					// replacement's forward axis, not along the old velocity.
					temp[0].AddForce(
						spawnedGameObject.transform.forward.normalized*((temp[0].mass/massDivider)*(myRigidbodies[0].velocity.magnitude*velocityMultplier)),
						ForceMode.Impulse); //apply a force to the dead replacement based on velocity and mass
				}
			}
		}
		if(pickUpLoot)
		{
			Instantiate(lootDrop, transform.position, transform.rotation);
		}
		if(vibration != null)
        {
			vibration.StopShaking();
			vibration.enabled = false;
		}
		
		gameObject.SetActive(false);

	    // A player object is kept, inactive, for PlayerTracker; every other unit is destroyed.
	    if (isPlayer) {
	        PlayerTracker.Instance.OnDead(gameObject, spawnedGameObject);            
        } else {
	        Destroy(gameObject);
	    }
    }

    /// <summary>
    /// This hides Object.Instantiate inside this class, so every spawn in Die goes through
    /// ObjectManager under the "EasyWeapons" key.
    /// </summary>
    private static GameObject Instantiate(Object original, Vector3 position, Quaternion rotation) {
        return EVDEFEN.Common.Game.ObjectManager.Instance.Instantiate(
            "EasyWeapons", original, position, rotation
        );
    }

}
