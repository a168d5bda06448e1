/*
 * Drives the PUN connection as a Unity component and receives PUN callbacks through IPunCallbacks.
 * It tracks a coarse NetworkGameState that moves through UNINITIALIZED, IDLE, JOINING_GAME,
 * IN_ROOM, LEAVING_GAME and ERROR. JoinGame connects to a region, or joins directly in offline
 * mode. Joining the lobby starts a coroutine that joins the emptiest open room or keeps creating a
 * randomly named one. Two listener chains are fed from here: peer listeners fire on almost every
 * Photon callback, and game-state listeners fire only when SET_STATE actually changes the state.
 */
using System;
using System.Collections;
using System.Text;

using UnityEngine;

using ExitGames.Client.Photon;

using static GALTARIO.Game.Model.Storage;
using GALTARIO.Util;

namespace GALTARIO.Game.Service.PhotonPUN.Impl {

/// <summary>
/// Owned and wrapped by IPhotonService, which adds the service lifecycle and the IDLE checks on top
/// of these raw operations.
/// </summary>
public class PhotonServiceImpl : MonoBehaviour, IPunCallbacks, IPhotonServiceContract {
	private static Logger logger = LogManager.GetCurrentClassLogger();

	/// <summary>
	/// Starts at UNINITIALIZED until Start or a callback sets it. It is written only through
	/// SET_STATE so that listeners are told of each change.
	/// </summary>
	public NetworkGameState networkGameState;

	/// <summary>
	/// Takes no argument and fires on almost every PUN callback through notifyListeners, whether or
	/// not the state changed.
	/// </summary>
	private Action commonChangeListener;
	private Action<NetworkGameState> gameStateChangeListener;

	
	/// <summary>
	/// The last value GetNetworkTime returned. JoinGame resets it so that a new session's clock
	/// does not trigger the backward-time warning.
	/// </summary>
	private double prevNetworkTime;


	// ========================================================
	// UnityEngine
	// ========================================================
	private void Awake() {
		logger.Log("Awake status={0}", GetStatusText());
		// Keeps the component and its listeners alive across level loads, which
		// PhotonNetwork.LoadLevel triggers.
		DontDestroyOnLoad(gameObject);
		
		// The config can force offline mode on but never turns it off. A PUN setting of true is
		// left as it is.
		if (!PhotonNetwork.offlineMode && GameConfig.NetworkGame.offlineMode) {
			PhotonNetwork.offlineMode = true;
		}
		if (logger.LogEnabled && PhotonNetwork.offlineMode) {
			logger.Log("NOTE PhotonNetwork.offlineMode={0}", PhotonNetwork.offlineMode);
		}
	}

	private void Start() {
		logger.Log("-Start status={0} levelName={1} isMasterClient={2} gameVersion={3} " +
		           "roomName={4} offlineMode={5}", 
		           GetStatusText(), Application.loadedLevelName, 
		           PhotonNetwork.isMasterClient, PhotonNetwork.gameVersion,
		           PhotonNetwork.room == null ? string.Empty : PhotonNetwork.room.name,
		           PhotonNetwork.offlineMode);
		
		// UNINITIALIZED means no state has been set yet; any state set before Start is kept.
		if (networkGameState == NetworkGameState.UNINITIALIZED) {
			SET_STATE(NetworkGameState.IDLE);
		}
	}

	public void OnApplicationFocus(bool hasFocus) {
		logger.Log("-OnApplicationFocus hasFocus={0} status={1}", hasFocus, GetStatusText());
	}

	public void OnApplicationPause(bool isPaused) {
		logger.Log("-OnApplicationPause isPaused={0} status={1}", isPaused, GetStatusText());
		// Pausing the app while connected drops the connection through LeaveGame, instead of
		// leaving a room held by a suspended client.
		if (isPaused && PhotonNetwork.connected) {
			LeaveGame();
		}
	}



