/*
 * Keeps reusable copies of scene prefabs so that objects can be handed out and taken back instead
 * of being created and destroyed each time. A single scene-wide instance maps each prefab's
 * PoolableObject component to the ObjectPool that holds its copies. Pools come from ObjectPool
 * children that already exist at Awake, or from an explicit WarmPool call. Instantiate never
 * creates a pool on its own, so a prefab must be warmed first or it returns null. The GameObject
 * overloads only look up the PoolableObject component and then defer to the PoolableObject
 * overloads.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GALTARIO.Game.Pool {
	public class GameObjectPool : GALTARIO.Common.Unity.UnitySingleton<GameObjectPool>
    {
		private Dictionary<PoolableObject, ObjectPool> _pools = new Dictionary<PoolableObject, ObjectPool>();

        public GameObjectPool()
        {}

		/// <summary>
		/// Registers every ObjectPool already placed under this object, keyed by its prefab; two
		/// children holding the same prefab make Dictionary.Add throw.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			
			ObjectPool[] pools = GetComponentsInChildren<ObjectPool>();
			for (int i = 0; i < pools.Length; i++) {
				_pools.Add(pools[i].ObjPrefab, pools[i]);
			}
		}
		
		public static bool IsPooled(GameObject prefab) {
			PoolableObject pooledObj = GetPoolable(prefab);
			if (pooledObj != null)
				return IsPooled(pooledObj);
			return false;
		}
		
		public static bool IsPooled(PoolableObject prefab) {
			return Instance._pools.ContainsKey(prefab);
		}

		/// <summary>
		/// Builds a child object named after the prefab plus "_pool", fills it with size copies and
		/// registers it, so later lookups by the same prefab find it.
		/// </summary>
		private void MakePool(PoolableObject prefab, int size) {
			ObjectPool pool = (new GameObject(prefab.name + "_pool")).AddComponent<ObjectPool>();
			pool.gameObject.transform.parent = transform;
			pool.WarmPool(prefab, size);
			_pools.Add(prefab, pool);
		}
		
		public static void WarmPool(GameObject prefab, int size) {
			PoolableObject pooledObj = GetPoolable(prefab);
			if (pooledObj != null)
				WarmPool(pooledObj, size);
		}
		
		/// <summary>
		/// Only one pool per prefab is allowed; a second warm call logs an error and leaves the
		/// existing pool and its size untouched.
		/// </summary>
		public static void WarmPool(PoolableObject prefab, int size) {
			ObjectPool pool;
			if (Instance._pools.TryGetValue(prefab, out pool)) {
				Debug.LogError(prefab.name + " pool is already warmed");
				return;
			}

			Instance.MakePool(prefab, size);
		}
		
		public static GameObject Instantiate(GameObject prefab) {
			return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
		}
		
		public static GameObject Instantiate(PoolableObject prefab) {
			return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
		}
		
		public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
			PoolableObject pooledObj = GetPoolable(prefab);
			if (pooledObj != null) {
				return Instantiate(pooledObj, position, rotation);
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns null and logs an error for an unwarmed prefab rather than falling back to a
		/// normal instantiate.
		/// </summary>
		public static GameObject Instantiate(PoolableObject prefab, Vector3 position, Quaternion rotation) {
			ObjectPool pool;
			if (Instance._pools.TryGetValue(prefab, out pool)) {
				return pool.GetObject(position, rotation).gameObject;
			}
			
            Debug.LogError(prefab.name + " is not pooled");
			return null;
		}
		
		public static void ReleaseObject(GameObject clone) {
			PoolableObject pooledObj = GetPoolable(clone);
			if (pooledObj != null) {
				ReleaseObject(pooledObj);
			}
		}
		
		/// <summary>
		/// The clone decides for itself whether it goes back to its pool or is destroyed.
		/// </summary>
		public static void ReleaseObject(PoolableObject clone) {
			clone.ReturnToPool();
		}

		/// <summary>
		/// Logs the missing component but still returns null, which every caller treats as "do
		/// nothing" or "return null".
		/// </summary>
		private static PoolableObject GetPoolable(GameObject prefab) {
			PoolableObject poolable = prefab.GetComponent<PoolableObject>();
			if (poolable == null) {
				Debug.LogError(prefab.name + " does not have a PoolableObject Component");
			}
			return poolable;
		}
	}

}
