/*
 * Photon session contract plus a two-state room game enum: listeners follow peer and game state
 * changes, and callers join, leave, load levels, and read status text and network time.
 */
using System;
using ExitGames;
using ExitGames.Client.Photon;

namespace GALTARIO.Game.Service.PhotonPUN
{
    public enum RoomGameState
    {
        PLAYING,
        GAMEOVER,
    }

    public interface IPhotonServiceContract
    {
        /// <summary>
        /// Each Add has a matching Remove that takes the same delegate instance.
        /// </summary>
        void AddPeerStateListener(Action callback);
        void RemovePeerStateListener(Action callback);
        void AddGameStateListener(Action<NetworkGameState> callback);
        void RemoveGameStateListener(Action<NetworkGameState> callback);
        string GetStatusText();
        string GetRoomStatusText();
        NetworkGameState GetNetworkGameState();
        double GetNetworkTime();
        void JoinGame();
        void LeaveGame();

        void LoadLevel(string levelName);
    }
}
