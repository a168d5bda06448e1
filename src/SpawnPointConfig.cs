/*
 * Runs one group of spawn points against a target found by tag. Awake finds the target and the
 * child points, and squares the distance band. Update runs every spawnCheckFrequency seconds. When
 * the target has moved, it recomputes each point's squared distance, activates the points inside
 * their band, deactivates those outside it, and sorts the points nearest first. It then spawns from
 * the ready points in that order until the live cap for instanceTag is reached. PlayerTracker
 * events pause the group on player death and resume it on start.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GALTARIO.Util;
using EVDEFEN.Common;
using EVDEFEN.Common.Game;

/// <summary>
/// This script is a container for a group of spawn points. You can think of
/// one spawn controller as one 'episode' or 'level'. Other spawn point rules
/// are being controlled by this script. The 'target' is the first object found
/// with the tag 'targetTag' unless it is assigned directly.
/// </summary>
public class SpawnPointConfig : MonoBehaviour 
{
	/// <summary>
	/// Every SpawnPoint of this config adds to this count, which Update compares with
	/// maxCumulativeInstanceCount.
	/// </summary>
	public int CumulativeInstanceCount = 0;

	public float spawnCheckFrequency = 2.0f;
	public string targetTag = "Player";
	public string instanceTag = "Enemy";
	public Transform target;
	public int maxCurrentInstanceCount;
	public int maxCumulativeInstanceCount;
	public float spawnDelay;
	public float MinSpawnDistance;
	public float MaxSpawnDistance;

	private List<SpawnPoint> spawnPoints = new List<SpawnPoint>();
	
	/// <summary>
	/// The config's band squared; for example, a MaxSpawnDistance of 30 gives 900. Update compares
	/// each point's own band, squared the same way, with sqrMagnitude without a square root.
	/// </summary>
	public float minSpawnDistance2;
	public float maxSpawnDistance2;

	/// <summary>
	/// This starts at Vector3.zero. Distances and activation are only recomputed once the target's
	/// position differs from the stored one.
	/// </summary>
	private Vector3 lastTargetPos;

	private float nextSpawnCheckTime;

	static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger ();

	void Awake()
	{
		if (target == null && !string.IsNullOrEmpty(targetTag))
		{
			GameObject player = GameObject.FindGameObjectWithTag(targetTag);
			if (player != null)
			{
				target = player.transform;
			}
		}
		if (target == null)
		{
			logger.LogError ("Unable to find target to 'detect' for: " + this.gameObject.name);
			// A disabled behaviour gets no Start or Update, so no tracker subscription is made.
			this.enabled = false;
			return;
		}
		spawnPoints.AddRange (GetComponentsInChildren<SpawnPoint>(true));
		for (int i = 0; i < spawnPoints.Count; ++i)
		{
			SpawnPoint sp = spawnPoints[i];
			if (!sp.gameObject.activeSelf)
			{
				logger.LogError ("SpawnPoint '{0}' should not be started de-activated because 'SpawnPointConfig' controls its state!", UnityBehaviour.GetHierarchy(sp));
				// The point is activated so that its Start runs and fills its defaults from this
				// config.
				sp.gameObject.SetActive (true);
			}
		}
		minSpawnDistance2 = MinSpawnDistance * MinSpawnDistance;
		maxSpawnDistance2 = MaxSpawnDistance * MaxSpawnDistance;
	}

	void Start() 
	{
		TypeConnector<PlayerTracker>.Instance.SubscribeToTopic (OnPlayerTracker, null);

		// Zero makes the first Update run a check at once.
		nextSpawnCheckTime = 0;
	} // end Start()

	void OnDestroy()
	{
		TypeConnector<PlayerTracker>.Instance.UnsubscribeFromTopic (OnPlayerTracker, null);
	}

	void OnPlayerTracker(PlayerTracker playerTracker, bool enabled)
	{
		if (enabled)
		{
			onPlayerStart (playerTracker.gameObject);
		}
		else
		{
			onPlayerDead (playerTracker.gameObject);
		}
	}

	/// <summary>
	/// When player go back into game or initially get into the game, this will be called.
	/// Spawn checks resume right away.
	/// </summary>
	/// <param name="player">Player.</param>
	private void onPlayerStart(GameObject player)
	{
		logger.Log ("Player has started for '{0}'", UnityBehaviour.GetHierarchy(this));

		nextSpawnCheckTime = 0;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// When player is dead, this will be called.
	/// </summary>
	/// <param name="player">Player.</param>
	private void onPlayerDead(GameObject player)
	{
		logger.Log ("Player has died for '{0}'", UnityBehaviour.GetHierarchy(this));

		// Setting MaxValue and deactivating the object both stop Update, and deactivating also
		// turns off the child points. The tracker subscription stays in place, which lets
		// onPlayerStart bring the group back.
		nextSpawnCheckTime = float.MaxValue;
		gameObject.SetActive (false);
	} // end onPlayerDead()

	void Update()
	{
		if (Time.time < nextSpawnCheckTime)
		{
			return;		// too early to check
		}

		if (CumulativeInstanceCount >= maxCumulativeInstanceCount
		    && maxCumulativeInstanceCount > 0)
		{
			// Optimization: Disable this script if there's already enough cumulative instances
			enabled = false;
			return;
		}
		// The next check is scheduled before the distance and spawn work, so the interval is
		// steady.
		nextSpawnCheckTime = Time.time + spawnCheckFrequency;

		if (lastTargetPos != target.position)
		{
			lastTargetPos = target.position;
			for (int i = 0; i < spawnPoints.Count; ++i)
			{
				SpawnPoint sp = spawnPoints[i];
		
				sp.targetDistance2 = (sp.transform.position - lastTargetPos).sqrMagnitude;
				// Each point's own band, which Start fills from this config when the point sets none.
				float min2 = sp.MinSpawnDistance * sp.MinSpawnDistance;
				float max2 = sp.MaxSpawnDistance * sp.MaxSpawnDistance;
				if (sp.IsActive)
				{
					// Both comparisons are strict. A point exactly at a band edge stays active if
					// it is already active, and is not activated if it is inactive.
					if (sp.targetDistance2 < min2 
					    || sp.targetDistance2 > max2)
					{
						sp.IsActive = false;
					}
				}
				else
				{
					if (!sp.IsExhausted
				    	&& sp.targetDistance2 > min2
				    	&& sp.targetDistance2 < max2)
					{
						sp.IsActive = true;
					}
				}
			}
			// Nearest first, so that when the live cap cuts the spawn loop short, the closest
			// points spawn.
			spawnPoints.Sort (delegate(SpawnPoint o1, SpawnPoint o2)
				{
					return o1.targetDistance2.CompareTo (o2.targetDistance2);
				});
		}

		// This first pass avoids the tag search when no point is ready.
		int wantSpawnCount = 0;
		for (int i = 0; i < spawnPoints.Count; ++i)
		{
			SpawnPoint sp = spawnPoints[i];
			if (sp.WantSpawn ())
			{
				++wantSpawnCount;
			}
		}

		if (wantSpawnCount > 0)
		{
			// Check whether I'm allowed to spawn
			int remainingInstanceCount;
			if (maxCurrentInstanceCount == 0)
			{
				// this is take 'max' value for int
				remainingInstanceCount = Int32.MaxValue;
			}
			else
			{
				// For example, a cap of 5 with 3 tagged enemies alive gives 2. At or over the cap,
				// the result is zero or less, and the loop below breaks at once.
				remainingInstanceCount = maxCurrentInstanceCount - GameObject.FindGameObjectsWithTag(instanceTag).Length;
			}

			// Spawn all those who are far enough to spawn
			int spawnedInstanceCount = 0;
			for (int i = 0; i < spawnPoints.Count; ++i)
			{
				if (spawnedInstanceCount >= remainingInstanceCount)
				{
					// no need to continue this for-loop!
					break;
				}

				SpawnPoint sp = spawnPoints[i];
				if (sp.WantSpawn ())
				{
					spawnedInstanceCount += sp.SpawnObject ();
				}
			}
		}
	}
}
