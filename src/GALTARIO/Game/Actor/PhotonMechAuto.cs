/*
 * Drives a network-spawned mech bot. A PhotonTracker picks the nearest player while the room is
 * playable on the master client. PhotonMechAuto turns the target distance into the navigator's
 * Following, Stopped or Fleeing state, steers a NavMeshAgent and aims an optional turret. Each
 * frame, Update calls photonTrackerUpdate, which refreshes the tracker, reacts to a new or lost
 * target, then runs updateNavMeshState on the stored targetDistance. The state setters swap
 * between the NavMeshAgent and the NavMeshObstacle, so the mech either moves or blocks;
 * GetInstantiationData builds the positional spawn payload, and on a master client switch a
 * non-local copy is killed if playing and then destroyed.
 */
using System.Collections;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Model;
using GALTARIO.Game.Model;
using GALTARIO.Game.Navigation;
using GALTARIO.Game.Sensor;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Game.Weapon;
using GALTARIO.Common.Core;
using GALTARIO.Util;

namespace GALTARIO.Game.Actor
{
	public class PhotonMechAuto : PhotonMech
	{
		/// <summary>
		/// All bits are set, so NavMesh.CalculatePath accepts every area when searching for flee
		/// paths.
		/// </summary>
		const int passableMask = -1;

		private static Logger logger = LogManager.GetCurrentClassLogger();

		[Header("Config")]
		public NavMeshAgent navMeshAgent;
		public NavMeshObstacle navMeshObstacle;
		public Transform TurretTransform;
		/// <summary>
		/// Passed to the weapon of every RaycastShooter in Start; a value of zero or below skips
		/// that step entirely.
		/// </summary>
		public float weaponModifierDamage = 0.6f;

		[Header("NavMeshNavigator")]
		public float fleeingTolerance = 10;
		public float fleeingDistance = 15;
		public float stoppingDistance = 20;
		public float stoppingTolerance = 25;
		public float rotationSpeedFactor = 1;
		/// <summary>
		/// Compared with squared distances, so the default 1 means the target must move more than
		/// one unit before a path is recomputed; it is also the sideways step size when searching
		/// for a flee point.
		/// </summary>
		public float minTrackDelta = 1;

		[Header("Live data 2")]
		public PhotonTracker photonTracker;
		public BaseActor player;
		/// <summary>
		/// When set, logs the positions and distance each frame, but only when the text differs
		/// from the last line logged.
		/// </summary>
		public bool traceDistanceAndPosition;
		public float targetDistance;
		public Vector3 orientation;

		// for log only
		string logText;
		string prevText;
		Vector3 prevPlayerPos;
		float curTrackDelta;

		/// <summary>
		/// Cached transforms: the target from the tracker, the sensor transform used as the mech's
		/// measuring point, and the mech root used by flattenY.
		/// </summary>
		Transform myTargetTransform;
		Transform myNavigationTransform;
		Transform myParentTransform;


		//
		// INITIALSATION
		//

		protected override void Awake ()
		{
			// Set before base.Awake, so the flag is already true while the base initialisation
			// runs.
			isNetbot = true;
			base.Awake ();
		}


		protected override void Start ()
		{
			base.Start ();

			if (HasWeapons && weaponModifierDamage > 0)
			{
				logger.Log ("Start {0} weaponModifierDamage={1}", this, weaponModifierDamage);
				for (int i = 0; i < weaponManagers.Length; i++)
				{
					// Passing true includes inactive children, so disabled weapons also receive
					// the damage modifier.
					var shooters = weaponManagers [i].GetComponentsInChildren<RaycastShooter> (true);
					for (int m = 0; m < shooters.Length; m++)
					{
						shooters [m].weapon.adjustDamage (weaponModifierDamage);
					}
				}
			}
		}

		//
		// INSTANTIATION
		//

