using System;
using EVDEFEN.Common;
using EVDEFEN.Common.Game;
using EVDEFEN.Common.UI.Radar;
using UnityEngine;
using GALTARIO.Util;

[RequireComponent(typeof(NavMeshAgent))]
public class MechNavmeshAi : MonoBehaviour
{
	// walkForward
	private const string animWalkForwardStateName = "walkForward";

	// walkBack
	private const string animWalkBackwardStateName = "walkBack";

	private const string animWalkForwardClipName = "walkForward";
	private const string animWalkBackwardClipName = "walkBackward";
	private int animLayerIndex = 0;

	public string targetTag = "Player";
	public Transform target;

	public string turretTag = "Enemy Ai Turret Position";
	public Transform turret;

	public TurretControlBase turretControl;
	public MechPlayerDetector playerDetector;

	public bool moving = false;
	public bool fleeing = false;

	public float maximumDistance;
	public float minimumDistance;
	public float currentDistance;

	public float targetDeltaDistance;
	public float updateDistance;
	public Vector3 destination;

	public float deathDistance = 0;


	public bool hasPath = false;
	public bool printPath = false;

	public bool printTrace = false;

	public Vector3 steeringTarget;

	public Vector3 desiredVelocity;

	public Vector3 velocity;
	// Velocity is a vector in world space - it is what NavMeshAgent internally wants to move.
	// steeringTarget = A point in world space towards which NavMeshAgent wants to move.
	// desiredVelocity = direction towards steeringTarget: Vector in world space that is pointing towards the next corner with magnitude set to the remaining distance to next corner.

	int frameCount = 0;
	bool toggleState = false;
	NavMeshAgent agent;
	Animator anim;
	bool canWalkForward;
	bool isWalkingForward;
	bool canWalkBackward;
	bool isWalkingBackward;
	int animWalkForwardHash;
	int animWalkBackwardHash;

	
	private static Logger logger = LogManager.GetCurrentClassLogger();
	void Awake()
	{
		// The target is looked up scene-wide by tag, the turret by tag among this mech's own objects.
		if (target == null && !string.IsNullOrEmpty(targetTag))
		{
			GameObject gameTarget = GameObject.FindGameObjectWithTag(targetTag);
			if ( gameTarget != null )
			{
				target = gameTarget.transform;
			}
		}
		if (target == null)
		{
			logger.LogError("Unable to find target to 'follow' for: " + gameObject.name);
			this.enabled = false;
			return;
		}
		
		if (turret == null && !string.IsNullOrEmpty(turretTag))
		{
			GameObject gameTurret = UnityBehaviour.FindGameObjectWithTag(gameObject, turretTag);
			if ( gameTurret != null )
			{
				turret = gameTurret.transform;
			}
		}
		if (turret == null)
		{
			logger.LogError("Unable to find 'turret' for: " + gameObject.name);
			this.enabled = false;
			return;
		}

		turretControl = GetComponent<TurretControlBase>();

		// Only a MechLookAtControl gets the target and turret pushed in. Other TurretControlBase
		// types resolve their own.
		MechLookAtControl mechTurretControl = turretControl as MechLookAtControl;
		if ( mechTurretControl)
		{
			mechTurretControl.Target = target;
			mechTurretControl.Turret = turret;
		}

		playerDetector = GetComponent<MechPlayerDetector>();

		RadarTrackable radarTarget = GetComponent<RadarTrackable>();
		if ( radarTarget == null)
		{
			radarTarget = gameObject.AddComponent<RadarTrackable>();
			radarTarget.Type = RadarObject.ENEMY;
		}

		// Distances derive from the capsule radius when unset. A 0.5 radius gives updateDistance
		// 0.5, minimum 3.5 and maximum 7. With no capsule all three stay 0.
		if ( updateDistance == 0f)
		{
			CapsuleCollider compCollider = GetComponent<CapsuleCollider> ();
			if (compCollider != null) {
				// use the collider as our base size
				updateDistance = compCollider.radius;
			}
		}

		if ( minimumDistance == 0f)
		{
			minimumDistance = updateDistance * 7f;
		}
		if ( maximumDistance == 0 )
		{
			maximumDistance = minimumDistance * 2f;
		}

		agent = GetComponent<NavMeshAgent>();
		if ( agent == null ) {
			logger.LogError("Unable to find 'NavMeshAgent' for: " + gameObject.name);
			this.enabled = false;
			return;
		}

		anim = getAnimator ();
		if (anim == null) {
			logger.LogError("Unable to find 'Animator' for: " + gameObject.name);
			this.enabled = false;
			return;
		}
		// A far sentinel makes targetDeltaDistance large, so the first approach always sets a
		// destination.
		destination = new Vector3 (9999, 9999, 9999);
	}

