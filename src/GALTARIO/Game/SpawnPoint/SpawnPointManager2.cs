/*
 * Keeps the scene's spawn points and places spawnable objects on them by node ID. On Start it
 * gathers every SpawnPointNode below this object, inactive ones included. Each node gets its array
 * index as its node ID, and names ending in _bot are marked as bot spawns. AddSpawnable finds the
 * node with a given ID and moves the spawnable there, first clearing it from any node that held
 * it. The lookups depend on Start having run.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Util;

namespace GALTARIO.Game.SpawnPoint
{
    public class SpawnPointManager2 : UnitySingleton<SpawnPointManager2>
    {
        private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger();

        [Header("Available spawn points")]
        public SpawnPointNode[] spawnPoints;

        protected override void Start()
        {
            base.Start();
            // Any array assigned in the inspector is replaced here.
            spawnPoints = GetComponentsInChildren<SpawnPointNode>(true);
            logger.Log("Start spawnPoints={0}", spawnPoints.Length);
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                var name = spawnPoints[i].gameObject.name;
                bool isBotSpawn = name.EndsWith("_bot");
                spawnPoints[i].SeNodetId(i, isBotSpawn);
            }
        }

        /// <summary>
        /// Returns false only when no node has the ID, since Spawn always returns true. A node that
        /// is not free is still used, with only a warning.
        /// </summary>
        public bool AddSpawnable(SpawnableObject spawnable, int nodeId)
        {
            bool ret = false;
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                if (spawnPoints[i] != null)
                {
                    SpawnPointNode spawnPoint = spawnPoints[i];
                    if (spawnPoint.GetNodeId() == nodeId)
                    {
                        if (logger.WarnEnabled && !spawnPoint.isFree)
                        {
                            logger.LogWarning("AddSpawnable nodeId={0} spawnPoint={1} NOT_FREE", nodeId, spawnPoint);
                        }
                        ret = Spawn(spawnable, i);
                        break;
                    }
                }
            }
            logger.Log("AddSpawnable nodeId={0} spawnable={1} {2}", nodeId, spawnable, ret ? "SUCCES" : "FAILED");
            return ret;
        }

        /// <summary>
        /// Clears every node that holds this spawnable, not just the first, so it ends up on none.
        /// </summary>
        public void RemoveSpawnable(SpawnableObject spawnable)
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                if (spawnPoints[i] != null)
                {
                    if (spawnPoints[i].GetSpawnable() == spawnable)
                    {
                        spawnPoints[i].ClearSpawnable();
                    }
                }
            }
        }

        public SpawnPointNode GetSpawnPointNode(int nodeId)
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                if (spawnPoints[i] != null)
                {
                    if (spawnPoints[i].GetNodeId() == nodeId)
                    {
                        logger.Log("GetSpawnPointNode nodeId={0} {1}", nodeId, spawnPoints[i]);
                        return spawnPoints[i];
                    }
                }
            }
            logger.Log("GetSpawnPointNode nodeId={0} NOT FOUND", nodeId);
            return null;
        }

        /// <summary>
        /// Clearing runs before Teleport, so the spawnable is detached from its old node before it
        /// is placed at index.
        /// </summary>
        private bool Spawn(SpawnableObject spawnable, int index)
        {
            RemoveSpawnable(spawnable);
            spawnPoints[index].Teleport(spawnable);
            return true;
        }
    }
}
