/*
 * Leaves the current network game through the Photon service, either on demand or once at Start
 * when leaveGameOnStart is set. A leave is requested only while the service reports being in a
 * room or joining one, and a level-complete action is tracked only for the in-room case.
 */
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Util;
namespace GALTARIO.Game.UI
{
	public class LeaveRoomHelperUI : MonoBehaviour
	{
        private static Logger logger = LogManager.GetCurrentClassLogger();

		public bool leaveGameOnStart = false;

		void Start()
		{
			if (leaveGameOnStart)
			{
				LeaveGame();
			}
		}
		public void LeaveGame()
		{
            Game.Service.PhotonPUN.IPhotonService photonService = ServiceLocator.Photon;
            logger.Log("LeaveGame ServiceLocator.Photon={0} status={1}", photonService, photonService == null ? string.Empty : photonService.GetStatusText());
            // Without a Photon service, nothing happens beyond the log entry.
            if (photonService != null)
            {
                Game.Service.PhotonPUN.NetworkGameState state = photonService.GetNetworkGameState();
                // When offline mode reports IDLE, it is treated as being in a room so a leave
                // still happens; the leave's disconnect switches offline mode off.
                if (state == Game.Service.PhotonPUN.NetworkGameState.IDLE && PhotonNetwork.offlineMode) {
                    state = Game.Service.PhotonPUN.NetworkGameState.IN_ROOM;
				}
				if (state == Game.Service.PhotonPUN.NetworkGameState.IN_ROOM || state == Game.Service.PhotonPUN.NetworkGameState.JOINING_GAME)
				{
	                photonService.LeaveGame();
                    // A game that was only being joined is left without tracking completion.
                    if (ServiceLocator.Wizzo != null && state == Game.Service.PhotonPUN.NetworkGameState.IN_ROOM)
                    {
                        ServiceLocator.Wizzo.Track(WappierAction.LEVEL_COMPLETE);
                    }
	            }
            }
		}
	}
}
