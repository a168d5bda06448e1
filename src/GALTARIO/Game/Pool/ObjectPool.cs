/*
 * Holds the copies of one poolable prefab for GameObjectPool. Spare copies wait inactive under
 * this object; GetObject hands one out, making a new copy when none is spare, and ReturnObject
 * takes it back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GALTARIO.Game.Pool
{
    public class ObjectPool : MonoBehaviour {

		public PoolableObject ObjPrefab;

		private Stack<PoolableObject> _spare = new Stack<PoolableObject>();

		public void WarmPool(PoolableObject prefab, int size) {
			ObjPrefab = prefab;
			for (int i = 0; i < size; i++) {
				_spare.Push(MakeObject());
			}
		}

		public PoolableObject GetObject(Vector3 position, Quaternion rotation) {
			PoolableObject obj = null;
			// A spare copy destroyed from outside compares equal to null and is skipped.
			while (obj == null && _spare.Count > 0) {
				obj = _spare.Pop();
			}
			if (obj == null) {
				obj = MakeObject();
			}
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.IsInUse = true;
			obj.gameObject.SetActive(true);
			obj.Refresh();
			return obj;
		}

		/// <summary>
		/// A copy that is already back is not taken twice; a pending timed return is dropped.
		/// </summary>
		public void ReturnObject(PoolableObject obj) {
			if (!obj.IsInUse) {
				return;
			}
			obj.CancelInvoke("ReturnToPool");
			obj.IsInUse = false;
			obj.gameObject.SetActive(false);
			obj.transform.SetParent(transform);
			_spare.Push(obj);
		}

		private PoolableObject MakeObject() {
			PoolableObject obj = Instantiate(ObjPrefab, transform);
			obj.name = ObjPrefab.name;
			obj.Pool = this;
			obj.IsInUse = false;
			obj.gameObject.SetActive(false);
			return obj;
		}
	}
}
