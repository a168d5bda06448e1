/*
 * Gives an actor's weapon mount one active weapon at a time. Each AddWeapon overload narrows its
 * input, from model to resource path to prefab, and the prefab overload does the work. That
 * overload instantiates the weapon at this GameObject, ties its BaseShooter to the enclosing actor
 * and model, and parents it here under a unique name. It then switches to the new weapon. Each
 * switch or removal updates the inherited shooter and notifies subscribers of this manager's
 * TypeConnector topic, which exists only while the component is enabled.
 */
using System.Collections.Generic;

using UnityEngine;

using GALTARIO.Game.Model;
using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Util;

using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Core;

namespace GALTARIO.Game.Weapon
{
	public class PlayerWeaponManager : SwitchableWeaponManager, ITopic
	{
		[Header("Live data")]
		[SerializeField]
		GameObject currentWeapon;

		/// <summary>
		/// Weapons parented here, keyed by their final, numbered name. RemoveAllWeapons empties it.
		/// </summary>
		Dictionary<string, GameObject> weaponCache = new Dictionary<string, GameObject>();
		static Logger logger = LogManager.GetCurrentClassLogger();

		void Start()
		{
			// A weapon set in the inspector but never added through addWeapon is not in the cache,
			// so it is dropped.
			if (!weaponCache.ContainsValue(currentWeapon))
			{
				currentWeapon = null;
			}
		}

		void OnEnable()
		{
			// Registering on enable and unregistering on disable limits notifications to the
			// enabled period.
			TypeConnector<PlayerWeaponManager>.Instance.RegisterTopic(this);
		}

		void OnDisable()
		{
			TypeConnector<PlayerWeaponManager>.Instance.UnregisterTopic(this);
		}

		void notifyWeaponChanged()
		{
			logger.Log("NotifyTopicChanged data={0}", GetShooter());
			// Subscribers get the current shooter, which is null after RemoveAllWeapons.
			TypeConnector<PlayerWeaponManager>.Instance.NotifyTopicChanged(this, GetShooter());
		}

		public override GameObject AddWeapon(WeaponModel weaponModel)
		{
			// Only the active weapon is compared by model id. A model that matches a cached but
			// inactive weapon still gets a new instance.
			if (currentWeapon != null && shooter != null && shooter.getWeaponModelId() == weaponModel.Id)
			{
				logger.Log("AddWeapon {0} weaponModel={1} IGNORED_FOUND_ALREADY", weaponMountPosition, weaponModel);

				return currentWeapon;
			}

			logger.Log("AddWeapon {0} weaponModel={1}", weaponMountPosition, weaponModel);

			string resourcePath = ResourceResolver.ResolvePath<GameObject>(weaponModel, ResourceResolver.Suffix.WEAPON);

			logger.Log("AddWeapon {0} resourcePath={1}", weaponMountPosition, resourcePath);

			return AddWeapon(resourcePath, weaponModel);
		}

		/// <summary>
		/// Loads the prefab through Resources, so the path is relative to a Resources folder.
		/// </summary>
		public override GameObject AddWeapon(string weaponPrefabName, WeaponModel weaponModel)
		{
			logger.Log("AddWeapon {0} weaponPrefabName={1} weaponModel={2}", weaponMountPosition, weaponPrefabName, weaponModel);

			var weaponPrefab = Resources.Load(weaponPrefabName, typeof(GameObject)) as GameObject;

			logger.Log("Loaded prefab={0}", weaponPrefab.GetName());

			return AddWeapon(weaponPrefab, weaponModel);
		}