		public static InstantiationData GetInstantiationData (ID netBotId, int tier)
		{
			// Assumes the stored model is a MechModel with at least one compatible weapon; tier is
			// only logged.
			MechModel mechModel = Storage.GetModel (netBotId) as MechModel;
			string resourcePath = ResourceResolver.ResolvePath <GameObject> (mechModel, ResourceResolver.Suffix.NETBOT);
			// Only the file name of the resolved resource path is sent as the prefab name.
			string prefabName = System.IO.Path.GetFileName (resourcePath);
			logger.Log ("GetInstantiationData mechModel={0} tier={1} resourcePath={2} prefabName={3}", mechModel, tier, resourcePath, prefabName);
			var objs = new System.Collections.Generic.List<object> ();

			// The payload is read positionally on the receiving side, so the order and the markers
			// must match what the instantiation handler expects.
			objs.Add (OP.MECH_ID);
			objs.Add (mechModel.Id.ToInt());

			// load and send single weapon
			var weaponId = mechModel.CompatibleWeaponIds [0];
			logger.Log ("GetInstantiationData weaponId={0}", weaponId);
			// Both mounts get the same first compatible weapon. Each mount is a triple of marker,
			// mount position and weapon id, so the payload has eight entries in total.
			objs.Add (OP.WEAPON_MOUNT_POSITION_MECH);
			objs.Add ((int)WeaponMountPosition.Right);
			objs.Add (weaponId.ToInt());

			objs.Add (OP.WEAPON_MOUNT_POSITION_MECH);
			objs.Add ((int)WeaponMountPosition.Left);
			objs.Add (weaponId.ToInt());

			var data = objs.ToArray ();
			var instData = new InstantiationData (prefabName, data);
			return instData;
		}

		/// <summary>
		/// Called when the master client changes. A copy that is already local keeps running; any
		/// other copy takes its locality from photonView.isMine and then removes itself in every
		/// branch below.
		/// </summary>
		public void _OnMasterClientSwitched ()
		{
			logger.Log ("_ OnMasterClientSwitched {0} {1}", this, isLocal ? "SKIP" : "DO IT");
			if (isLocal)
				return;
			
			isLocal = photonView.isMine;

			if (IsPlaying)
			{
				// replica of a mech is being killed and destroyed
				stopPlaying (false);
				// With a death handler, destruction waits until the handler invokes
				// onDeathCallback; without one, the destroy coroutine starts at once. OnDead runs
				// in both cases, which also stops tracking.
				var deathHandler = GetComponent <ActorDeathHandler> ();
				if (deathHandler != null)
				{
					deathHandler.setSpecialAction (onDeathCallback);
				}
				else
				{
					StartCoroutine (_OnDestroy ());
				}
				OnDead (null);
			}
			else
				StartCoroutine (_OnDestroy ());
		}


		void onDeathCallback (BaseActor actor)
		{
			logger.Log ("onDeathCallback {0}", this);
			StartCoroutine (_OnDestroy ());
		}


		/// <summary>
		/// Yields one frame, so Destroy is issued on the next frame rather than during the caller's
		/// frame.
		/// </summary>
		IEnumerator _OnDestroy ()
		{
			yield return null;

			logger.Log ("_OnDestroy {0}", this);
			Destroy (gameObject);
		}

		//
		//

		protected override void internalSetup ()
		{
			base.internalSetup ();

			if (navMeshAgent != null)
			{
				// Zeroed; the mech stops through setStopped, driven by the distance bands, not by
				// the agent's own stopping distance.
				navMeshAgent.stoppingDistance = 0;
			}
			else
			{
				logger.LogError ("NavMeshAgent is NULL for {0}", this);
			}

			// checkAndFind overwrites the field. The obstacle then starts disabled, so it and the
			// agent are not both active.
			checkAndFind <NavMeshObstacle> (ref navMeshObstacle);

			if (navMeshObstacle != null)
			{
				navMeshObstacle.enabled = false;
			}
			
			// add Tracker
			checkAndFind <PhotonTracker> (ref photonTracker);
			// A PhotonTracker must exist on the mech or on a child, since it is dereferenced here
			// without a check.
			photonTracker.parentMech = this;
			photonTracker.raycastSensor = sensor;

			// Distances and flee rays are measured from the sensor's transform, the same point the
			// tracker uses for TargetDistance.
			myNavigationTransform = photonTracker.raycastSensor.transform;

			myParentTransform = GetComponent <Transform>();
		}


		protected override void OnDisable ()
		{
			base.OnDisable ();

			// destroy only replica, do not destroy master
			if (spawnable != null)
			{
				if (logger.LogEnabled)
					logger.Log ("OnDisable {0} SPAWNABLE clientState={1} clientType={2} photonView=[{3}] isMine={4}", this, spawnable.clientState, spawnable.clientType, photonView, photonView != null ? photonView.isMine : false);
				// Only the owning client removes the network object through PhotonNetwork.Destroy.
				if (photonView != null && photonView.isMine)
				{
					logger.Log ("*** PhotonNetwork.Destroy photonView=[{0}]", photonView);
					PhotonNetwork.Destroy (photonView);
				}
			}
		}


