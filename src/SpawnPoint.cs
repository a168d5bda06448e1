/*
 * Spawns enemies for one spawn point, which its parent SpawnPointConfig switches on and off by the
 * player's distance. Start fills any zero limit or distance from that parent config, so the config
 * must sit above this point in the hierarchy. The config calls WantSpawn to test readiness and
 * SpawnObject to spawn. Each spawn uses the next entry of spawnPointData in a round-robin order,
 * and the delay before the following spawn comes from that following entry. Once the cumulative
 * cap is reached, the point is marked exhausted for good.
 */
using UnityEngine;
using EVDEFEN.Common.UI.Window;

/// <summary>
/// A spawn point holds one or more object types that it spawns
/// while the player is in range. The entries of "spawnPointData"
/// are spawned in turn, one per spawn, and the delay until the
/// next spawn is taken from the entry that comes next.
/// </summary>
public class SpawnPoint : MonoBehaviour 
{
	public bool IsActive;
	public bool IsExhausted;
	public float targetDistance2;
	public int maxCumulativeInstanceCount;
	public int cumulativeInstanceCount;

	public float MinSpawnDistance = 0.0f;
	public float MaxSpawnDistance = 0.0f;
	public SpawnPointData[] spawnPointData;

	[HideInInspector]
	public int spawnPointIndex;

	[HideInInspector]
	public SpawnPointConfig config;

	private float nextSpawnTime;

	void Start()
	{
		// The rounded x and z coordinates are added to the name, so a point at x 3.6, z 7.2
		// becomes "Name:(4,7)"; the cast truncates toward zero.
		name = string.Format ("{0}:({1},{2})", name, (int)(transform.position.x + 0.5f), (int)(transform.position.z + 0.5f));

		config = GetComponentInParent<SpawnPointConfig>();
		if (maxCumulativeInstanceCount == 0)
		{
			maxCumulativeInstanceCount = config.maxCumulativeInstanceCount;
		}
		cumulativeInstanceCount = 0;
		if (MinSpawnDistance == 0.0f)
		{
			MinSpawnDistance = config.MinSpawnDistance;
		}
		if (MaxSpawnDistance == 0.0f)
		{
			MaxSpawnDistance = config.MaxSpawnDistance;
		}
		for (int i = 0; i < spawnPointData.Length; ++i)
		{
			SpawnPointData data = spawnPointData[i];
			if (data.spawnDelay == 0.0f)
			{
				data.spawnDelay = config.spawnDelay;
			}
		}
		spawnPointIndex = 0;
	}

	public bool WantSpawn()
	{
		// This test matches the checks in SpawnPoint(), and a cap of zero means unlimited, so the
		// config can count ready points before it counts live enemies.
		return (IsActive && !IsExhausted && (Time.time > nextSpawnTime)
			&& (maxCumulativeInstanceCount == 0 || cumulativeInstanceCount < maxCumulativeInstanceCount)
			);
	}

	/// <summary>
	/// Returns the actual number of spawned objects.
	/// </summary>
	/// <returns>The object.</returns>
	public int SpawnObject()
	{
		int rs = 0;

		if (IsActive && !IsExhausted && (Time.time > nextSpawnTime))
		{
			if (maxCumulativeInstanceCount == 0 || cumulativeInstanceCount < maxCumulativeInstanceCount)
			{
				++cumulativeInstanceCount;
				// The index wraps, so with three entries spawns use them in the order 0, 1, 2, 0.
				rs += SpawnObject (spawnPointData [spawnPointIndex]);
				if (++spawnPointIndex >= spawnPointData.Length)
				{
					spawnPointIndex = 0;
				}
			}

			// After a spawn that reaches the cap, no delay is set; the point is marked exhausted
			// instead, and the config never reactivates an exhausted point.
			if (maxCumulativeInstanceCount == 0 || cumulativeInstanceCount < maxCumulativeInstanceCount)
			{
				nextSpawnTime = Time.time + spawnPointData[spawnPointIndex].spawnDelay;
			}
			else
			{
				IsActive = false;
				IsExhausted = true;
				Debug.LogWarning ("SpawnPoint is exhausted: " + gameObject.name);
			}
		}

		return rs;
	}

	private int SpawnObject(SpawnPointData spawnPointData)
	{
		if (spawnPointData.prefab != null)
		{
			if (string.IsNullOrEmpty (spawnPointData.originalName))
			{
				spawnPointData.originalName = spawnPointData.prefab.name;
			}

			GameObject go = EVDEFEN.Common.Game.UnitySingleton<EVDEFEN.Common.Game.ObjectManager>.Instance.Instantiate("SpawnedObjects", spawnPointData.prefab, transform.position, transform.rotation);
			// The config's counter gives each name it spawns a unique suffix, such as "Sentry-12".
			go.name = string.Format ("{0}-{1}", spawnPointData.originalName, ++config.CumulativeInstanceCount);
			if (!go.activeSelf)
			{
				go.SetActive (true);
			}
			ScoreFlashProxy.PushLocal ("Warning, new enemy spawned!");
		}

		// This returns 1 even when the prefab is null, so that spawn still counts toward the
		// config's per-check limit.
		return 1;
	}

}
