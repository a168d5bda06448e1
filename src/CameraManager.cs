/*
 * Switches the view between the local player's camera and one death camera that follows a target.
 * This singleton looks both cameras up lazily and caches them. SpawnPlayerDisplayMech builds a
 * rendered mech at a given transform and passes it to the same switch.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Scene;
using GALTARIO.Game.UI.InMenu;

public class CameraManager : UnitySingleton<CameraManager> {

	private GameObject _playerCam;

	private GameObject _deathCam;

	public static GameObject DeathCamera {
		get {
			// The cache matters because Awake deactivates the death camera, and a tag search does
			// not find inactive objects.
			if (Instance._deathCam == null) {
				Instance._deathCam = GameObject.FindGameObjectWithTag("DeathCamera");
			}
			return Instance._deathCam;
		}
	}

	public static GameObject LocalPlayerCamera {
		get {
			if (Instance._playerCam == null) {
				// Takes the first Camera under the local player, inactive ones included.
				Instance._playerCam = RoomManager.getRoomManager().GetLocalPlayer().GetComponentsInChildren<Camera>(true)[0].gameObject;
			}
			return Instance._playerCam;
		}
	}

	protected override void Awake() {
		base.Awake();
		DeathCamera.SetActive(false);
	}

	public static void EnableDeathCam(GameObject target) {
		LocalPlayerCamera.SetActive(false);
		DeathCamera.transform.position = target.transform.position;
		DeathCamera.GetComponent<UnitySampleAssets.Cameras.AutoCam>().SetTarget(target.transform);
		DeathCamera.SetActive(true);
	}

	public static void DisableDeathCam() {
		LocalPlayerCamera.SetActive(true);
		DeathCamera.SetActive(false);
	}

	public static void SpawnPlayerDisplayMech(Transform place) {
		GameObject go = new GameObject("DisplayMech");
		go.transform.position = place.position;
		go.transform.rotation = place.rotation;
		MechDisplay md = go.AddComponent<MechDisplay>();
		md.Render();
		CameraManager.EnableDeathCam(go);
	}
}