	// ========================================================
	// network
	// ========================================================
	public void AddPeerStateListener(Action callback) {
		logger.Log("AddPeerStateListener<common> count={0} status={1}", 
		           commonChangeListener == null ? 0 : commonChangeListener.GetInvocationList().Length,
		           GetStatusText());

		commonChangeListener += callback;
		// The new listener is called once right away, so it can read the current status without
		// waiting for the next callback.
		callback();
	}

	public void RemovePeerStateListener(Action callback) {
		logger.Log("RemovePeerStateListener<common> count={0} status={1}", 
		           commonChangeListener == null ? 0 : commonChangeListener.GetInvocationList().Length,
		           GetStatusText());
		commonChangeListener -= callback;
	}

	public void AddGameStateListener(Action<NetworkGameState> callback) {
		logger.Log("AddGameStateListener<GameState> count={0} status={1}",
		           gameStateChangeListener == null ? 0 : gameStateChangeListener.GetInvocationList().Length,
		           GetStatusText());
		
		gameStateChangeListener += callback;
		// The new listener is also given the current state at once.
		callback(GetNetworkGameState());
	}

	public void RemoveGameStateListener(Action<NetworkGameState> callback) {
		logger.Log("RemoveGameStateListener<GameState> count={0} status={1}", 
		           gameStateChangeListener == null ? 0 : gameStateChangeListener.GetInvocationList().Length,
		           GetStatusText());
		gameStateChangeListener -= callback;
	}

	public string GetStatusText() {
		// The short "GAME" form is used only when the tracked state and PUN agree that the client
		// is in a room. Otherwise the raw connection states are shown, for example "Connected
		// JoinedLobby JOINING_GAME in lobby".
		if (networkGameState == NetworkGameState.IN_ROOM && PhotonNetwork.inRoom) {
			return string.Format("GAME {0} {1}", PhotonNetwork.gameVersion, networkGameState);
		}
		return string.Format("{0} {1} {2}{3}", 
		                     PhotonNetwork.connectionState, PhotonNetwork.connectionStateDetailed, 
		                     networkGameState, 
		                     PhotonNetwork.insideLobby ? " in lobby" : string.Empty);
	}

	public string GetRoomStatusText() {
		// Outside a room the result is an empty string. Inside one it is, for example, "[M]
		// 'Room3' 2/4 CLOSED" for the master of a closed but visible room.
		if (!PhotonNetwork.inRoom) return string.Empty;
		Room room = PhotonNetwork.room;
		return string.Format("{0} '{1}' {2}/{3}{4}{5}", 
		                     PhotonNetwork.isMasterClient ? "[M]" : "[p]", room.name, room.playerCount, room.maxPlayers, 
		                     room.open ? string.Empty : " CLOSED",
		                     room.visible ? string.Empty : " HIDDEN");
	}

	public NetworkGameState GetNetworkGameState() {
		return networkGameState;
	}
	
	public double GetNetworkTime() {
		double curNetworkTime = PhotonNetwork.time;
		// A clock that runs backwards is only logged. The lower value is still stored and
		// returned.
		if (curNetworkTime < prevNetworkTime) {
			logger.LogWarning("NOTE curNetworkTime={0} is LESS than prevNetworkTime={1}", curNetworkTime, prevNetworkTime);
		}
		prevNetworkTime = curNetworkTime;
		return prevNetworkTime;
	}
	
