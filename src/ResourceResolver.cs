/*
 * Works out and loads asset paths from a game model and an asset type. The path is built as model
 * folder + asset-type folder + optional resource name. Load and the Suffix overloads all pass
 * through ResolvePath. A null from either folder lookup makes the path null, and then nothing is
 * loaded. Weapon folders and names are rewritten to the first tier, so every tier shares one set
 * of assets.
 */
using UnityEngine;
using System.Collections.Generic;
using GALTARIO.Common.Model;
using System.Linq;
using GALTARIO.Common.Unity;

public class ResourceResolver
{
	public enum Suffix { MODEL, DISPLAY, WEAPON, REMOTE_WEAPON, NET, NETBOT };
	static Dictionary<string, int> alf = null;

	public ResourceResolver ()
	{
	}

	/// <summary>
	/// Returns null without loading when no path can be resolved; otherwise hands the path to
	/// ResourceLoader.
	/// </summary>
	public static T Load<T> (IModel model, string resourceName = null) where T : UnityEngine.Object
	{
		string path = ResolvePath<T>(model, resourceName);
		if (path == null)
			return null;

		return ResourceLoader.Load<T> (path);
	}

	public static T Load<T> (IModel model, Suffix suffix) where T : UnityEngine.Object
	{
		return Load <T> (model, ResourceName (model, suffix));
	}

	public static string ResolvePath<T> (IModel model) where T: UnityEngine.Object {
		return ResolvePath<T> (model, string.Empty);
	}

	/// <summary>
	/// A null or empty name yields just the folder path. Example: a weapon with Id "gun.T3.x",
	/// Sprite, Suffix DISPLAY gives "Game/Weapons/gun.T1.x/Graphics/gun.T1.x_display".
	/// </summary>
	public static string ResolvePath<T> (IModel model, string resourceName) where T: UnityEngine.Object
	{
		string folder = GetParentFolder (model);
		string resourceFolder = GetResourceFolder (typeof(T));

		if (folder == null || resourceFolder == null)
			return null;

		string path = folder + resourceFolder;

		if (resourceName != null && resourceName.Length > 0) {
			path += GetFixedNameByTier(model, resourceName);
		}

		return path;
	}

	public static string ResolvePath<T> (IModel model, Suffix suffix) where T : UnityEngine.Object
	{
		return ResolvePath<T> (model, ResourceName (model, suffix));
	}
	
	/// <summary>
	/// The suffix is lowercased: Id "pilotA" with REMOTE_WEAPON gives "pilotA_remote_weapon".
	/// </summary>
	public static string ResourceName (IModel model, Suffix suffix)
	{
		var name = string.Format ("{0}_{1}", model.Id, suffix.ToString ().ToLower ());
		return name;
	}
	
	/// <summary>
	/// Only these three asset types have folders; any other type returns null.
	/// </summary>
	static string GetResourceFolder(System.Type type)
	{
		if (type == typeof(Sprite)) {
			return "Graphics/";
		}

		if (type == typeof(AudioClip)) {
			return "Audio/";
		}

		if(type == typeof(GameObject))	{
			return "Prefabs/";
		}

		return null;
	}

	/// <summary>
	/// Matches the runtime class name exactly, and unmatched names return null. Mech lines, skills
	/// and upgrades share one folder without the Id.
	/// </summary>
	static string GetParentFolder (IModel model)
	{
		string folder = null;
		string modelType = model.GetType().Name;
		
		switch (modelType) {
		case "WeaponModel":
			folder = "Game/Weapons/"+GetFixedWeaponNameByTier(model.Id)+"/";
			break;

		case "PilotModel":
			folder = "Game/Pilots/" + (string)model.Id + "/";
			break;

		case "MechModel":
			folder = "Game/Mechs/" + (string)model.Id + "/";
			break;

		case "SuitModel":
			folder = "Game/Suits/" + (string)model.Id + "/";
			break;

		case "MechLineModel":
			folder = "Game/MechLines/";
			break;

		case "SkillModel":
			folder = "Game/Skills/";
			break;

		case "UpgradeModel":
			folder = "Game/Upgrades/";
			break;

		case "CampaignModel":
			folder = "Cached/Campaign/" + (string)model.Id + "/";
			break;
		}

		return folder;
	}

	/// <summary>
	/// Replaces the second dot-separated segment with "T1", so "gun.T3.x" becomes "gun.T1.x".
	/// </summary>
	static string GetFixedWeaponNameByTier (ID weaponId)
	{
		string devId = weaponId.ToString();
		var nameSlices = devId.Split(new char[]{'.'});
		nameSlices[1] = "T1";

		return string.Join(".", nameSlices);
	}

	/// <summary>
	/// Non-weapon names are returned unchanged.
	/// </summary>
	static string GetFixedNameByTier (IModel model, string name)
	{
		string modelType = model.GetType().Name;
		if(modelType != "WeaponModel")
			return name;

		var nameSlices = name.Split(new char[]{'.'});
		nameSlices[1] = "T1";

		return string.Join(".", nameSlices);
	}
}