	// Use this for initialization
	void Start () {

		checkAnimator ();

		// Subscribed in Start and removed in OnDestroy. onPlayerDead deactivates the object but
		// does not unsubscribe, so a later player start can reactivate it.
		TypeConnector<PlayerTracker>.Instance.SubscribeToTopic(OnPlayerTracker);
	}

	void OnDestroy()
	{
		TypeConnector<PlayerTracker>.Instance.UnsubscribeFromTopic(OnPlayerTracker);
	}

	void OnPlayerTracker(PlayerTracker playerTracker, bool enabled)
	{
		if ( printTrace)
		{
			logger.Log("Player is {0}", enabled ? "alive" : "dead");
		}
		if ( enabled)
		{
			onPlayerStart( playerTracker.gameObject);
		}
		else
		{
			onPlayerDead( playerTracker.gameObject);
		}
	}
	// find and determine animations at start because we are using get/set bool to animate
	// at other times
	private void checkAnimator()
	{
		canWalkForward = false;
		canWalkBackward = false;

		if (printTrace)
		{
			logger.Log("AnimatorController type={0} with Play(<clip name>) to check state", anim.runtimeAnimatorController.GetType().FullName);
		}
		try
		{
			anim.Play(MechNavmeshAi.animWalkForwardStateName, this.animLayerIndex);
			anim.StopPlayback();
			canWalkForward = true;
			animWalkForwardHash = Animator.StringToHash(MechNavmeshAi.animWalkForwardStateName);
		}
		catch (Exception)
		{

		}

		try
		{
			// Doesn't throw exception when we should have one so two names were choiesen 
			// - one for 'play' then use the state name which doesn't throw the exception
			anim.Play(MechNavmeshAi.animWalkBackwardClipName, this.animLayerIndex);
			anim.StopPlayback();
			canWalkBackward = true;
			animWalkBackwardHash = Animator.StringToHash(MechNavmeshAi.animWalkBackwardStateName);
		}
		catch (Exception)
		{

		}

		if (printTrace)
		{
			logger.Log("walkForward={0} #{1:X} walkBackward={2} #{3:X}", canWalkForward, animWalkForwardHash, canWalkBackward, animWalkBackwardHash);
		}
	}

	private void onPlayerStart(GameObject player)
	{
		logger.Log("Player has started for '{0}'", UnityBehaviour.GetHierarchy(this));
		this.gameObject.SetActive(true);
	}

