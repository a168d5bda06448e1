/*
 * Stages of the client toward a Photon room, each with a fixed integer value.
 */
using UnityEngine;

namespace Testing.Photon.Lobby
{
    public enum PhotonRoomState
    {
        IDLE = 0,
        JOINING = 1,
        LEAVING = 2,
        INROOM = 3
    }
}