	public void JoinGame() {
		prevNetworkTime = PhotonNetwork.time;
		logger.Log("JoinGame status={0}", GetStatusText());
		// In offline mode this goes straight to a random-room join. Online, a client that is
		// already connected is left unchanged and its state is not touched.
		if (PhotonNetwork.offlineMode) {
			SET_STATE(NetworkGameState.JOINING_GAME);
			PhotonNetwork.JoinRandomRoom();
		} else {
			if (!PhotonNetwork.connected) {
				SET_STATE(NetworkGameState.JOINING_GAME);
				// Scene sync lets non-master clients follow the master's PhotonNetwork.LoadLevel.
				// Auto-joining the lobby leads to OnJoinedLobby, which starts the room search.
				PhotonNetwork.automaticallySyncScene = true;
				PhotonNetwork.autoJoinLobby = true;
				// The region the player chose, or the best one pinged so far; with neither, the settings decide.
				Region best = GameConfig.GetInfo().ChooseBestRegion ? GALTARIO.Common.Unity.PingUtility.GetBestRegion() : null;
				// Uses the pinged best region if one was found, and otherwise the preferred region
				// from the config.
				CloudRegionCode region = best != null ? best.Code : GameConfig.GetInfo().PreferredRegion;
				if (region == CloudRegionCode.none) {
					PhotonNetwork.ConnectUsingSettings(GameConfig.NetworkGame.PhotonGameVersion);
				} else {
					PhotonNetwork.networkingPeer.SetApp(GameConfig.NetworkGame.AppID, GameConfig.NetworkGame.PhotonGameVersion);
					PhotonNetwork.networkingPeer.ConnectToRegionMaster(region);
				}
			}
		}
	}
	
	public void LeaveGame() {
		logger.Log("LeaveGame status={0} offlineMode={1}", GetStatusText(), PhotonNetwork.offlineMode);
		// State becomes LEAVING_GAME even when not connected; the IDLE reset only comes from a
		// disconnect or master callback. A connection still being made is dropped as well.
		SET_STATE(NetworkGameState.LEAVING_GAME);
		if (PhotonNetwork.connectionState != ConnectionState.Disconnected) {
			PhotonNetwork.Disconnect();
		}
	}
	
	public void LoadLevel(string levelName) {
		if (logger.LogEnabled) {
			logger.Log("LoadLevel status={0} levelName={1} isMasterClient={2} gameVersion={3} " +
		           "roomName={4} offlineMode={5}", 
		           GetStatusText(), levelName, 
		           PhotonNetwork.isMasterClient, PhotonNetwork.gameVersion,
		           PhotonNetwork.room == null ? string.Empty : PhotonNetwork.room.name,
		           PhotonNetwork.offlineMode);
		}
		
		// Only the master client issues the load, and on other clients the call does nothing. With
		// scene sync on, PUN moves the other clients.
		if (PhotonNetwork.isMasterClient) {
			XDebug.Log("Application.LoadLevel={0} (PhotonNetwork)", levelName);
			PhotonNetwork.LoadLevel(levelName);
		}
	}
	
	//
	// IPunCallbacks
	//

	public void OnConnectedToMaster() {
		updatePhotonState();
		// Reaching the master server sets IDLE, even in the middle of a join.
		SET_STATE(NetworkGameState.IDLE);
	}

	public void OnConnectedToPhoton() {
		updatePhotonState();
		// A join that is still in progress keeps its JOINING_GAME state.
		if (networkGameState != NetworkGameState.JOINING_GAME) {
			SET_STATE(NetworkGameState.IDLE);
		}
	}
	
	public void OnConnectionFail(DisconnectCause cause) {
		updatePhotonState(cause);
		SET_STATE(NetworkGameState.ERROR);
	}
	
	public void OnCustomAuthenticationFailed(string debugMessage) {
		updatePhotonState(debugMessage);
		SET_STATE(NetworkGameState.ERROR);
	}
	
	/// <summary>
	/// A disconnect is the only callback here that sets IDLE again after LeaveGame's LEAVING_GAME.
	/// </summary>
	public void OnDisconnectedFromPhoton() {
		updatePhotonState();
		SET_STATE(NetworkGameState.IDLE);
	}
	
	public void OnFailedToConnectToPhoton(DisconnectCause cause) {
		updatePhotonState(cause);
		SET_STATE(NetworkGameState.ERROR);
	}
	
	public void OnJoinedLobby() {
		updatePhotonState();
		// Entering the lobby is what starts the search for a room.
		findAndJoinFreeRoom();
	}
	
