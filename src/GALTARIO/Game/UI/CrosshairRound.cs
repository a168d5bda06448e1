/*
 * Sizes and colors a three-part crosshair for the local player. It subscribes to type-connector
 * topics. Weapon managers of the local player are kept in a map with their current shooters, and
 * the local non-bot actor supplies the team number and the shooting controller. Every frame it
 * turns each shooter's accuracy into a size for the left and right images. It then swaps the
 * center's sprite or color according to whether the controller has a target and whether that
 * target is on the player's team. Hide and Show toggle the three images and pause or resume these
 * updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Core;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Game.Weapon;

namespace GALTARIO.Game.UI
{
	public class CrosshairRound : MonoBehaviour
	{
		// Minimum distance between the left and the right elements
		public float MinRadius = 15f;

		// Maximum distance between the left and the right element
		public float MaxRadiusMultiplier = 20f;
		
		public Color CrosshairColor;
		public Color AimPointShootingColor;
		public Color AimPointFriendlyColor = Color.blue;
		public Sprite AimPointShootingSprite; // If present, color is not used and this sprite will be show instead

		// Current crosshair accuracy
		private float minRadius;
		/// <summary>
		/// Working values that Update overwrites for each shooter; nothing carries over between
		/// frames.
		/// </summary>
		private float minCurrentAccuracy;
		private float maxBaseAccuracy;
		private float accuracyRatio;
		private float currentRadius;
		private float maxOffset;
		
		private RectTransform left;
		private RectTransform right;
		private Image center;
		/// <summary>
		/// Maps each of the local player's weapon managers to its active shooter. Update does
		/// nothing while the map is empty.
		/// </summary>
		private Dictionary<PlayerWeaponManager, BaseShooter> _shooterMap;
		private Sprite _centerOriginalSprite;
		private ShootingController _shootingController;
		
		private RectTransform temp;
		
		bool registered;
		bool hidden;
		/// <summary>
		/// The local actor's team, or -1 when its team is unknown; centerColor compares it with the
		/// target's team.
		/// </summary>
		private int teamNumber;
		
		private BaseActor currentTarget;
		
		void Awake()
		{
			// Needs children named left, right and center. The center's starting sprite is kept so
			// it can be restored when nothing is targeted.
			left = transform.FindChild("left").GetComponent<RectTransform>();
			right = transform.FindChild("right").GetComponent<RectTransform>();
			center = transform.FindChild("center").GetComponent<Image>();

			_centerOriginalSprite = center.sprite;

			left.GetComponent<Image>().color = CrosshairColor;
			right.GetComponent<Image>().color = CrosshairColor;
			center.color = CrosshairColor;

			_shooterMap = new Dictionary<PlayerWeaponManager, BaseShooter>();
		}

		void OnEnable()
		{
			// The flag stops re-enabling from subscribing twice. Unsubscribing happens only on
			// destroy, so the handlers keep running while the object is disabled.
			if (!registered)
			{
				registered = true;
				TypeConnector<PlayerWeaponManager>.Instance.SubscribeToTopic(OnWeaponManager, OnWeaponChange);
				TypeConnector<BaseActor>.Instance.SubscribeToTopic(OnBaseActor, null);
			}
		}

		void OnDestroy()
		{
			if (registered)
			{
				TypeConnector<PlayerWeaponManager>.Instance.UnsubscribeFromTopic(OnWeaponManager, OnWeaponChange);
				TypeConnector<BaseActor>.Instance.UnsubscribeFromTopic(OnBaseActor, null);
				registered = false;
			}
		}
		
		private void OnBaseActor(BaseActor instance, bool activated)
		{
			// Only a local, non-bot actor sets the team and the controller, and a later matching
			// actor overwrites them.
			if (activated && instance.isLocal && !instance.isNetbot)
			{
				teamNumber = instance.Team == Scene.TeamNumber.UNKOWN ? -1 : instance.Team;
				
				WeaponActor weaponActor = instance as WeaponActor;
				if (weaponActor != null)
				{
					_shootingController = weaponActor.shootingController;
				}
			}
		}

		/// <summary>
		/// A new shooter is stored only for the local player's manager, but a null shooter drops
		/// the entry for any manager.
		/// </summary>
		void OnWeaponChange(PlayerWeaponManager manager, object obj) {
             BaseShooter shooter = (BaseShooter)obj;
             BaseActor actor = manager.GetComponentInParent<BaseActor>();
             if (actor.IsLocalPlayer && shooter != null) {
                _shooterMap[manager] = shooter;
             } else if (shooter == null) {
                _shooterMap.Remove(manager);
             }
        }
        /// <summary>
        /// A deactivated manager is dropped. An activated manager of the local player is added with
        /// its shooter, unless it is already tracked or reports no shooter.
        /// </summary>
        void OnWeaponManager(PlayerWeaponManager manager, bool active) {
            if (!active) {
                _shooterMap.Remove(manager);
                return;
            }
            BaseActor actor = manager.GetComponentInParent<BaseActor>();
            if (active && actor.IsLocalPlayer && !_shooterMap.ContainsKey(manager)) {
               BaseShooter shooter = manager.GetShooter();
               if (shooter != null) {
                    _shooterMap.Add(manager, shooter);
                }
            }
        }
        
        public void Hide()
		{
			hidden = true;
			center.gameObject.SetActive(false);
			left.gameObject.SetActive(false);
			right.gameObject.SetActive(false);
		}
		
		public void Show()
		{
			hidden = false;
			center.gameObject.SetActive(true);
			left.gameObject.SetActive(true);
			right.gameObject.SetActive(true);
		}

		void Update() {
			if (_shooterMap.Count == 0 || hidden) {
				return;
			}

			foreach (KeyValuePair<PlayerWeaponManager, BaseShooter> kvPair in _shooterMap) {
				BaseShooter shooter = kvPair.Value;
				minCurrentAccuracy = shooter.shooterState.currentAccuracy;
				maxBaseAccuracy = shooter.BaseAccuracy();
				accuracyRatio = minCurrentAccuracy / maxBaseAccuracy;
				// Higher base accuracy pulls the smallest size toward 1, and the current accuracy
				// moves the size between MaxRadiusMultiplier and that minimum; Mathf.Lerp clamps t
				// to the range 0 to 1. Example with the defaults: base 75 gives minRadius 20 + (1
				// − 20) × 0.75 = 5.75. Current 60 gives a ratio of 0.8, so currentRadius is 20 +
				// (5.75 − 20) × 0.8 = 8.6, and each image becomes 15 × 8.6 = 129 units square.
				minRadius = Mathf.Lerp(MaxRadiusMultiplier, 1, (maxBaseAccuracy / 100));
				currentRadius = Mathf.Lerp(MaxRadiusMultiplier, minRadius, accuracyRatio);

				// With two or more weapons, each shooter sizes only the image on its mount side,
				// and any mount other than Right uses left. With one weapon, both images take its
				// size.
				if (_shooterMap.Count > 1)
				{
					RectTransform currentTransform;
					if (kvPair.Key.GetWeaponMountPosition () == WeaponMountPosition.Right) {
						currentTransform = right;
					} else {
						currentTransform = left;
					}
					currentTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, MinRadius * currentRadius);
					currentTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, MinRadius * currentRadius);
				}
				else
				{
					right.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, MinRadius * currentRadius);
					right.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, MinRadius * currentRadius);
					left.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, MinRadius * currentRadius);
					left.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, MinRadius * currentRadius);
				}
			}
			
			// When a sprite is set, the center switches between that sprite and the original one.
			// Otherwise it takes the friendly or hostile color, and it goes back to CrosshairColor
			// when there is no target.
			if (_shootingController != null)
			{
					currentTarget = _shootingController.CurrentTarget();
				
					if (currentTarget != null)
					{
						if (AimPointShootingSprite != null)
						{
							center.sprite = AimPointShootingSprite;
						}
						else
						{
							center.color = centerColor(currentTarget); 
						}
						
					
					} else
					{
						if (AimPointShootingSprite != null) 
						{
							center.sprite = _centerOriginalSprite;
							
						} else
						{
							center.color = CrosshairColor;

						}
					}
			}
		}
		
		private Color centerColor(BaseActor actor)
		{
			return teamNumber == actor.Team ? AimPointFriendlyColor : AimPointShootingColor;
		}
	}
}
