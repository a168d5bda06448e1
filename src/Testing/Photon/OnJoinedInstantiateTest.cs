/*
 * When a room is joined online, instantiates every listed prefab over the network at the origin,
 * passes the current player count as instantiation data, and logs whether each returned clone is
 * active.
 */
using UnityEngine;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class OnJoinedInstantiateTest : MonoBehaviour
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public GameObject[] PrefabsToInstantiate;   // set which prefabs should be created when a player joins a room

        // Use this for initialization
        void Start()
        {
            // An empty list is only reported here; OnJoinedRoom then spawns nothing.
            if (PrefabsToInstantiate.Length == 0)
            {
                Debug.LogError("PrefabsToInstantiate.Length == 0");
            }
        }

        public void OnJoinedRoom()
        {
            // In offline mode nothing is spawned.
            if (PhotonNetwork.offlineMode)
            {
                return;
            }
            if (this.PrefabsToInstantiate.Length > 0)
            {
                for (int i = 0; i < this.PrefabsToInstantiate.Length; ++i)
                {
                    GameObject prefab = this.PrefabsToInstantiate[i];

                    // The data is a key followed by its value, which
                    // PhotonManager.PreprocessInstantiation later walks in the same order; for
                    // example, with three players in the room it holds playerCount and 3.
                    object[] data = new object[]
                    {
                        "playerCount", PhotonNetwork.playerList.Length
                    };
                    
                    logger.Log("PhotonNetwork.Instantiate '{0}' data {1}={2}",
                        prefab.name, data[0], data[1]);
                    
                    // Photon looks the prefab up by name, so prefab.name must match a prefab it
                    // can load; interest group 0 is used.
                    GameObject clone = PhotonNetwork.Instantiate(prefab.name, 
                        Vector3.zero, 
                        Quaternion.identity, 0, data);
                    
                    if (clone != null)
                    {
                        if (clone.activeSelf)
                        {
                            logger.Log("Instantiated '{0}'", prefab.name);
                        }
                        else
                        {
                            logger.LogError("Instantiated but NOT active self! '{0}'", prefab.name);
                        }
                    }
                }
            }
        }
    }
}
