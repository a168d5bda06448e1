/*
 * Manages one spawn spot in the scene. Teleport records an arriving SpawnableObject, links it back
 * to this node and moves it to the spawn transform, raised by the collider height and facing
 * lookAtPoint. ReleaseSpawnable starts a coroutine that hides the collider helper, pushes the
 * object, waits a configured delay, then shows the helper again and unlinks the object. Occupancy
 * rests on two flags: currentSpawnable marks a held object, and onStay marks the spot as blocked;
 * isFree needs both to be clear.
 */
using UnityEngine;
using System.Collections;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Util;
using GALTARIO.Game.Actor;


namespace GALTARIO.Game.SpawnPoint
{
    public class SpawnPointNode : MonoBehaviour
    {
        [Header("Spawn point")]
        [SerializeField]
        private int id;
        public bool isNetbot;

        [Header("Spawn point position and rotation")]
        public Transform spawnPoint;
        public Transform lookAtPoint;

        [Header("Spawn point observer")]
        public ColliderHelper helper;

        [Header("Live data")]
        [SerializeField]
        private SpawnableObject currentSpawnable;
        [SerializeField]
        private bool onStay;
        /// <summary>
        /// Reset by every SetSpawnable call. Awake seeds it up to ten seconds in the past, so nodes
        /// do not start with equal times.
        /// </summary>
        public float lastUsedTime;

        private static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();
        
        public bool hasSpawnable
        {
            get { return currentSpawnable != null; }
        }

        /// <summary>
        /// A disabled node counts as blocked because OnDisable sets onStay.
        /// </summary>
        public bool isFree
        {
            get { return currentSpawnable == null && onStay == false; }
        }
        public bool isWaiting
        {
            get { return currentSpawnable != null; }
        }

        private void Awake()
        {
            if (helper == null)
            {
                BoxCollider c = GetComponentInChildren<BoxCollider>();
                if (c != null)
                {
                    helper = c.gameObject.AddOrCreate<ColliderHelper>();
                }
            }
            // Runs even when no helper was found or assigned; Teleport and the release coroutine
            // both rely on helper being set.
            helper.spawnPointNode = this;

            // For example, Time.time 5 and a random 3 give 2.
            lastUsedTime = Time.time - Random.Range(0f, 10f);
        }

        public void SeNodetId(int id, bool isNetbot)
        {
            this.id = id;
            this.isNetbot = isNetbot;
        }

        public int GetNodeId()
        {
            return id;
        }

        private void OnEnable()
        {
            onStay = false;
        }

        private void OnDisable()
        {
            onStay = true;
        }

        /// <summary>
        /// Public so that other code can mark the spot as blocked or clear it. Clearing it while an
        /// object is still held only logs a warning, and logs an error as well when the spawn
        /// transform lies above that object.
        /// </summary>
        public void setOnStay(bool onStay)
        {
            this.onStay = onStay;
            if (onStay == false && currentSpawnable != null)
            {
                logger.LogWarning("ESCAPED {0} currentSpawnable={1} {2}", this, currentSpawnable, XDebug.Format(currentSpawnable));
                if (spawnPoint.position.y > currentSpawnable.transform.position.y)
                {
                    logger.LogError("CHECK COLLIDERS for {0} because currentSpawnable is below us", this);
                }
            }
        }


        private void SetSpawnable(SpawnableObject spawnable)
        {
            logger.Log("SetSpawnable {0} spawnable={1} {2}", this, spawnable, XDebug.Format(spawnable));
            this.currentSpawnable = spawnable;
            this.lastUsedTime = Time.time;

            // Dropping the object also clears onStay, so the node becomes free at once.
            if (spawnable == null && onStay == true)
            {
                setOnStay(false);
            }
        }

        public void ClearSpawnable()
        {
            logger.Log("ClearSpawnable {0} currentSpawnable={1} {2}", this, currentSpawnable, XDebug.Format(currentSpawnable));
            currentSpawnable = null;
            if (onStay == true)
            {
                setOnStay(false);
            }
        }

        public SpawnableObject GetSpawnable()
        {
            return currentSpawnable;
        }

        /// <summary>
        /// spawnable must not be null. It is recorded and linked to this node before it is moved.
        /// </summary>
        public void Teleport(SpawnableObject spawnable)
        {
            logger.Log("Teleport {0} colliderActive={1} spawnable={2} {3}", this, helper.gameObject.activeSelf, spawnable, XDebug.Format(spawnable));
            SetSpawnable(spawnable);
            spawnable.SetSpawnPointNode(this);

            // The release coroutine keeps the helper inactive during its delay, so a teleport in
            // that window shows it again.
            if (helper.gameObject.activeSelf == false)
                helper.gameObject.SetActive(true);

            Vector3 position = spawnPoint.position;
            float colliderHeight = helper.GetColliderHeight();
            // For example, a spawn y of 1.0 and a collider height of 2 place the object at y 3.0.
            position.y += colliderHeight;
            // With no lookAtPoint the object faces the world origin.
            Vector3 lookAt = lookAtPoint != null ? lookAtPoint.position : Vector3.zero;

            logger.Log("Teleport {0} position={1} lookAt={2} colliderHeight={3}", this, position, lookAt, colliderHeight);
            SpawnableObject.Teleport(spawnable, position, lookAt);
        }

