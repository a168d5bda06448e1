/*
 * Network setup values: offline switch, Photon game version, room limit and room name template.
 */
using UnityEngine;

namespace GALTARIO.Game.Model
{
    public struct NetworkGameSettings
    {
        public bool offlineMode;
        public string PhotonGameVersion;
        public int maxRoomNumber;
        public string roomNameTemplate;
    }
}
