/*
 * Test spawner that warms one pool per ObjToSpawn entry at Start. Update then takes objects from
 * GameObjectPool at its own position in round-robin order, one every SpawnInterval seconds.
 * AutoDestroy objects go back to the pool after LifeTime seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;
using GALTARIO.Game.Pool;

namespace Testing
{
	[System.Serializable]
	public class ObjInfo
	{
		public PoolableObject Obj;
		public bool AutoDestroy;
		public int PoolSize= 10;
		public float LifeTime = 1f;
	}
	
	public class PooledObjFountain : MonoBehaviour
	{
		public float SpawnInterval = 1f;
		public ObjInfo[] ObjToSpawn;

		public bool Enabled = true;
		
		private float _counter;
		private int index = 0;
		
		void Start()
		{
			if(ObjToSpawn!= null)
			{
				foreach(ObjInfo info in ObjToSpawn)
				{
					GameObjectPool.WarmPool(info.Obj, info.PoolSize);
				}
			}
		}
		
		void Update ()
		{
			if(!Enabled) return;
			
			if(_counter <= 0)
			{
				// index only grows, and the modulo picks the entry, so with three entries the
				// calls use 0, 1, 2, 0, 1 and so on.
				int current = index++ % ObjToSpawn.Length;
				
				PoolableObject obj = ObjToSpawn[current].Obj;
				Vector3 pos = transform.position;
				GameObject newObj = GameObjectPool.Instantiate(obj, pos, Quaternion.identity);
				
				if(ObjToSpawn[current].AutoDestroy)
				{
					StartCoroutine(Release(newObj, ObjToSpawn[current].LifeTime));
				}
				
				_counter = SpawnInterval;
			}
			else
			{
				_counter -= Time.deltaTime;
			}
		}
		
		IEnumerator Release(GameObject obj, float time)
		{
			yield return new WaitForSeconds(time);
			GameObjectPool.ReleaseObject(obj);
		}
	}
}
