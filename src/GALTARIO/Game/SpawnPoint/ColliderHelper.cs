/*
 * Tracks whether any actor is standing on a spawn point. Unity collision callbacks on this object
 * count contacts with objects that carry a BaseActor and report the occupied state to the linked
 * SpawnPointNode through setOnStay. Colliders without a BaseActor change nothing and are only
 * logged. GetColliderHeight gives the height of the box collider.
 */
using UnityEngine;
using GALTARIO.Util;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.SpawnPoint
{
    public class ColliderHelper : MonoBehaviour
    {
        private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger();

        public SpawnPointNode spawnPointNode;

        private int stayCount = 0;

        /// <summary>
        /// Returns the BoxCollider's local size on Y, unscaled by the transform, or 0 when the
        /// object has no BoxCollider.
        /// </summary>
        public float GetColliderHeight()
        {
            var coll = GetComponent<BoxCollider>();
            if (coll != null)
            {
                return coll.size.y;
            }
            return 0;
        }

        void OnDisable()
        {
            // An inactive collider gets no exit message, so the count starts again from zero.
            stayCount = 0;
        }

        void OnCollisionEnter(Collision collision)
        {
            BaseActor baseActor = collision.collider.gameObject.GetComponent<BaseActor>();
            if (baseActor != null)
            {
                // Actors in contact are counted, so the flag is cleared only when the last one
                // leaves.
                stayCount++;
                spawnPointNode.setOnStay(true);
                logger.Log("OnCollision Enter {0} with {1} at {2}", gameObject.GetHierarchy(), baseActor, baseActor.transform.position);
            }
            else
            {
                logger.LogWarning("OnCollision Enter {0} IGNORE {1}", gameObject.GetHierarchy(), collision.collider.gameObject.GetHierarchy());
            }
        }

        void OnCollisionExit(Collision collisionInfo)
        {
            BaseActor baseActor = null;
            // Each link in the chain is null-checked before the BaseActor is read, unlike in the
            // enter handler.
            if (collisionInfo != null && collisionInfo.collider != null && collisionInfo.collider.gameObject != null)
            {
                baseActor = collisionInfo.collider.gameObject.GetComponent<BaseActor>();
            }
            if (baseActor != null)
            {
                // The floor at zero stops an exit with no counted enter from driving the count
                // negative, such as an exit after OnDisable reset it. With a count of 1, two exits
                // give 0 and then 0 again, and setOnStay(false) is sent both times.
                if (stayCount > 0) stayCount--;
                if (stayCount == 0) spawnPointNode.setOnStay(false);
                logger.Log("OnCollision Exit {0} with {1} at {2}", gameObject.GetHierarchy(), baseActor, baseActor.transform.position);
            }
            else
            {
                if (logger.LogEnabled && collisionInfo != null && collisionInfo.collider != null && collisionInfo.collider.gameObject != null)
                {
                    logger.LogWarning("OnCollision Exit {0} IGNORE {1}", gameObject.GetHierarchy(), collisionInfo.collider.gameObject.GetHierarchy());
                }
            }
        }
    }
}
