/*
 * Joins a game through the Photon service and, once in a room, spawns the player prefab over the
 * network. Start registers OnStateChanged as a game-state listener. Every state other than IN_ROOM
 * triggers another JoinGame call. IN_ROOM removes the listener and starts a coroutine that waits
 * one frame, fills in a default player name if needed and instantiates the prefab.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Util;
using System.Collections;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class StartPhotonTest2 : MonoBehaviour
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public Transform playerPrefab;

        void Start()
        {
            logger.Log("*");
            logger.Log("Start level={0} Photon={1}", Application.loadedLevelName, GALTARIO.Common.Service.ServiceLocator.Photon);
            if (GALTARIO.Common.Service.ServiceLocator.Photon != null)
            {
                GALTARIO.Common.Service.ServiceLocator.Photon.AddGameStateListener(OnStateChanged);
            }
            else
            {
                // Without a service the object is deactivated, so no listener is registered.
                gameObject.SetActive(false);
                logger.LogError("Photon service is not running - unable to start game");
            }
        }

        void OnDestroy()
        {
            if (GALTARIO.Common.Service.ServiceLocator.Photon != null)
            {
                GALTARIO.Common.Service.ServiceLocator.Photon.RemoveGameStateListener(OnStateChanged);
            }
        }

        private void OnStateChanged(NetworkGameState networkGameState)
        {
            checkState(networkGameState);
        }

        void checkState(NetworkGameState networkGameState)
        {
            logger.Log("checkState networkGameState={0}", networkGameState);
            // Every state other than IN_ROOM, intermediate ones included, asks the service to join
            // again.
            if (networkGameState != NetworkGameState.IN_ROOM) {
                GALTARIO.Common.Service.ServiceLocator.Photon.JoinGame();
            }
            else
            {
                // The listener is removed before spawning, so a later IN_ROOM report does not
                // spawn a second player.
                GALTARIO.Common.Service.ServiceLocator.Photon.RemoveGameStateListener(OnStateChanged);
                StartCoroutine(createNetworkPrefab());
            }
        }

        IEnumerator createNetworkPrefab()
        {
            // networking will will be totally ready after waiting 1 frame
            yield return null;

            logger.Log("createNetworkPrefab prefab={0} isLocal={1} player={2}",
                playerPrefab.gameObject.GetName(), PhotonNetwork.player.isLocal, PhotonNetwork.player.ToStringFull());

            // If we do not have a settings of our own we use the defaults
            if (PhotonNetwork.player.isLocal && string.IsNullOrEmpty(PhotonNetwork.playerName))
            {
                string playerName = Storage.LocalSettings.NetworkPlayerSettings.NickName;
                if (string.IsNullOrEmpty(playerName))
                {
                    playerName = string.Format("Player{0}", PhotonNetwork.player.ID);
                    Storage.LocalSettings.NetworkPlayerSettings.NickName = playerName;
                }
                PhotonNetwork.playerName = playerName;
                logger.Log("PhotonNetwork.playerName={0}", PhotonNetwork.playerName);
            }

            // The spawn position comes from the game config's Room1 entry; interest group 0 is
            // used.
            PhotonNetwork.Instantiate(playerPrefab.name, Storage.GameConfig.Room1.instantiationPosition,
                Quaternion.identity,
                0);
        }
    }
}
