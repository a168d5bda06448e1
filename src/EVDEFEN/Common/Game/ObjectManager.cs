/*
 * Spawns copies of prefabs and files each copy under a top-level group object, found or created by
 * name, so that spawned objects gather under shared parents. It is a single scene instance reached
 * through Instance. The positioned overload does the work, and the short one passes the origin and
 * no rotation.
 */
using UnityEngine;
using System;

namespace EVDEFEN.Common.Game
{
    public class ObjectManager : UnitySingleton<ObjectManager>
    {
        public ObjectManager() : base() { }

        protected override void Start()
        {
            base.Start();
        }

        public GameObject Instantiate(string parentName, UnityEngine.Object original)
        {
            return Instantiate(parentName, original, Vector3.zero, Quaternion.identity);
        }
        /// <summary>
        /// GameObject.Find sees only active objects. A missing group is created at the scene root
        /// and moved to the top of the root list, and SetParent keeps the clone's world position.
        /// </summary>
        public GameObject Instantiate(string parentName, UnityEngine.Object original 
            , Vector3 position, Quaternion rotation)
        {
            GameObject ret = Instantiate(original, position, rotation) as GameObject;
            GameObject parent = GameObject.Find(parentName);
            if (parent == null)
            {
                parent = new GameObject(parentName);
                parent.transform.SetAsFirstSibling();
            }
            if (parent != null)
            {
                ret.transform.SetParent(parent.transform);
            }
            return ret;
        }
        public static UnityEngine.Object Instantiate(UnityEngine.Object original 
            , Vector3 position, Quaternion rotation)
        {
            UnityEngine.Object clone = UnityEngine.Object.Instantiate(original, position, rotation);
            GameObject ret = clone is Component ? ((Component)clone).gameObject : clone as GameObject;
            return ret;
        }

    }
}
