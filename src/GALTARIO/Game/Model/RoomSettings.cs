/*
 * Per-room tuning values: player and bot counts, match timings, respawn delays, spawn point timing
 * and where new objects appear.
 */
using UnityEngine;
using GALTARIO.Game.Service.PhotonPUN;

namespace GALTARIO.Game.Model
{
    public struct RoomSettings
    {
        public PhotonRoom roomType;
        public bool useMatchTimer;
        public int matchTimerSec;

        public int maxPlayers;
        public int maxNetBots;
        public int minPlayersToPlay;
        /// <summary>
        /// Timing fields carry their unit in their name, minutes or seconds, and as a struct each
        /// copy is independent, with unset fields at zero.
        /// </summary>
        public int gamePlayTimeMins;
        public int gameCloseTimeMins;
        public int netbotDisableTimeSeconds;
        public int stagingWaitTimeSeconds;
        public int respawnPlayerWaitTimeSeconds;
        public int respawnNetbotWaitTimeSeconds1;
        public int respawnNetbotWaitTimeSecondsN;


        public float managerPollingInterval;


        public float spawnPointReleaseDelay;
        public float spawnPointReservationTime;

        public Vector3 instantiationPosition;
        public Vector3 instantiationOffset;
    }
}
