/*
 * Test helper that equips every listed weapon model on every listed manager at startup. Models
 * make the outer loop and managers the inner one. Each manager therefore ends with the last model
 * selected, because AddWeapon always switches to the weapon it adds.
 */
using UnityEngine;

using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Game.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Weapon
{
	public class PlayerWeaponManagerTester : MonoBehaviour
	{
		public PlayerWeaponManager[] weaponManagers;
		public ID[] weaponModels;

		static Logger logger = LogManager.GetCurrentClassLogger();

		void Start()
		{
			logger.Log("Start weaponManagers={0} weaponModels={1}", weaponManagers.Length, weaponModels.Length);

			for (int i = 0; i < weaponModels.Length; i++)
			{
				// Each ID is looked up in Storage, and every manager gets the same model object.
				var weaponModel = Storage.GetWeapon(weaponModels[i]);

				logger.Log("weaponModel={0}", weaponModel);

				for (int j = 0; j < weaponManagers.Length; j++)
				{
					add(weaponManagers[j], weaponModel);
				}
			}
		}

		void add(PlayerWeaponManager weaponManager, WeaponModel weaponModel)
		{
			string resourcePath = ResourceResolver.ResolvePath<GameObject>(weaponModel, ResourceResolver.Suffix.WEAPON);

			logger.Log("resourcePath={0}", resourcePath);

			// ResourceLoader is used here instead of Resources.Load, and this prefab overload
			// bypasses the same-model check in AddWeapon(WeaponModel).
			var weaponPrefab = ResourceLoader.Load<GameObject>(resourcePath);

			logger.Log("weaponPrefab={0}", weaponPrefab);

			weaponManager.AddWeapon(weaponPrefab, weaponModel);
		}
	}
}