        /// <summary>
        /// Returns true only when an object is held. The object stays recorded until the coroutine
        /// ends, so isFree stays false throughout the delay.
        /// </summary>
        public bool ReleaseSpawnable()
        {
            if (currentSpawnable != null)
            {
                if (logger.LogEnabled)
                    logger.Log("ReleaseSpawnable {0} currentSpawnable={1} {2}", this, currentSpawnable, XDebug.Format(currentSpawnable));
                currentSpawnable.PrepareForRelease();
                StartCoroutine(releaseTimer());
                return true;
            }
            else
            {
                if (logger.LogEnabled)
                    logger.Log("ReleaseSpawnable {0} currentSpawnable=NULL", this);
            }
            return false;
        }

        private IEnumerator releaseTimer()
        {
            BaseActor actor = currentSpawnable.GetComponent<BaseActor>();
            bool isNetbot = actor != null && actor.isNetbot;
            float releaseDelay;
            if (isNetbot)
            {
                releaseDelay= GameConfig.Room1.spawnPointReleaseDelay;
            }
            else
            {
                releaseDelay = GameConfig.Room1.spawnPointReleaseDelay;
            }
            YieldInstruction waitTime = new WaitForSeconds(releaseDelay);
            Rigidbody rigidbody = currentSpawnable.GetComponent<Rigidbody>();
            SpawnableObject releasing = currentSpawnable;

            logger.Log("releaseTimer {0} START releaseDelay={1} currentSpawnable={2} {3}", this, releaseDelay, currentSpawnable, XDebug.Format(currentSpawnable));
            helper.gameObject.SetActive(false);
            // The push happens only for a nonzero releaseForce on a non-kinematic body. With
            // useVelocity the value replaces the velocity outright; otherwise AddForce applies it
            // with Unity's default force mode.
            if (currentSpawnable.releaseForce != Vector3.zero && rigidbody.isKinematic == false)
            {
                logger.Log("releaseTimer rigidbody AddForce {0} {1}={2} isKinematic={3} IsSleeping={4}", this, currentSpawnable.useVelocity ? "velocity" : "force", currentSpawnable.releaseForce, rigidbody.isKinematic, rigidbody.IsSleeping());
                if (rigidbody.isKinematic)
                {
                    logger.LogError("releaseTimer {0} currentSpawnable={1} NOT isKinematic", this, currentSpawnable);
                }
                if (rigidbody.IsSleeping())
                {
                    rigidbody.WakeUp();
                }
                if (currentSpawnable.useVelocity)
                {
                    rigidbody.velocity = currentSpawnable.releaseForce;
                }
                else
                {
                    rigidbody.AddForce(currentSpawnable.releaseForce);
                }
                // The coroutine waits two frames and wakes the body again after the first, so
                // physics can act on the push before the delay starts.
                yield return null;
                if (rigidbody.IsSleeping())
                {
                    rigidbody.WakeUp();
                }
                yield return null;
                logger.Log("releaseTimer {0} FORCE releaseDelay={1} currentSpawnable={2} at {3} IsSleeping={4}", this, releaseDelay, currentSpawnable, currentSpawnable != null ? currentSpawnable.transform.position : Vector3.zero, rigidbody.IsSleeping());
            }

            // The delay is counted from after the push frames, not from the ReleaseSpawnable call.
            yield return waitTime;

            helper.gameObject.SetActive(true);
            // ClearSpawnable can run during the wait and leave nothing to release.
            if (currentSpawnable != null && currentSpawnable == releasing)
            {
                logger.Log("releaseTimer {0} currentSpawnable={1} {2}", this, currentSpawnable, XDebug.Format(currentSpawnable));
                // The local keeps the object, because SetSpawnable(null) clears the field before
                // ReleaseDone is called on it.
                SpawnableObject spawnable = currentSpawnable;
                currentSpawnable.SetSpawnPointNode(null);
                SetSpawnable(null);
                spawnable.ReleaseDone();
            }
        }

        public override string ToString()
        {
            // The last field is rounded to a whole number, so id 3 with onStay set, a netbot and
            // lastUsedTime 12.4 gives "3:<position>[onStay,Netbot:12]".
            return string.Format("{0}:{1}[{2}{3}:{4:0}]",
                id,
                XDebug.Format(spawnPoint.position),
                onStay ? "onStay" : "free",
                isNetbot ? ",Netbot" : string.Empty,
                lastUsedTime
                );
        }

    }
}