		public override void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
		{
			base.OnPhotonSerializeView (stream, info);
		}

		//
		// UPDATE FOR ACTIVE STATE 
		//

		protected override void Update ()
		{
			// Tracking runs first, so the navigator state for this frame is set before base.Update
			// runs.
			if (IsPlaying)
			{
				photonTrackerUpdate ();
			}
			base.Update ();
		}


		protected override void OnDead (BaseActor opponent)
		{
			// Tracking is stopped only if a target is held; stopTracking also switches the mech to
			// Stopped.
			if (player != null)
			{
				stopTracking ();
			}

			base.OnDead (opponent);
		}


		//
		// TRACKER
		//

		public void photonTrackerUpdate ()
		{
			// Per-frame order: refresh the tracker, react to a change of target, then re-evaluate
			// the distance bands with the fresh distance.
			photonTracker.updateTrackingState ();

			if (photonTracker.roomPlaying)
			{
				if (traceDistanceAndPosition)
				{
					logText = string.Format ("transformPos={0} navigationPos={1} targetDistance={2:0}", 
						                XDebug.Format (transform.position, false),
						                XDebug.Format (myNavigationTransform.position, false),
						                targetDistance);
					if (prevText != logText)
					{
						prevText = logText;
						logger.Log (logText);
					}
				}

				if (photonTracker.Target != null && photonTracker.Target.IsValidTarget)
				{
					// Only a change of target makes the initial choice: beyond stoppingDistance
					// the mech starts following toward the target's current position, otherwise it
					// stops. Example with defaults: a new target at 30 starts Following; one at 12
					// sets Stopped, and the band check below then keeps it Stopped, aiming the
					// turret, because 12 lies between 10 and 25.
					if (player != photonTracker.Target)
					{
						player = photonTracker.Target;
						targetDistance = photonTracker.TargetDistance;
						myTargetTransform = photonTracker.targetTransform;

						if (targetDistance > stoppingDistance)
						{
							if (setFollowing ())
							{
								prevPlayerPos = myTargetTransform.position;
								setDestination (prevPlayerPos);
							}
						}
						else
						{
							setStopped ();
						}
					}
				}
				else if (player != null)
				{
					// target became null
					stopTracking ();
				}


				// Runs every frame while a target is held, including the frame it was acquired.
				if (player != null)
				{
					targetDistance = photonTracker.TargetDistance;
					updateNavMeshState ();
				}
			}
			else if (player != null)
			{
				// player left room, stop navigation
				stopTracking ();
			}
		}


		/// <summary>
		/// Clears the target data and parks the mech; it is used on death, loss of target, room
		/// stop and resurrection.
		/// </summary>
		void stopTracking ()
		{
			player = null;
			targetDistance = 0;
			myTargetTransform = null;
			setStopped ();
		}


		//
		// RESURRECTION
		//

		public override void Resurrect ()
		{
			StartCoroutine (_resurrect ());
		}


		IEnumerator _resurrect ()
		{
			// A single one-second instruction is yielded twice, so resurrection happens about two
			// seconds after the call.
			YieldInstruction waitTime = new WaitForSeconds (1);
			// Wait for some time to pass before resurrection
			yield return waitTime;
			yield return waitTime;

			bool canResurrect = Time.time > 0;
			if (canResurrect)
			{
				base.Resurrect ();
				// The target is cleared after resurrection, so later frames acquire one afresh.
				stopTracking ();
			}
		}

		//
		// private methods
		//

		void checkAndFind <T> (ref T component) where T : Behaviour
		{
			// Any inspector value is replaced. The method falls back to the first match among
			// children, inactive ones included, and leaves the field null if none exists.
			component = GetComponent <T> ();
			if (component == null)
			{
				var comps = GetComponentsInChildren <T>(true);
				if (comps.Length > 0)
					component = comps [0];
			}
		}

