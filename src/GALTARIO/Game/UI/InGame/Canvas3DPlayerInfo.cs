/*
 * Shows an actor's name and health on a world-space canvas that turns toward the local player and
 * grows with distance from it. Setup3DCanvas with a mount point loads the matching prefab,
 * instantiates it at the mount point and configures the new copy for the actor. Each enabled copy
 * listens to BaseActor events. Activation of a local actor picks the point to face, which is its
 * sensor when it is a WeaponActor with one. Any actor change runs UpdateState, which syncs the
 * health bar, turns the canvas and rescales it. Nothing updates until a local player is known.
 */
using GALTARIO.Common.Core;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Game.Actor;
using GALTARIO.Common.Unity;
using GALTARIO.Util;
using GALTARIO.Game.Weapon.Shooting;
namespace GALTARIO.Game.UI.InGame
{
	public class Canvas3DPlayerInfo : MonoBehaviour
	{
        private static Logger logger = LogManager.GetCurrentClassLogger();
		private const string PREFAB_NAME = "UI/Canvas3DPlayerInfo";
		private const string PREFAB_NAME_NETBOT = "UI/Canvas3DPlayerInfo_netbot";

		/// <summary>
		/// When false, the component disables itself in Awake.
		/// </summary>
		public bool prefab;

		/// <summary>
		/// When set, the parent object is turned and scaled instead of this object.
		/// </summary>
		public bool rotateParent;
		public GameObject parent;
		public Text playerName;
		public Slider playerHealthbar;

		[Header("Live data")]
		public BaseActor actor;
		public BaseActor localPlayer;
		public Transform lookAtTarget;
		private bool subscribed;

		public float scaleMultiplier;
		public float distance;
		public float _deltaDistance;
		public Transform _myTransform;
		public Vector3 _originalScale;

		[Header("Label scaling")]
		public float distance1 = 10f;
		public float maxScale = 4f;

        void Awake()
        {
            logger.Log("Awake name={0} prefab={1}", gameObject.name, prefab);
            if (!prefab)
            {
                enabled = false;
            }
        }

		void OnEnable()
		{
            logger.Log("OnEnable actor={0} localPlayer={1}", actor, localPlayer);
			if (localPlayer == null)
			{
				// Subscription happens only while no local player is known; OnDestroy unsubscribes
				// whenever a subscription was made.
				TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor, OnBaseActorChange);
				subscribed = true;
			}
			_myTransform = rotateParent ? parent.transform : transform;
			// The scale at enable time is the base that each later update multiplies, so repeated
			// updates do not compound.
			_originalScale = _myTransform.localScale;
		}

		void OnDestroy()
		{
            logger.Log("OnDestroy actor={0} localPlayer={1}", actor, localPlayer);
			if (localPlayer != null || subscribed)
			{
				localPlayer = null;
				subscribed = false;
				TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor, OnBaseActorChange);
			}
		}
        private void OnBaseActor(BaseActor instance, bool activated)
        {
            logger.Log("OnBaseActor actor={0} localPlayer={1}", actor, localPlayer);
            if (activated)
            {
                // Only local actors are followed; a newer local actor replaces the earlier target.
                if (instance.isLocal)
                {
                    localPlayer = instance;
                    startFollowTarget();
                }
            }
            else
            {
                // Only deactivation of the followed local player clears it, after which
                // UpdateState returns early.
                if (localPlayer != null && instance == localPlayer)
                {
                    localPlayer = null;
                    stopFollowTarget();
                }
            }
        }
        private void OnBaseActorChange(BaseActor instance, object data)
        {
            logger.Log("OnBaseActorChange actor={0} localPlayer={1}", actor, localPlayer);
            // Any change on any actor refreshes this label, not only changes of its own actor.
            UpdateState();
        }

        public void UpdateState()
        {
            if (localPlayer == null)
            {
				return;
			}
			// Health is shown as a truncated whole number and is written only when that value
			// differs.
			if (playerHealthbar.value != (int)actor.CurrentHealth)
			{
				playerHealthbar.value = (int)actor.CurrentHealth;
			}
			if (actor.IsPlaying || actor.IsPaused)
			{
				if (playerHealthbar.value != (int)actor.CurrentHealth)
				{
					playerHealthbar.value = (int)actor.CurrentHealth;
				}
			}
			else
			{
				// While the actor is neither playing nor paused, the bar is forced to 0.
				if (playerHealthbar.value > 0)
				{
					playerHealthbar.value = 0;
				}
			}
			Vector3 lookAtPos = lookAtTarget.transform.position;
			// Setting the target's height to this object's own height keeps LookAt a turn about
			// the vertical axis without tilt, and makes the measured distance horizontal.
			lookAtPos.y = _myTransform.position.y;
			_myTransform.LookAt(lookAtPos);
			distance = (_myTransform.position - lookAtPos).magnitude;
			calculateScaleMultiplayer();
			_myTransform.localScale = _originalScale * scaleMultiplier;
		}

		private void calculateScaleMultiplayer()
		{
            // With distance1 10 and maxScale 4, distance 8 gives 1, distance 25 gives 2.5, and
            // distance 50 gives 5, which is capped to 4.
            if (distance < distance1)
            {
                scaleMultiplier = 1;
            }
            else
            {
				scaleMultiplier = Mathf.Min(maxScale, Mathf.Max(1, distance / distance1));
			}
        }

		private void startFollowTarget()
		{
			WeaponActor _weaponActor = localPlayer as WeaponActor;
			// The sensor transform is preferred when present; otherwise the actor's own transform
			// is faced.
			if (_weaponActor != null && _weaponActor.sensor != null)
			{
				lookAtTarget = _weaponActor.sensor.transform;
			}
			else
			{
				lookAtTarget = localPlayer.transform;
			}
            logger.Log("startFollowTarget actor={0} localPlayer={1} lookAtTarget={2}", actor, localPlayer, lookAtTarget);
		}
		private void stopFollowTarget()
		{
            logger.Log("stopFollowTarget actor={0} localPlayer={1}", actor, localPlayer);
		}

		public Canvas3DPlayerInfo Setup3DCanvas(BaseActor actor)
		{
            logger.Log("Setup3DCanvas actor={0}", actor);
			this.actor = actor;
			playerName.text = (string)actor.PlayerName;
			// The bar counts in whole numbers from 0 up to the actor's initial health.
			playerHealthbar.wholeNumbers = true;
			playerHealthbar.minValue = 0;
			playerHealthbar.maxValue = (int)actor.InitialHealth;
			playerHealthbar.value = (int)actor.CurrentHealth;
			return this;
		}
		/// <summary>
		/// Netbot actors get their own prefab. The result is the new copy's component, already set
		/// up for the actor, not this instance.
		/// </summary>
		public Canvas3DPlayerInfo Setup3DCanvas(BaseActor actor, Transform mountPoint)
		{
			string res_name = actor.isNetbot ? PREFAB_NAME_NETBOT : PREFAB_NAME;
			GameObject canvasPrefab = ResourceLoader.Load<GameObject>(res_name);
			GameObject obj = ObjectManager.Instantiate(mountPoint.gameObject, canvasPrefab, mountPoint.position, mountPoint.rotation);
			Canvas3DPlayerInfo info = obj.GetComponentInChildren<Canvas3DPlayerInfo>();
			return info.Setup3DCanvas(actor);
		}
	}
}
