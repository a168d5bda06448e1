/*
 * Marks a scene object as poolable and lets it send itself back to the pool that owns it, or
 * destroy itself when it has no pool.
 */
using UnityEngine;

namespace GALTARIO.Game.Pool
{
    public class PoolableObject : MonoBehaviour {
		
		public ObjectPool Pool { get; set; }
		
		public bool IsInUse { get; set; }
		
		[SerializeField]
		private bool AutoDestroy = false;
		[SerializeField]
		private float DestroyAfter;
		
		public virtual void Refresh() {
			if (AutoDestroy) {
				// Invoke looks the method up by its name string, so renaming ReturnToPool silently
				// stops the timed return.
				Invoke("ReturnToPool", DestroyAfter);
			}
		}

		public virtual void ReturnToPool() {
			if (Pool != null) {
				Pool.ReturnObject(this);
			}
			else {
				Destroy(gameObject);
			}
		}
		
	}
}