		void updateNavMeshState ()
		{
			// MOVING
			// =====================================
			if (navigator.getMoveState () == MoveState.Following)
			{
				// Following uses the inner bands: flee under fleeingDistance, stop under
				// stoppingDistance, otherwise keep chasing.
				if (targetDistance < fleeingDistance)
				{
					setFleeing ();
				}
				else if (targetDistance < stoppingDistance)
				{
					setStopped ();
				}
				else
				{
					// hasChanged is cleared here, so a change is seen again only after the target
					// moves once more.
					if (myTargetTransform.hasChanged)
					{
						myTargetTransform.hasChanged = false;

						// Example: the last destination was (0,0,0) and the target is now at
						// (0.8,0,0.8); the squared delta is 1.28, which is above the default 1, so
						// a new path is set.
						curTrackDelta = (prevPlayerPos - myTargetTransform.position).sqrMagnitude;
						if (curTrackDelta > minTrackDelta)
						{
							prevPlayerPos = myTargetTransform.position;
							setDestination (prevPlayerPos);
						}
					}

					if (TurretTransform != null)
					{
						// The turret turns toward the target at a rate scaled by
						// rotationSpeedFactor and frame time; flattenY sets the vertical part of
						// the aim.
						orientation = flattenY (myTargetTransform.position - TurretTransform.position);
						TurretTransform.rotation = Quaternion.Lerp (TurretTransform.rotation, Quaternion.LookRotation (orientation), Time.deltaTime * rotationSpeedFactor);
					}
				}	
			}
			// IDLE
			// =====================================
			else if (navigator.getMoveState () == MoveState.Stopped)
			{
				// Stopped uses the wider tolerances: flee only under fleeingTolerance, aim the
				// turret up to stoppingTolerance, and follow again from stoppingTolerance on.
				if (targetDistance < fleeingTolerance)
				{
					setFleeing ();
				}
				else if (targetDistance < stoppingTolerance)
				{
					if (TurretTransform != null)
					{
						orientation = flattenY (myTargetTransform.position - TurretTransform.position);
						TurretTransform.rotation = Quaternion.Lerp (TurretTransform.rotation, Quaternion.LookRotation (orientation), Time.deltaTime * rotationSpeedFactor);
					}
				}
				else
				{
					if (setFollowing ())
					{
						prevPlayerPos = myTargetTransform.position;
						setDestination (prevPlayerPos);
					}
				}
			}
			// FLEE
			// =====================================
			else if (navigator.getMoveState () == MoveState.Fleeing)
			{
				// Fleeing continues while the target is within fleeingDistance; beyond it the mech
				// stops, and it can reach Following again only through the Stopped band.
				if (targetDistance < fleeingDistance)
				{
					tryFlee ();

					if (TurretTransform != null)
					{
						orientation = flattenY (myTargetTransform.position - TurretTransform.position);
						TurretTransform.rotation = Quaternion.Lerp (TurretTransform.rotation, Quaternion.LookRotation (orientation), Time.deltaTime * rotationSpeedFactor);
					}
				}
				else
				{
					setStopped ();
				}
			}
		}





		/// <summary>
		/// navMeshAgent.updateRotation doubles as the flee-start flag. setFollowing and setStopped
		/// set it true; the first call here picks a flee point and sets it false; later calls only
		/// refresh the point once a path exists.
		/// </summary>
		void tryFlee ()
		{
			// don't update rotation during fleeing
			if (navMeshAgent.updateRotation)
			{
				Vector3 fleeingPosition = calculateFLeePosition ();
				setDestination (fleeingPosition);
				prevPlayerPos = myTargetTransform.position;

				navMeshAgent.updateRotation = false;
			}
			else if (navMeshAgent.hasPath)
			{
				recalculateFleePosition ();
			}
			else if (navMeshAgent.pathPending)
			{
				logger.Log ("wait, calculating flee path");
			}
			else
			{
				logger.Log ("wait for flee path");
			}
		}


