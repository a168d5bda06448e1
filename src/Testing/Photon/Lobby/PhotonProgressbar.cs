/*
 * Shows how far the client is on its way into a Photon room. StatusChanged, called by PhotonStatus
 * on every status refresh, maps the detailed connection state to a room state and to one of four
 * steps (connecting, connected, joining, in room) and sets the slider to that part of its range.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Testing.Photon.Lobby
{
	[RequireComponent(typeof(Slider))]
	public class PhotonProgressbar : MonoBehaviour
	{
		public Slider slider;
		public PhotonRoomState state = PhotonRoomState.IDLE;

		public void StatusChanged()
		{
			if (slider == null)
			{
				slider = GetComponent<Slider>();
			}

			int step;
			switch (PhotonNetwork.connectionStateDetailed) {
			case PeerState.ConnectingToNameServer:
			case PeerState.ConnectingToMasterserver:
				state = PhotonRoomState.JOINING;
				step = 1;
				break;
			case PeerState.Authenticated:
			case PeerState.ConnectedToMaster:
			case PeerState.JoinedLobby:
				state = PhotonRoomState.JOINING;
				step = 2;
				break;
			case PeerState.Joining:
				state = PhotonRoomState.JOINING;
				step = 3;
				break;
			case PeerState.Joined:
				state = PhotonRoomState.INROOM;
				step = 4;
				break;
			case PeerState.Leaving:
				state = PhotonRoomState.LEAVING;
				step = 2;
				break;
			default:
				state = PhotonRoomState.IDLE;
				step = 0;
				break;
			}
			slider.normalizedValue = step / 4f;
		}
	}
}
