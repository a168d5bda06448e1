/*
 * Holds the scene's spawn transforms and picks a random one that differs from the last recorded
 * index. PhotonManager sets the current index from room data and asks for the next point. The
 * owning player then records the index it was given here and in the room.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Util;
using Logger=GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class PhotonSpawnPoints : UnitySingleton<PhotonSpawnPoints>
    {
        public const string spawnPointKeyName = "spawnPoint";

        private static Logger logger = LogManager.GetCurrentClassLogger();

        [SerializeField]
        private int currentSpawnPoint;

        public Transform[] spawnPoints;

        protected override void Awake()
        {
            base.Awake();
            // -1 means no point has been used yet, so any index may be picked.
            currentSpawnPoint = -1;
        }

        public int getCurrentSpawnPoint()
        {
            return currentSpawnPoint;
        }

        public int getSpawnPointCount()
        {
            // With no points listed, the object's own transform acts as the single point, so the
            // count is 1.
            return (spawnPoints.Length == 0) ? 1 : spawnPoints.Length;
        }

        public void setCurrentSpawnPoint(int newSpawnPoint)
        {
            logger.Log("SET prev={0} currentSpawnPoint={1}", currentSpawnPoint, newSpawnPoint);
            currentSpawnPoint = newSpawnPoint;
        }

        public Transform getNextSpawnPoint(out int spawnPointIndex)
        {
            Transform spawnPointTransform;

            if (spawnPoints.Length == 0)
            {
                spawnPointIndex = 0;
                spawnPointTransform = gameObject.transform;
            }
            else
            {
                if (spawnPoints.Length == 1)
                {
                    // only one spawnpoint
                    spawnPointIndex = 0;
                }
                else
                {
                    // Draws again until the index differs from currentSpawnPoint; the integer
                    // Random.Range excludes its upper bound, so with 3 points and a current index
                    // of 1, only 0 or 2 are accepted.
                    for (;;)
                    {
                        spawnPointIndex = Random.Range(0, spawnPoints.Length);
                        if (currentSpawnPoint != spawnPointIndex)
                        {
                            break;
                        }
                    }
                }

                spawnPointTransform = spawnPoints[spawnPointIndex];
            }
            
            logger.Log("GET currentSpawnPoint={0} spawnPointIndex={1} point={2}", currentSpawnPoint, spawnPointIndex,
                spawnPointTransform.name);
            return spawnPointTransform;
        }
    }
}