		Vector3 calculateFLeePosition ()
		{
			// Aims at a point stoppingDistance away along the line from the target through the
			// mech. Example: mech at (0,0,0) and target at (5,0,0) with the default 20 gives
			// (-20,0,0).
			Vector3 runFromMe = myNavigationTransform.position - myTargetTransform.position;
			Vector3 achievablePosition = runFromMe.normalized;
			Ray ray = new Ray(myNavigationTransform.position, achievablePosition);

			Vector3 destination = ray.GetPoint (stoppingDistance);
			NavMeshPath path = new NavMeshPath ();
			bool foundFleePath = NavMesh.CalculatePath (myNavigationTransform.position, destination, passableMask, path);

			if (!foundFleePath)
			{
				// If that point is unreachable, tries points shifted along world X in steps of
				// minTrackDelta, right then left, for up to stoppingDistance - 1 steps; with
				// defaults this covers ±1 to ±19.
				for (int i = (int)stoppingDistance, s = 1; s < i; s++)
				{
					float shift = s * minTrackDelta;
					Vector3 candidate = destination + Vector3.right * shift;
					foundFleePath = NavMesh.CalculatePath (myNavigationTransform.position, candidate, passableMask, path);
					// Each candidate is drawn in the scene view for 0.2 seconds.
					Debug.DrawLine (myNavigationTransform.position, candidate, Color.blue, 0.2f);
					if (foundFleePath)
					{
						destination = candidate;
						break;
					}

					candidate = destination + Vector3.left * shift;
					foundFleePath = NavMesh.CalculatePath (myNavigationTransform.position, candidate, passableMask, path);
					Debug.DrawLine (myNavigationTransform.position, candidate, Color.blue, 0.2f);
					if (foundFleePath)
					{
						destination = candidate;
						break;
					}
				}
			}
			// Failing that, tries the same sideways shifts around the mech itself. If every try
			// fails, the unreachable straight-away point is returned.
			if (!foundFleePath)
			{
				for (int i = (int)stoppingDistance, s = 1; s < i; s++)
				{
					float shift = s * minTrackDelta;
					Vector3 candidate = myNavigationTransform.position + Vector3.right * shift;
					foundFleePath = NavMesh.CalculatePath (myNavigationTransform.position, candidate, passableMask, path);
					Debug.DrawLine (myNavigationTransform.position, candidate, Color.blue, 0.2f);
					if (foundFleePath)
					{
						destination = candidate;
						break;
					}

					candidate = myNavigationTransform.position + Vector3.left * shift;
					foundFleePath = NavMesh.CalculatePath (myNavigationTransform.position, candidate, passableMask, path);
					Debug.DrawLine (myNavigationTransform.position, candidate, Color.blue, 0.2f);
					if (foundFleePath)
					{
						destination = candidate;
						break;
					}
				}
			}

			return destination;
		}


		void recalculateFleePosition ()
		{
			// check fleeing path
			// player target could become too close
			// mech may come near to fleeing point
			float distToFleeingPos = Vector3.Distance (myNavigationTransform.position, navMeshAgent.destination);

			// A new flee point is chosen when the target has moved past the tracking threshold
			// since the last one, or when the mech is within max(agent radius, minTrackDelta) of
			// its current destination, that is, it has nearly arrived.
			if (myTargetTransform.hasChanged)
			{
				myTargetTransform.hasChanged = false;

				curTrackDelta = (prevPlayerPos - myTargetTransform.position).sqrMagnitude;
				if (curTrackDelta > minTrackDelta)
				{
					prevPlayerPos = myTargetTransform.position;
					setDestination (calculateFLeePosition ());
					return;
				}
			}

			if (distToFleeingPos < Mathf.Max (navMeshAgent.radius, minTrackDelta))
			{
				prevPlayerPos = myTargetTransform.position;
				setDestination (calculateFLeePosition ());
				return;
			}
		}
	
		/// <summary>
		/// Refuses below stoppingDistance, stopping instead, and returns false so callers skip
		/// setDestination. The obstacle is disabled before the agent is enabled.
		/// </summary>
		bool setFollowing ()
		{
			logger.Log ("Change_state {0} {1} {2} -> {3} dist={4:0.0} pos={5}", this, myNavigationTransform.position, navigator.getMoveState (), MoveState.Following, targetDistance, myTargetTransform.position);
			if (targetDistance < stoppingDistance)
			{
				logger.Log ("Change_state {0} targetDistance={1} stoppingDistance={2} REJECT setFollowing target too NEAR!", this, targetDistance, stoppingDistance);
				if (navigator.getMoveState () != MoveState.Stopped)
				{
					setStopped ();
				}
				return false;
			}
			
			if (navMeshObstacle.enabled)
				navMeshObstacle.enabled = false;

			// FORWARD is written as the following state here, STOPPED as stopped and BACKWARD as fleeing.
			navigator.setNavigatorState (AbstractNavigator.FORWARD);
			navMeshAgent.enabled = true;

			if (!navMeshAgent.updateRotation)
				navMeshAgent.updateRotation = true;
			
			return true;
		}