	private void onPlayerDead(GameObject player)
	{
		if ( agent != null )
		{
			agent.ResetPath();
			
			if (printTrace)
			{
				logger.Log("ResetPath target is dead for '{0}' on {1}", UnityBehaviour.GetHierarchy(this), transform.position);
			}
		}
		
		// Enemies within deathDistance when the player dies are destroyed. Others are parked:
		// reset and deactivated.
		if ( target != null && deathDistance > 0 )
		{
			currentDistance = (transform.position - target.position).magnitude;
			if ( currentDistance < deathDistance)
			{
				if (printTrace)
				{
					logger.Log("onPlayerDead KILL ME for '{0}', distance {1:0.0}", UnityBehaviour.GetHierarchy(this), currentDistance);
				}
				Destroy(gameObject);
				return;
			}
		}

		// The zero destination is the reset marker used throughout. It is also a real world point,
		// so targetDeltaDistance is measured from the origin afterward.
		this.destination = Vector3.zero;
		this.moving = false;
		this.fleeing = false;

		this.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		if ( target == null )
		{
			// player dead
			return;
		}

		// slow down the frequency of some of the calculations to give it a smoother outcome from spamming motion such as going back and forth
		if ( ++frameCount == 30)
		{
			frameCount = 0;
			toggleState = ! toggleState;
		}

		hasPath = agent.hasPath;

		steeringTarget = agent.steeringTarget;
		desiredVelocity = agent.desiredVelocity;
		velocity = agent.velocity;

		ray.origin = transform.position;
		ray.direction = transform.forward;

		targetDeltaDistance = (target.position - destination).magnitude;
		currentDistance = (transform.position - target.position).magnitude;

		// Distance bands with 1 m hysteresis: approach above max+1, hold between min+1 and max,
		// flee below min. Between max and max+1, or min and min+1, nothing is changed. For
		// example, with min 3.5 and max 7: approach above 8, hold from 4.5 to 7, flee below 3.5.
		if (currentDistance > maximumDistance + 1f)
		{
			// move closer
			if ( targetDeltaDistance > updateDistance)
			{
				if ( ! isWalkingForward)
				{
					animateForward();
				}
				if ( fleeing)
				{
					fleeing = false;
				}
				if ( ! agent.updateRotation)
				{
					agent.updateRotation = true;
				}
				destination = target.position;
				agent.SetDestination(destination);
				if (printTrace)
				{
					logger.Log("SetDestination move from {0} to {1} dist {2:0.0}", transform.position, destination, currentDistance);
				}
				moving = true;
			}
		}
		// else follow the target without moving closer
		else if ( currentDistance < maximumDistance && currentDistance > minimumDistance + 1f )
		{
			// Holding position only happens while the player is seen. Otherwise an ongoing path
			// continues.
			if ( playerDetector != null && playerDetector.isTargetVisible)
			{
				// just stay put. something is get turned off and it restarts
				if ( isWalkingForward || isWalkingBackward )
				{
					// stand there
					animateIdle();
				}
				if (moving)
				{
					agent.ResetPath();
					if (printTrace)
					{
						logger.Log("ResetPath move/idle on {0} to {1} dist {2:0.0}", transform.position, destination, currentDistance);
					}
					destination = Vector3.zero;
					moving = false;

				}
				else if ( fleeing)
				{
					agent.ResetPath();
					if (printTrace)
					{
						logger.Log("ResetPath flee/idle on {0} to {1} dist {2:0.0}", transform.position, destination, currentDistance);
					}
					destination = Vector3.zero;
					fleeing = false;
				}
			}
			else if ( currentDistance < agent.radius)
			{
				if ( isWalkingForward || isWalkingBackward )
				{
					// stand there
					animateIdle();
				}
				agent.ResetPath();
				if (printTrace)
				{
					logger.Log("ResetPath move/stop on {0} to {1} dist {2:0.0}", transform.position, destination, currentDistance);
				}
				destination = Vector3.zero;
				moving = false;
			}
		}
		else if ( currentDistance < minimumDistance)
		{
			// move away
			if ( moving)
			{
				moving = false;
			}

			// A new flee point is set when not yet fleeing or when the player has moved away from
			// the last destination. The flee point is minimumDistance straight away from the
			// player.
			if ( ! fleeing || targetDeltaDistance > updateDistance)
			{
				if ( ! isWalkingBackward)
				{
					animateBackward();
				}
				if ( agent.updateRotation)
				{
					// turn off because we don't want to turn around on a collision avoidance from others so that we look like cowering
					agent.updateRotation = false;
				}
				destination = getFleeDestination(transform, minimumDistance, target);
				agent.SetDestination(destination);
				if (printTrace)
				{
					logger.Log("SetDestination flee from {0} to {1} dist {2:0.0}", transform.position, destination, currentDistance);
				}
				fleeing = true;
			}
			else if ( currentDistance < agent.radius)
			{
				if ( isWalkingForward || isWalkingBackward )
				{
					// stand there
					animateIdle();
				}

				agent.ResetPath();
				if (printTrace)
				{
					logger.Log("ResetPath flee/stop on {0} to {1} dist {2:0.0}", transform.position, destination, currentDistance);
				}
				destination = Vector3.zero;
				fleeing = false;
			}
			// The ray faces backward while fleeing. It is not read elsewhere in this class.
			ray.direction = -transform.forward;
		}

		// Animation follows actual agent motion. Idle needs both actual and desired velocity to be
		// zero. When only one is zero the current animation is left unchanged.
		if ( agent.velocity == Vector3.zero && agent.desiredVelocity == Vector3.zero)
		{
			if ( isWalkingForward || isWalkingBackward )
			{
				// stand there
				animateIdle();
			}
		}
		else if ( (agent.velocity != Vector3.zero && agent.desiredVelocity != Vector3.zero))
		{
			if ( moving)
			{
				// We have forward speed and wanna go forward in that direction.
				animateForward();
			}
			else if ( fleeing)
			{
				// We have backwards speed and wanna go in that direction.
				animateBackward();
			}
		}
	}