		public GameObject AddWeapon(GameObject weaponPrefab, WeaponModel weaponModel)
		{
			logger.Log("AddWeapon {0} weaponPrefab={1} weaponModel={2}", weaponMountPosition, weaponPrefab.GetName(), weaponModel);

			GameObject mountPoint = this.gameObject;

			// The instance starts at the mount's position and rotation. addWeapon then parents it
			// here.
			GameObject weaponGameObject = ObjectManager.Instantiate(weaponPrefab, mountPoint.transform.position, mountPoint.transform.rotation);
			// The prefab must carry a BaseShooter component, because its methods are called below
			// without a null check.
			BaseShooter shooter = weaponGameObject.GetComponent<BaseShooter>();

			if (shooter.GetParentActor() == null)
			{
				// A shooter with no actor yet takes the nearest BaseActor on this object or its
				// ancestors.
				var actor = this.gameObject.GetComponentInParent<GALTARIO.Game.Actor.BaseActor>();

				shooter.SetParentActor(actor);
			}

			shooter.SetWeapon(weaponModel);

			weaponGameObject = addWeapon(mountPoint, weaponGameObject);

			// Each added weapon becomes the active one, so the last weapon added wins.
			changeWeapon(weaponGameObject);

			return weaponGameObject;
		}

		public void RemoveAllWeapons()
		{
			// Passing true also finds inactive weapons. These are the stored weapons that are not
			// selected.
			BaseShooter[] shooters = this.gameObject.GetComponentsInChildren<BaseShooter>(true);

			logger.Log("RemoveAllWeapons {0} shooters={1}", weaponMountPosition, shooters.Length);

			for (int i = 0; i < shooters.Length; i++)
			{
				// Destroy is deferred until the end of the frame, but the cache and shooter are
				// cleared at once.
				Object.Destroy(shooters[i].gameObject);
			}

			weaponCache.Clear();

			currentWeapon = null;
			SetShooter(null);

			notifyWeaponChanged();
		}

		void changeWeapon(GameObject newWeapon)
		{
			var prevWeapon = currentWeapon;

			logger.Log("changeWeapon START {0} currentWeapon={1} newWeapon={2}", weaponMountPosition, currentWeapon.GetName(), newWeapon.GetName());

			if (prevWeapon != newWeapon)
			{
				// Only the previous weapon is deactivated. Other cached weapons keep whatever
				// state they have.
				if (prevWeapon != null && prevWeapon.activeSelf == true)
				{
					logger.Log("DISABLE {0} weapon: {1}", this.gameObject.GetName(), prevWeapon.GetName());

					prevWeapon.SetActive(false);
				}

				if (currentWeapon != newWeapon)
				{
					if (newWeapon.activeSelf == false)
					{
						logger.Log("ACTIVATE {0} weapon: {1}", this.gameObject.GetName(), newWeapon.GetName());
						newWeapon.SetActive(true);
					}

					currentWeapon = newWeapon;
					// The shooter is read from the weapon's root object, not from its children.
					SetShooter(currentWeapon.GetComponent<BaseShooter>());
					
					notifyWeaponChanged();
				}
			}
		}

		GameObject addWeapon(GameObject mountPoint, GameObject weaponGameObject)
		{
			logger.Log("addWeapon mountPoint={0} weaponGameObject={1}", mountPoint.name, weaponGameObject.GetName());

			weaponGameObject.transform.SetParent(mountPoint.transform);
			// Placing the weapon last among the mount's children keeps the children in the order
			// they were added.
			weaponGameObject.transform.SetAsLastSibling();

			if (weaponGameObject.name.Contains("(Clone)") == true)
			{
				weaponGameObject.name = weaponGameObject.name.Replace("(Clone)", string.Empty);
			}

			int idx = weaponGameObject.name.IndexOf(':');
			// A name that already has a one- or two-digit prefix, such as "12:Rifle" with the
			// colon at index 2, is kept. Otherwise the name is numbered. For example,
			// "Rifle(Clone)" added to an empty cache becomes "Rifle" and then "1:Rifle".
			if (idx < 1 || idx > 2)
			{
				weaponGameObject.name = string.Format("{0}:{1}", weaponCache.Count + 1, weaponGameObject.name);
			}

			// Dictionary.Add throws if the key already exists. An example is a prefab already
			// named "1:Rifle" that is added twice.
			weaponCache.Add(weaponGameObject.name, weaponGameObject);

			return weaponGameObject;
		}

		public override string ToString()
		{
			return string.Format("{0}:{1}", this.gameObject.name, weaponMountPosition);
		}
	}
}
