/*
 * Network setup values: offline switch, Photon app id and game version, room limit and room name template.
 */
using UnityEngine;

namespace GALTARIO.Game.Model
{
    public struct NetworkGameSettings
    {
        public bool offlineMode;
        public string AppID;
        public string PhotonGameVersion;
        public int maxRoomNumber;
        public string roomNameTemplate;
    }
}