		void setStopped ()
		{
			if (logger.LogEnabled)
			{
				logger.Log ("Change_state {0} {1} {2} -> {3} dist={4:0.0} PATH has={5} pend={6} dist={7:0.0}", this, 
				            myTargetTransform == null ? Vector3.zero : myNavigationTransform.position, 
				            navigator.getMoveState (), MoveState.Stopped, 
				            targetDistance, navMeshAgent.hasPath ? 1 : 0, navMeshAgent.pathPending ? 1 : 0, targetDistance);
			}
			// The path is cleared before the agent is disabled, and then the obstacle is enabled,
			// so a stopped mech blocks other agents instead of moving.
			navigator.setNavigatorState (AbstractNavigator.STOPPED);
			if (navMeshAgent.enabled)
			{
				if (navMeshAgent.hasPath || navMeshAgent.pathPending)
					navMeshAgent.ResetPath ();
				navMeshAgent.enabled = false;
			}

			// Restores agent rotation, which tryFlee turns off.
			if (!navMeshAgent.updateRotation)
				navMeshAgent.updateRotation = true;
			
			if (!navMeshObstacle.enabled)
				navMeshObstacle.enabled = true;
		}

		/// <summary>
		/// Agent rotation is left as it is, because tryFlee reads it to know whether a flee point
		/// has been picked yet.
		/// </summary>
		void setFleeing ()
		{
			logger.Log ("Change_state {0} {1} {2} -> {3} dist={4:0.0}", this, myNavigationTransform.position, navigator.getMoveState (), MoveState.Fleeing, targetDistance);

			if (navMeshObstacle.enabled)
			{
				navMeshObstacle.enabled = false;
			}

			navigator.setNavigatorState (AbstractNavigator.BACKWARD);
			navMeshAgent.enabled = true;
		}

		/// <summary>
		/// Refuses when the mech is below y = -2 or more than 100 units above or below the target,
		/// and stops the mech instead of setting a path.
		/// </summary>
		void setDestination (Vector3 destination)
		{
			if (myNavigationTransform.position.y < -2)
			{
				logger.Log ("setDestination {0} {1} dest={2} dist={3:0.0} REJECT we are too LOW!", this, myNavigationTransform.position, destination, targetDistance);
				if (navigator.getMoveState () != MoveState.Stopped)
				{
					setStopped ();
				}
			}
			else if (Mathf.Abs (myNavigationTransform.position.y - myTargetTransform.position.y) > 100)
			{
				logger.Log ("setDestination {0} {1} dest={2} dist={3:0.0} REJECT target too HIGH!", this, myNavigationTransform.position, destination, targetDistance);
				if (navigator.getMoveState () != MoveState.Stopped)
				{
					setStopped ();
				}
			}
			else
			{
				logger.Log ("setDestination {0} {1} dest={2} dist={3:0.0}", this, myNavigationTransform.position, destination, targetDistance);
				navMeshAgent.SetDestination (destination);
			}
		}

		/// <summary>
		/// Keeps x and z and replaces y with the height of the target above the mech root, so the
		/// aim follows that height difference.
		/// </summary>
		protected Vector3 flattenY (Vector3 vector)
		{
			vector.y = myTargetTransform.position.y - myParentTransform.position.y;
			return vector;
		}
	}


	public class PhotonTracker : MonoBehaviour
	{
		static Logger logger = LogManager.GetCurrentClassLogger();
		[Header("Context")]
		public PhotonMechAuto parentMech;
		public RaycastSensor raycastSensor;
		public Transform targetTransform;
		public Transform raycastSensorTransform;



		[Header("Live data")]
		public BaseActor Target;
		public float TargetDistance;
		/// <summary>
		/// DeltaDistance is the change of distance since the last search that forces a new search;
		/// DeltaTime is the number of seconds between timed searches.
		/// </summary>
		public float DeltaDistance = 10;
		public float DeltaTime = 2;
		public float prevDistance;
		public float prevTime;
		public RoomManager manager;
		public bool registered;
		public bool roomPlaying;

		void Start ()
		{
			logger.Log ("Start {0} registered={1} manager={2} parentMech={3}", this, registered, manager, parentMech);

			// raycastSensor must be assigned before Start, since it is dereferenced here.
			raycastSensorTransform = raycastSensor.GetComponent <Transform>();

			// registered guards against subscribing twice and pairs with the unsubscribe in
			// OnDestroy.
			if (!registered)
			{
				registered = true;
				TypeConnector <RoomManager>.Instance.SubscribeToTopic (OnRoomManager, OnRoomManagerChange);
			}
		}


