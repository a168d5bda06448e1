/*
 * While AutoConnect is set, connects to Photon with the settings and joins a random room; when no
 * room is open it creates one. StartPhotonTest sets AutoConnect. After the room is left, or the
 * connection is lost, the next frame tries again as long as AutoConnect stays set.
 */
using UnityEngine;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class ConnectAndJoinRandomTest : MonoBehaviour
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public bool AutoConnect = false;
        public string Version = "1.0";
        public int MaxPlayers = 4;

        /// <summary>
        /// Set while a connect, join or create call waits for its callback.
        /// </summary>
        private bool waiting;

        void Update()
        {
            if (!AutoConnect || waiting || PhotonNetwork.inRoom)
            {
                return;
            }
            if (!PhotonNetwork.connected)
            {
                logger.Log("ConnectUsingSettings {0}", Version);
                waiting = PhotonNetwork.ConnectUsingSettings(Version);
            }
            else if (PhotonNetwork.connectedAndReady)
            {
                logger.Log("JoinRandomRoom");
                waiting = PhotonNetwork.JoinRandomRoom();
            }
        }

        void OnConnectedToMaster()
        {
            waiting = false;
        }

        void OnJoinedLobby()
        {
            waiting = false;
        }

        void OnJoinedRoom()
        {
            waiting = false;
        }

        void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            logger.Log("OnPhotonRandomJoinFailed: CreateRoom for {0} players", MaxPlayers);
            waiting = PhotonNetwork.CreateRoom(null, new RoomOptions() { maxPlayers = MaxPlayers }, null);
        }

        void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            waiting = false;
        }

        void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            waiting = false;
        }

        void OnDisconnectedFromPhoton()
        {
            waiting = false;
        }
    }
}
