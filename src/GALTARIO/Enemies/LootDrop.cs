using EVDEFEN.Common;
using EVDEFEN.Common.UI.Window;
using UnityEngine;
using GALTARIO.Util;

namespace GALTARIO.Enemies
{
	/// <summary>
	/// This loot is given when the player collides with it, providing clips for the weapons found on the player.
	/// </summary>
	public class LootDrop : MonoBehaviour
	{   
        public string targetTag = "Player";
		public GameObject target;
        public int ClipCount = 1;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        void Start()
        {
            if (target == null && !string.IsNullOrEmpty(targetTag))
            {
                target = GameObject.FindGameObjectWithTag(targetTag);
            }
            if (target == null)
            {
				logger.LogError("Unable to find target for 'LootDrop' on: " + gameObject.name);
                this.enabled = false;
                return;
            }
        }

		// Aparently there are two collision types
		// the first one is just a collision
		void OnCollisionEnter(Collision collision)
		{
			collide(collision.collider);
		}

		// the second one has a sphere collider that is a trigger 
		void OnTriggerEnter(Collider other)
		{
			collide(other);
		}

		private void collide(Collider collider)
		{
			// target is cleared on the first pickup, so a later collision or trigger in the same
			// frame is ignored.
			if ( target == null || collider.tag != targetTag)
			{
				return;
			}

			// only one collision per detection of does collide with loot
			GameObject captureTargetForLog = target;
			target = null;

			// Looks only for the two weapon tags under the player. A weapon that is absent or has
			// no Weapon component gets nothing.
			Weapon[] compWeapon = new Weapon[]
			{
				GetWeapon(captureTargetForLog,"WeaponNumber1"),
				GetWeapon(captureTargetForLog,"WeaponNumber2"),
			};

			int count = 0;
			for( int i = 0; i < compWeapon.Length; i++)
			{
				if ( compWeapon[i] != null )
				{
					// The reported count sums clips over all weapons found. Two weapons with
					// ClipCount 1 show "Pick up 2 clips".
					count += AddLootTo( compWeapon[i], ClipCount);
				}
			}
			if ( count > 0 )
			{
				ScoreFlashProxy.PushLocal(string.Format("Pick up {0} clips", count));
			}

			// The loot is destroyed even when no weapon was found.
			Object.Destroy(gameObject);
		}
        
		private Weapon GetWeapon(GameObject parent, string tagName)
		{
			GameObject child = UnityBehaviour.FindGameObjectWithTag(parent, tagName);
			if ( child == null )
			{
				return null;
			}
			return child.GetComponent<Weapon>();
		}

		private int AddLootTo(Weapon weapon, int clipCount)
		{
			weapon.AddClips(clipCount);
			return clipCount;
		}
	}
}       
