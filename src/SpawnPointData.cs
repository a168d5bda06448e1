using System;
using UnityEngine;

/// <summary>
/// One kind of object a SpawnPoint spawns. A class, not a struct, because SpawnPoint writes the
/// defaults through a copy of the reference.
/// </summary>
[Serializable]
public class SpawnPointData
{
	public GameObject prefab;
	/// <summary>
	/// Zero takes the config's spawnDelay.
	/// </summary>
	public float spawnDelay;
	/// <summary>
	/// The prefab's name, taken on the first spawn; spawned objects are named after it.
	/// </summary>
	[HideInInspector]
	public string originalName;
}
