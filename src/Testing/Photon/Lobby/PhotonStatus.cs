/*
 * Shows a one-line Photon connection summary in a UI Text and tells an optional progress bar each
 * time the line is rebuilt. Every IPunCallbacks handler ignores its arguments and just rebuilds
 * the line. A coroutine started in Start also checks the room and player counts once per second
 * and rebuilds when either has changed. Each rebuild runs under a lock and increments a counter,
 * which is shown as the first field of the line.
 */
using System.Collections;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using pour = XDebug;

namespace Testing.Photon.Lobby
{
	/// <summary>
	/// Displays photon status into a Unity UI.Text.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class PhotonStatus: MonoBehaviour, IPunCallbacks
	{
		/// <summary>Whether to log "firing" callbacks as a string into the console.</summary>	
		public bool traceLog;

		/// <summary>Use another Text component than on this GameObject.</summary>
		public Text displayText;

		public PhotonProgressbar progressbar;

		/// <summary>
		/// These hold the counts last seen by the poll. Editing them in the Inspector forces a
		/// rebuild on the next tick.
		/// </summary>
		public int countOfRooms;
		public int countOfPlayers;

		/// <summary>
		/// The counter is incremented on each rebuild, so repeated identical lines can still be
		/// told apart.
		/// </summary>
		private int messageCount = 0;
		private object _lock = new object ();

		private void Start()
		{
			// A Text assigned in the Inspector takes precedence. RequireComponent guarantees a
			// Text on this object as the fallback.
			if (displayText == null)
			{
				displayText = GetComponent<Text>();
			}
			// This draws a first line right away, because the coroutine waits a full second before
			// its first check.
			updatePhotonStatus ();
			StartCoroutine (pollStatusChange ());
		}

		private IEnumerator pollStatusChange()
		{
			while (true) {
				yield return new WaitForSeconds (1);
				// Comparing the counts, rather than only reading them, limits rebuilds to ticks
				// where a count actually differs.
				if (countOfRooms != PhotonNetwork.countOfRooms || countOfPlayers != PhotonNetwork.countOfPlayers) {
					countOfRooms = PhotonNetwork.countOfRooms;
					countOfPlayers = PhotonNetwork.countOfPlayers ;
					pour.Log ("COUNT CHANGED");
					updatePhotonStatus();
				}
			}
		}

		public void OnConnectedToMaster()
		{
			updatePhotonStatus();
		}

		public void OnConnectedToPhoton()
		{
			updatePhotonStatus();
		}

		public void OnConnectionFail(DisconnectCause cause)
		{
			updatePhotonStatus();
		}

		public void OnCreatedRoom()
		{
			updatePhotonStatus();
		}

		public void OnCustomAuthenticationFailed(string debugMessage)
		{
			updatePhotonStatus();
		}

		public void OnDisconnectedFromPhoton()
		{
			updatePhotonStatus();
		}

		public void OnFailedToConnectToPhoton(DisconnectCause cause)
		{
			updatePhotonStatus();
		}

		public void OnJoinedLobby()
		{
			updatePhotonStatus();
		}

		public void OnJoinedRoom()
		{
			updatePhotonStatus();
		}

		public void OnLeftLobby()
		{
			updatePhotonStatus();
		}

		public void OnLeftRoom()
		{
			updatePhotonStatus();
		}

		public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
		{
			updatePhotonStatus();
		}

		public void OnOwnershipRequest(object[] viewAndPlayer)
		{
			updatePhotonStatus();
		}

		public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
		{
			updatePhotonStatus();
		}

		public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
		{
			updatePhotonStatus();
		}

		public void OnPhotonInstantiate(PhotonMessageInfo info)
		{
			updatePhotonStatus();
		}

		public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
		{
			updatePhotonStatus();
		}

		public void OnPhotonMaxCccuReached()
		{
			updatePhotonStatus();
		}

		public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
		{
			updatePhotonStatus();
		}

		public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{
			updatePhotonStatus();
		}

		public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
		{
			updatePhotonStatus();
		}

		public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
		{
			updatePhotonStatus();
		}

		public void OnReceivedRoomListUpdate()
		{
			updatePhotonStatus();
		}

		public void OnUpdatedFriendList()
		{
			updatePhotonStatus();
		}

		public void OnWebRpcResponse(OperationResponse response)
		{
			updatePhotonStatus();
		}

		private void updatePhotonStatus()
		{
			lock (_lock) {
				
				string room;
				// Maps the detailed state to a short location label: the room name when joined,
				// fixed words for lobby, master-ready and idle states, and "wait ..." for any
				// other state.
				switch (PhotonNetwork.connectionStateDetailed) {
				case PeerState.Joined:
					room = PhotonNetwork.room.name;
					break;
				case PeerState.JoinedLobby:
					room = "in Lobby";
					break;
				case PeerState.Authenticated:
				case PeerState.ConnectedToMaster:
					room = "Ready";
					break;
				case PeerState.PeerCreated:
					room = "Idle" ;
					break;
				default:
					room = "wait ..."; 	
					break;

				}
				// The fields, in order, are the rebuild counter, connection state, detailed state,
				// server and location label, followed by the room and player counts in brackets.
				displayText.text = string.Format ("{0} {1}:{2} - {3} {4} [{5},{6}]", ++messageCount, PhotonNetwork.connectionState, PhotonNetwork.connectionStateDetailed, PhotonNetwork.Server, room, PhotonNetwork.countOfRooms, PhotonNetwork.countOfPlayers);
				if (traceLog)
				{
					// StackFrame(1) is the method that called this one, so the log shows which
					// callback or caller triggered the rebuild.
					pour.Log("{0} : {1}", new System.Diagnostics.StackFrame(1).GetMethod().Name, displayText.text);
				}
				// The progress bar is optional and is notified only after the text has been
				// updated.
				if (progressbar != null) {
					progressbar.StatusChanged ();
				}
			}
		}
	}
}
