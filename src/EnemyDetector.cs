using UnityEngine;

/// <summary>
/// Looks along the sensor's forward axis (the player's camera unless set) and tells whether the
/// first thing hit carries the enemy tag; FireControllerPlayer fires on it in auto fire.
/// </summary>
public class EnemyDetector : MonoBehaviour
{
	public string enemyTag = "Enemy";
	public float detectionDistance = 10000f;
	public Transform sensor;
	public bool isEnemyDetected;

	void Start()
	{
		if (sensor == null)
		{
			Camera cam = GetComponentInChildren<Camera>();
			sensor = cam != null ? cam.transform : transform;
		}
	}

	void Update()
	{
		RaycastHit hit;
		// The tag may sit on the hit collider or on one of its parents (the enemy's root).
		bool found = false;
		if (Physics.Raycast(new Ray(sensor.position, sensor.forward), out hit, detectionDistance))
		{
			for (Transform t = hit.collider.transform; t != null && !found; t = t.parent)
			{
				found = t.tag == enemyTag;
			}
		}
		isEnemyDetected = found;
	}
}