	string asString(Vector3 vector)
	{
		return string.Format("({0,5:0.0},{1,5:0.0},{2,5:0.0})", vector.x, vector.y, vector.z);
	}

	Ray ray = new Ray();
	private Vector3 getFleeDestination(Transform currentPosition, float distance, Transform playerPosition )
	{
		// Uses closest parallel route around player
		Vector3 fleeDirection = (currentPosition.position - playerPosition.position).normalized;

		// simply opposite of the direction to the player
		Ray fleeRay = new Ray(currentPosition.position, fleeDirection);

		// result
		Vector3 fleePosition = fleeRay.GetPoint(distance);

		return fleePosition;
	}

	private void animateIdle()
	{
		// GetBool guards avoid redundant SetBool calls. The flags are also reset only when the
		// parameter was set.
		if (canWalkForward && anim.GetBool(this.animWalkForwardHash))
		{
			this.isWalkingForward = false;
			anim.SetBool(this.animWalkForwardHash, this.isWalkingForward);
		}
		if (canWalkBackward && anim.GetBool(this.animWalkBackwardHash))
		{
			this.isWalkingBackward = false;
			anim.SetBool(this.animWalkBackwardHash, this.isWalkingBackward);
		}
		if ( printTrace )
		{
			logger.Log("Stop animation (be idle)");
		}
	}
	private void animateForward()
	{
		if (canWalkBackward && anim.GetBool(this.animWalkBackwardHash))
		{
			this.isWalkingBackward = false;
			anim.SetBool(this.animWalkBackwardHash, this.isWalkingBackward);
		}
		if (canWalkForward)
		{
			this.isWalkingForward = true;
			anim.SetBool(this.animWalkForwardHash, this.isWalkingForward);
		}
	}
	private void animateBackward()
	{
		if (canWalkForward && anim.GetBool(this.animWalkForwardHash))
		{
			this.isWalkingForward = false;
			anim.SetBool(this.animWalkForwardHash, this.isWalkingForward);
		}
		if (canWalkBackward)
		{
			this.isWalkingBackward = true;
			anim.SetBool(this.animWalkBackwardHash, this.isWalkingBackward);
		}
	}

	private Animator getAnimator()
	{
		// An Animator on this object is used as is. A child Animator is rejected if it lacks a
		// controller or a valid avatar.
		Animator anim = GetComponent<Animator>();
		if ( anim == null)
		{
			anim = GetComponentInChildren<Animator>();
			if ( anim != null)
			{
				if (anim.runtimeAnimatorController == null)
				{
					logger.LogError("Animation doesn't have controller: " + anim.name);
					anim.enabled = false;
				}
				if (anim.avatar == null )
				{
					logger.LogError("Animation doesn't have avatar: " + anim.name);
					anim.enabled = false;
				}
				else if (! anim.avatar.isValid)
				{
					logger.LogError("Animation avatar is not valid: " + anim.name);
					anim.enabled = false;
				}

				if ( ! anim.enabled)
				{
					logger.LogWarning("Inactive or invalid Animation is removed: " + anim.name);
					anim = null;
				}
			}
		}
		return anim;
	}
}