		void OnDestroy ()
		{
			logger.Log ("OnDestroy {0} registered={1} manager={2} parentMech={3}", this, registered, manager, parentMech);
			if (registered)
			{
				registered = false;
				manager = null;
				TypeConnector <RoomManager>.Instance.UnsubscribeFromTopic (OnRoomManager, OnRoomManagerChange);
			}
		}


		void OnRoomManager (RoomManager manager, bool active)
		{
			logger.Log ("OnRoomManager {0} manager={1} active={2}", this, manager, active);
			// An inactive notification drops the manager, and the room then counts as not playing.
			this.manager = active ? manager : null;
			if (this.manager != null)
			{
				roomPlaying = isRoomPlayable (manager);
			}
			else
			{
				roomPlaying = false;
			}
		}


		void OnRoomManagerChange (RoomManager manager, object data)
		{
			var isPlaying = isRoomPlayable (manager);
			logger.Log ("OnRoomManagerChange {0} manager={1} data={2} isPlayable={3}", this, manager, data, isPlaying);

			// Acts only on a change; when play stops, the target is cleared before roomPlaying
			// turns false.
			if (roomPlaying != isPlaying)
			{
				if (!isPlaying)
				{
					reset ();
				}
				roomPlaying = isPlaying;
			}
		}


		bool isRoomPlayable (RoomManager manager)
		{
			// The room counts as playable only on the master client in RoomState.Playing, so
			// tracking runs on the master alone.
			return manager.isMasterClient && manager._roomState == RoomState.Playing;
		}


		public void updateTrackingState ()
		{
			if (roomPlaying && parentMech.IsPlaying)
			{
				// Without a target, a search runs at most once every DeltaTime seconds.
				if (Target == null && Time.time > prevTime)
				{
					prevTime = Time.time + DeltaTime;
					findNearestPlayer ();
				}

				if (Target != null)
				{
					_updateState ();
				}
			}

		}


		public void reset ()
		{
			logger.Log ("reset {0}", this);
			Target = null;
			targetTransform = null;
			TargetDistance = 0;
			// Setting prevTime to 0 lets the next updateTrackingState search at once.
			prevTime = 0;
		}


		void _updateState ()
		{
			if (Target.IsValidTarget)
			{
				// transit to Playing state - infrequently find nearest player or target(s) changed their positions
				TargetDistance = ( targetTransform.position - raycastSensorTransform.position).magnitude;
				// Re-searches when the distance changed by more than DeltaDistance since the last
				// search, or when the timer ran out. Example: after a search at 30, a distance of
				// 41 triggers one at once, while 35 waits for the timer.
				if (Mathf.Abs (TargetDistance - prevDistance) > DeltaDistance || Time.time > prevTime)
				{
					prevDistance = TargetDistance;
					prevTime = Time.time + DeltaTime;
					findNearestPlayer ();
				}
			}
			else
			{
				// transit to Start state - no valid target
				reset ();
			}
		}

		void findNearestPlayer ()
		{
			// With no manager, nothing changes, including Target.
			if (manager != null)
			{
				var prevTarget = Target;
				Target = manager.findNearestPlayer (parentMech);

				if (Target != null)
				{
					// A new target gets its transform and distance cached, plus a doubled wait of
					// 2 × DeltaTime before the timed re-search.
					if (prevTarget != Target)
					{
						targetTransform = Target.GetComponent <Transform> ();
						TargetDistance = ( targetTransform.position - raycastSensorTransform.position).magnitude;
						logger.Log ("findNearestPlayer {0} prevTarget={1} newTarget={2}", this, prevTarget, Target);
						prevDistance = TargetDistance;
						prevTime = Time.time + DeltaTime * 2;
					}
				}
				else if (targetTransform != null)
				{
					// Losing the target clears the cached data only while a transform is still
					// held, so repeated empty searches change nothing.
					targetTransform = null;
					TargetDistance = 0;
					logger.Log ("findNearestPlayer {0} Target=NULL", this);
					prevDistance = 0;
					prevTime = Time.time + DeltaTime;
				}
			}
		}

		public override string ToString ()
		{
			return string.Format ("Play room/mech={0}/{1} dist={2}", roomPlaying, parentMech != null ? parentMech.IsPlaying : false, TargetDistance);
		}
	}
}