	public void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
		updatePhotonState();
		_onPhotonEnterRoomFailed(codeAndMsg);
	}
	
	public void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
		updatePhotonState(codeAndMsg);
		_onPhotonEnterRoomFailed(codeAndMsg);
	}
	
	public void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
		updatePhotonState(codeAndMsg);
		_onPhotonEnterRoomFailed(codeAndMsg);
	}
	
	public void OnJoinedRoom() {
		updatePhotonState();
		// IN_ROOM is set only from this callback.
		SET_STATE(NetworkGameState.IN_ROOM);
	}
	
	public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		updatePhotonState();
	}
	
	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
		updatePhotonState();
	}

	// ========================================================
	// the rest of Photon Callbacks
	// ========================================================
	public void OnCreatedRoom() {
		updatePhotonState();
	}
	
	public void OnLeftLobby() {
		updatePhotonState();
	}
	
	public void OnLeftRoom() {
		updatePhotonState();
	}
	
	public void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		updatePhotonState();
	}
	
	public void OnOwnershipRequest(object[] viewAndPlayer) {
		updatePhotonState();
	}
	
	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) {
		updatePhotonState();
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info) {
		updatePhotonState();
	}
	
	public void OnPhotonMaxCccuReached() {
		updatePhotonState();
	}
	
	public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
		updatePhotonState();
		onPhotonPlayerPropertiesChanged(playerAndUpdatedProps);
	}

	public void OnReceivedRoomListUpdate() {
		updatePhotonState();
	}
	
	public void OnUpdatedFriendList() {
		updatePhotonState();
	}

	public void OnWebRpcResponse(OperationResponse response) {
		updatePhotonStatus(response);
	}
	



	// ========================================================
	// network internal
	// ========================================================
	private void updatePhotonState() {
		// Every overload ignores its argument and only notifies the peer listeners.
		notifyListeners();
	}
	
	private void updatePhotonState(object[] codeAndMsg) {
		notifyListeners();
	}
	
	private void updatePhotonState(DisconnectCause cause) {
		notifyListeners();
	}
	
	private void updatePhotonState(string debugMessage) {
		notifyListeners();
	}

	private void onPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
		// Expects a pair of [player, changed properties] and only logs it. An array of any other
		// length is skipped.
		if (playerAndUpdatedProps.Length == 2) {
			PhotonPlayer affectedPlayer = playerAndUpdatedProps[0] as PhotonPlayer;
			ExitGames.Client.Photon.Hashtable propsThatChanged = playerAndUpdatedProps[1] as ExitGames.Client.Photon.Hashtable;
			logger.Log("affectedPlayer={0} values={1}", affectedPlayer, propsThatChanged.ToStringFull());
		}
	}

	/// <summary>
	/// The listener chain is checked for null because it has no subscribers until the first add.
	/// </summary>
	private void notifyListeners() {
		if (commonChangeListener != null) {
			commonChangeListener();
		}
	}

	private void SET_STATE(NetworkGameState newState) {
		// Setting the current state again is a no-op, so listeners never see repeats. The log line
		// runs before the assignment, so the status text shows the old state.
		if (networkGameState != newState) {
			logger.Log("SET_STATE status={0} newState={1} player={2}", GetStatusText(), newState, PhotonNetwork.player);
			networkGameState = newState;
			if (gameStateChangeListener != null) {
				gameStateChangeListener(networkGameState);
			}
		}
	}
	
	private void updatePhotonStatus(OperationResponse response) {
	}
	
	
	/// <summary>
	/// Joins the array elements with a leading space before each, for example [32760, "msg"] gives
	/// " 32760 msg". An empty array gives "empty".
	/// </summary>
	private static string getCodeAndMsg(object[] codeAndMsg) {
		if (codeAndMsg.Length == 0) return "empty";
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < codeAndMsg.Length; ++i) {
			text.Append(' ').Append(codeAndMsg[i]);
		}
		return text.ToString();
	}
	
	private void _onPhotonEnterRoomFailed(object[] codeAndMsg) {
		// Failures outside a join attempt, or with no error code, are ignored. A full or closed
		// room restarts the search; any other code sets the ERROR state.
		if (networkGameState == NetworkGameState.JOINING_GAME && codeAndMsg.Length > 0) {
			int errCode;
			// Codes that are not integers are logged and ignored, and the state is left unchanged.
			if (!int.TryParse(codeAndMsg[0].ToString(), out errCode)) {
				logger.Log("checkRoomFailure codeAndMsg[0]={0} ({1}) is not parseable to INTEGER", 
				           codeAndMsg[0], codeAndMsg[0].GetType());
				return;
			}
			
			switch (errCode) {
				case ErrorCode.NoRandomMatchFound:
					findAndJoinFreeRoom();
					break;
					
				case ErrorCode.GameIdAlreadyExists:
				case ErrorCode.GameFull:
				case ErrorCode.GameClosed:
					findAndJoinFreeRoom();
					break;

				default:
					SET_STATE(NetworkGameState.ERROR);
					break;
			}
		}
	}
	
	private void findAndJoinFreeRoom() {
		StartCoroutine(findRoom());
	}
	
	private IEnumerator findRoom() {
		// Waits one frame before reading the room list.
		yield return null;
		RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
		logger.Log("findRoom rooms={0}", roomInfos.Length);
		
		RoomInfo bestRoom = null;
		for (int i = 0; i < roomInfos.Length; ++i) {
			RoomInfo roomInfo = roomInfos[i];
			logger.Log("findRoom room={0}", roomInfo.ToStringFull());
			// Skips closed and full rooms and picks the open room with the fewest players, keeping
			// the first one on a tie. Given A 3/4, B 1/4 and C 4/4, C is skipped and B is joined.
			if (!roomInfo.open || roomInfo.playerCount >= roomInfo.maxPlayers) continue;
			if (bestRoom == null) {
				bestRoom = roomInfo;
			} else if (bestRoom.playerCount > roomInfo.playerCount) {
				bestRoom = roomInfo;
			}
		}
		
		if (bestRoom != null) {
			// join best room
			joinExistingRoom(bestRoom);
		} else {
			// create room
			var waitDelay = new WaitForSeconds(1f);
			// With no free room, this tries to create one every second, but only while inside the
			// lobby. It stops as soon as a create request is accepted, and keeps trying otherwise.
			while (true) {
				if (PhotonNetwork.insideLobby && createNewRoom()) {
					break;
				}
				yield return waitDelay;
			}
		}
	}
	
	private void joinExistingRoom(RoomInfo roomInfo) {
		logger.Log("Join to room {0}", roomInfo.name);
		PhotonNetwork.JoinRoom(roomInfo.name);
	}
	
	private bool createNewRoom() {
		// The int overload of Random.Range excludes the maximum, so the +1 makes the range
		// 1..maxRoomNumber inclusive. With a maximum of 10, numbers 1 to 10 can come up.
		int roomNumber = UnityEngine.Random.Range(1, GameConfig.NetworkGame.maxRoomNumber + 1);
		string roomName = string.Format(GameConfig.NetworkGame.roomNameTemplate, roomNumber);
		
		RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
		logger.Log("createNewRoom rooms={0}", roomInfos.Length);
		
		for (int i = 0; i < roomInfos.Length; ++i) {
			// A case-insensitive name clash returns false, so the coroutine tries again a second
			// later with a new random number.
			if (roomInfos[i].name.ToLower() == roomName.ToLower()) return false;
		}

		var roomOptions = new RoomOptions() { 
			maxPlayers = GameConfig.Room1.maxPlayers, 
			isVisible = true, 
			isOpen = true
		};
		logger.Log("Create new room={0} maxPlayers={1}", roomName, roomOptions.maxPlayers);
		return PhotonNetwork.CreateRoom(roomName, roomOptions, null);
	}
	
	
}
}
