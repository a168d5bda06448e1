/*
 * Keeps inspector-visible snapshots of the current room's custom properties and its player list,
 * refreshed on each Photon room callback. Each of the five handlers logs the event and calls
 * updateRoom. updateRoom rebuilds roomProperties as key=value strings, refreshes players, and then
 * asks the PhotonStatus singleton, if there is one, to redraw its status text.
 */
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Util;
using Logger = GALTARIO.Util.Logger;

namespace Testing.Photon
{
    public class PhotonListener : UnitySingleton<PhotonListener>
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public string[] players;
        public string[] roomProperties;
        public int currentSpawnPoint;

        protected override void Start()
        {
            base.Start();
        }

        public void OnJoinedRoom()
        {
            logger.Log("OnJoinedRoom: {0} {1} {2}", PhotonNetwork.player.isLocal ? "local" : "remote",
                PhotonNetwork.player, PhotonNetwork.room);
            updateRoom();
        }

        public void OnLeftRoom()
        {
            logger.Log("OnLeftRoom: {0} {1} {2}", PhotonNetwork.player.isLocal ? "local" : "remote",
                PhotonNetwork.player, PhotonNetwork.room);
            updateRoom();
        }

        public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            logger.Log("OnMasterClientSwitched: player={0} master={1} room={2}",
                PhotonNetwork.player, newMasterClient, PhotonNetwork.room);
            updateRoom();
        }

        public void OnPhotonPlayerConnected(PhotonPlayer player)
        {
            logger.Log("OnPhotonPlayerConnected: {0} {1} {2}", player.isLocal ? "local" : "remote",
                player, PhotonNetwork.room);
            updateRoom();
        }

        public void OnPhotonPlayerDisconnected(PhotonPlayer player)
        {
            logger.Log("OnPhotonPlayerDisconnected: {0} {1} {2}", player.isLocal ? "local" : "remote",
                player, PhotonNetwork.room);
            updateRoom();
        }

        private void updateRoom()
        {
            Room room = PhotonNetwork.room;
            // Outside a room, roomProperties keeps its last contents while the player list is
            // still refreshed.
            if (room != null)
            {
                List<string> list = new List<string>();
                ExitGames.Client.Photon.Hashtable hashtable = PhotonNetwork.room.customProperties;
                foreach (System.Collections.DictionaryEntry entry in hashtable)
                {
                    // Example: a spawnPoint entry holding 2 becomes the string spawnPoint=2.
                    list.Add(string.Format("{0}={1}", entry.Key, entry.Value));
                }
                roomProperties = list.ToArray();
            }
            updatePlayerList();

            if (PhotonStatus.Instance != null)
            {
                PhotonStatus.Instance.updateStatus();
            }
        }

        void updatePlayerList()
        {
            PhotonPlayer[] playerList = PhotonNetwork.playerList;
            int length = playerList.Length;
            // The array is reallocated only when the player count changes; otherwise its entries
            // are overwritten in place.
            if (players.Length != length)
            {
                players = new string[length];
            }
            for (int i = 0; i < length; i++)
            {
                players[i] = playerList[i].ToString();
            }
        }
    }
}
