/*
 * Runs one networked match room over Photon: it works out whether the local client is master,
 * moves the room through the Unkown, Staging, Releasing, Playing and Finished states, and drives a
 * queue of spawnable participants through their own client states. Photon callbacks and game-state
 * changes feed checkState, which starts two coroutines once the room is joined: one creates the
 * local player's network prefab, and the other, roomPolling, walks the room phases. The master
 * broadcasts phase messages and network times through a P2P messenger on the "ROOM" channel. Every
 * client handles incoming messages through the dispatchMessage overloads, which call setRoomState
 * and store the times. Each state, role or queue change is published to topic listeners through
 * TypeConnector. When play ends the loop finishes all players and either shows the end window or
 * loads GotoLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Core;
using GALTARIO.Common.Model;
using GALTARIO.Common.Service;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Game.SpawnPoint;
using GALTARIO.Util;

namespace GALTARIO.Game.Scene
{
	/// <summary>
	/// Only the first instance to run Awake is stored in the static instance field and returned by
	/// getRoomManager; the IRoomManager members are gathered in the last region.
	/// </summary>
	public class RoomManager : MonoBehaviourEx, ITopic, IRoomManager
	{
		#region Configuration
		[Header("Configuration")]
		public ID GotoLevel;
		/// <summary>
		/// Awake overwrites this with GetComponent, so an inspector assignment is replaced by
		/// whatever NetBotManager sits on the same object, possibly null.
		/// </summary>
		public NetBotManager netBotManager;
		public GameObject achievementManagerPrefab;
		public bool destroyInOfflineMode;
		#endregion
		#region Testing
		[Header ("Testing")]
		public Transform _playerPrefabOverride;
		public bool pauseEditorAfterStaged;
		#endregion
		#region Data
		static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

		#endregion
		#region Live data
		[Header ("Live data")]

		public RoomType _roomType;

		/// <summary>
		/// Changed only through setRoomState, so that every change notifies listeners and reaching
		/// Finished applies rewards.
		/// </summary>
		public RoomState _roomState;
		/// <summary>
		/// These three hold Photon network time in seconds; 0 means "not received yet", which
		/// timeValid treats as not valid and GetRemainingTime turns into 0.
		/// </summary>
		public double playStartTime;
		public double playEndTime;
		public double roomCloseTime;

		/// <summary>
		/// Set before a netbot request and cleared in onAutoMechCreated, so at most one request is
		/// in flight at a time.
		/// </summary>
		public bool isWaitingNetBot;

		int minPlayersToPlay;
		int maxPlayers;
		int maxNetBots;
		/// <summary>
		/// Recounted from the queue on every add and remove, not incremented.
		/// </summary>
		public int curNetBots;

		int netbotDisableTimeSeconds;

		double stagingWaitTime;
		/// <summary>
		/// Seconds, from the configured minutes times 60: 5 minutes gives 300.
		/// </summary>
		int singleRoundLenght;

		int roomLockTime;

		int lastNetbotId;

		/// <summary>
		/// True only on a non-master whose first known state jumps from Unkown straight to Playing,
		/// meaning it joined a match already running.
		/// </summary>
		bool isWaitPlayStartTime;

		/// <summary>
		/// Set only to the local PhotonPlayer when it is master client, so a non-null value is how
		/// the rest of the code tests "this client is master".
		/// </summary>
		PhotonPlayer masterClient;
		public bool isMasterClient { get { return masterClient != null; } }

		IP2PMessenger messenger;
		/// <summary>
		/// Indexed by the numeric RoomType value in ToString and GetStatusText, so the order must
		/// follow that enum's numbering.
		/// </summary>
		public readonly string[] roomTypes = new string[] {
			"P", 	// Other, Player
			"MC"	// Master client
		};
		/// <summary>
		/// Indexed by the numeric RoomState value, so the positions, filler entries included, must
		/// line up with the enum numbering.
		/// </summary>
		public readonly string[] roomStates = new string[] {
			"Unk",	// Unkown
			"Stag",	// Staging
			"Rel",	// Releasing
			"Play",	// Playing
			"4",	// unused
			"5",
			"6",
			"7",
			"8",
			"Fin"	// Finished
		};
		public KeyCode testGameOverKey = KeyCode.F11;

		/// <summary>
		/// Every actor ever passed to AddParticipant; RemoveParticipant leaves this list untouched
		/// and only changes queue.
		/// </summary>
		List<BaseActor> allPlayers = new List<BaseActor> ();
		/// <summary>
		/// Participants driven by the polling loop; queueWait holds those that arrived during
		/// Releasing until the playing loop moves them in.
		/// </summary>
		List<SpawnableObject> queue = new List<SpawnableObject> ();
		List<SpawnableObject> queueWait = new List<SpawnableObject> ();
		#endregion
		#region Persistent
		static RoomManager instance;

		public static IRoomManager getRoomManager ()
		{
			return instance;
		}

		public static bool isStarted ()
		{
			return instance != null;
		}

		public static bool isPlaying ()
		{
			return instance != null && instance._roomState == RoomState.Playing;
		}
		#endregion
		#region MonoBehaviourEx interface
		/// <summary>
		/// Claims the static instance only when none is set, so a second RoomManager still runs but
		/// is not returned by getRoomManager.
		/// </summary>
		protected override void Awake ()
		{
			if (instance == null) {
				instance = this;
			}

			base.Awake ();
			_roomType = RoomType.Other;
			_roomState = RoomState.Unkown;

			netBotManager = GetComponent<NetBotManager>();
		}

		/// <summary>
		/// Reloads the room settings on every enable, converting minutes to seconds, and builds the
		/// "ROOM" messenger. dispatchMessage is passed four times, and the compiler binds each
		/// argument to the overload that matches its delegate type.
		/// </summary>
		void OnEnable ()
		{
			setRoomState (RoomState.Unkown);

			SetRoomType ();

            RoomSettings room1 = Storage.GameConfig.Room1;
			minPlayersToPlay = room1.minPlayersToPlay;
			maxPlayers = room1.maxPlayers;
			maxNetBots = room1.maxNetBots;
			netbotDisableTimeSeconds = room1.netbotDisableTimeSeconds;
			stagingWaitTime = room1.stagingWaitTimeSeconds;
			singleRoundLenght = room1.gamePlayTimeMins * 60;
			roomLockTime = room1.gameCloseTimeMins * 60;



			logger.Log ("OnEnable {0} loadedLevelName={1} Photon={2}", this, 
				Application.loadedLevelName,
				ServiceLocator.Photon
			);

			messenger = P2PMessenger.Create (gameObject, "ROOM",
				dispatchMessage, dispatchMessage, dispatchMessage, dispatchMessage, null, null
			);
			// Without a Photon service the object deactivates itself, so no state listener is
			// registered.
			if (ServiceLocator.Photon != null) {
				ServiceLocator.Photon.AddGameStateListener (OnStateChanged);
			} else {
				gameObject.SetActive (false);
				logger.LogError ("Photon service is not running - unable to start game");
			}

			TypeConnector<RoomManager>.Instance.RegisterTopic (this);

			// The achievement manager is created only when no instance exists yet, so repeated
			// enables do not make duplicates.
			if (UnitySingleton<AchievementManager>.Instance == null && achievementManagerPrefab != null) {
				logger.Log ("Create AchievementManager from {0}", achievementManagerPrefab.name);
				ObjectManager.Instantiate (gameObject, achievementManagerPrefab);
			}
		}

		void OnDisable()
		{
			TypeConnector<RoomManager>.Instance.UnregisterTopic (this);
		}

		void notifyStateChanged()
		{
			TypeConnector<RoomManager>.Instance.NotifyTopicChanged (this, null);
		}

		void OnDestroy ()
		{
			// Detaches the listener added in OnEnable; the static instance is cleared only if it
			// points at this object.
			if (ServiceLocator.Photon != null) {
				ServiceLocator.Photon.RemoveGameStateListener (OnStateChanged);
			}
			if (instance == this) {
				instance = null;
			}
		}

		public void OnApplicationPause (bool isPaused)
		{
			// On pause every queued participant is set Finished; nothing here restores them on
			// resume.
			if (isPaused) {
				stopPlayers ();
			}
		}
		#endregion
		#region IPunCallbacks

		/// <summary>
		/// After a master switch the role is recomputed, and if this client is now master it
		/// rebroadcasts its room state so the others align with it.
		/// </summary>
		void OnMasterClientSwitched (PhotonPlayer newMasterClient)
		{
			logger.Log ("OnMasterClientSwitched {0} newMasterClient={1}", 
				this, newMasterClient
				);
			SetRoomType ();

			synchronizeRoomState ();
		}

		// During room creation, first OnJoinedRoom and then OnPhotonPlayerConnected.
		// PHOTON-WIKI: OnPhotonPlayerConnected() will not be called on the client that joins the room. Instead that client gets a call to OnJoinedRoom().
		public void OnJoinedRoom ()
		{
			logger.Log ("OnJoinedRoom {0} PhotonNetwork.player={1}", 
				this, PhotonNetwork.player
				);

			SetRoomType ();

			synchronizeRoomState ();
		}

		public void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
		{
			logger.Log ("OnPhotonPlayerConnected {0} PhotonNetwork.player={1} newPlayer={2}", 
				this, PhotonNetwork.player, newPlayer
				);

			SetRoomType ();

			synchronizeRoomState ();
		}

		public void OnLeftRoom ()
		{
			logger.Log ("OnLeftRoom {0} PhotonNetwork.player={1}", 
				this, PhotonNetwork.player
				);

			SetRoomType ();
		}

		public void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer)
		{
			logger.Log ("OnPhotonPlayerDisconnected {0} PhotonNetwork.player={1} otherPlayer={2}", 
				this, PhotonNetwork.player, otherPlayer
				);

			// Drops every queue entry owned by the departed player before the role is recomputed.
			removeClient (otherPlayer.ID);

			SetRoomType ();
		}

		/// <summary>
		/// Returns the first local, non-netbot actor in allPlayers, or null before the local player
		/// has been added.
		/// </summary>
		public BaseActor GetLocalPlayer()
		{
			List<BaseActor> allPlayers = getAllPlayers ();
			for (int i = 0; i < allPlayers.Count; i++) {
				if(allPlayers[i].isLocal && !allPlayers[i].isNetbot) {
					return allPlayers [i];
				}
			}
			return null;
		}

		#endregion
		#region State polling

		void OnStateChanged (NetworkGameState networkGameState)
		{
			checkState (networkGameState);
		}
		/// <summary>
		/// Starts the room only on IN_ROOM while the state is still Unkown; leaving or an error
		/// forces Finished, which ends roomPolling at its next check.
		/// </summary>
		void checkState (NetworkGameState networkGameState)
		{
			logger.Log ("checkState {0} networkGameState={1}", 
				this, networkGameState
				);

			if(networkGameState == NetworkGameState.IN_ROOM) {
				if (_roomState == RoomState.Unkown) {
					// The seed is the network time truncated to whole seconds, so clients seeding
					// within the same second get the same random sequence.
					int seed = (int)ServiceLocator.Photon.GetNetworkTime ();
					logger.Log ("UnityEngine.Random.seed={0}", seed);
					UnityEngine.Random.seed = seed;
					StartCoroutine (roomPolling ());
					StartCoroutine (createNetworkPrefab ());
				}
			} else if(networkGameState == NetworkGameState.LEAVING_GAME || networkGameState == NetworkGameState.ERROR) {
				if (_roomState != RoomState.Finished) {
					setRoomState (RoomState.Finished);
				}
			}
		}

		#endregion
		#region Network start
		IEnumerator createNetworkPrefab ()
		{
			// Waits one frame before reading the player selection and instantiating.
			yield return null;
			PlayerSelection playerSelection = Storage.PlayerSelection;
			InstantiationData data = PhotonMech.GetInstantiationData (playerSelection);

			_createNetworkPrefab (data);
		}
		/// <summary>
		/// Picks a unique network nickname before instantiating the prefab. For nick "Ace" and
		/// local ID 3: if another player is named "Ace" or "Ace#2", the name becomes "Ace#3". A
		/// player named "Acer" passes the StartsWith count, but neither the exact match nor the
		/// "#number" match, so the name stays "Ace".
		/// </summary>
		void _createNetworkPrefab (InstantiationData data)
		{
			string prefabName = data.prefabName;
			if(logger.LogEnabled) {
				logger.Log ("CREATE NetworkPrefab {0} prefab={1} isLocal={2} isMasterClient={3} id={4}", 
					this, prefabName, PhotonNetwork.player.isLocal, PhotonNetwork.player.isMasterClient, PhotonNetwork.player.ID
					);
			}

			if (PhotonNetwork.player.isLocal) {
				string nickName = Storage.LocalSettings.NetworkPlayerSettings.NickName;
				if (String.IsNullOrEmpty (nickName)) {
					// An empty stored nickname is replaced by "Player<ID>" and saved back to local
					// settings.
					nickName = string.Format ("Player{0}", PhotonNetwork.player.ID);
					Storage.LocalSettings.NetworkPlayerSettings.NickName = nickName;
				}
				// A stored "Player1" used by a client whose ID is not 1 is renamed for this
				// session only; the stored value is not rewritten.
				if (nickName == "Player1" && PhotonNetwork.player.ID != 1) {
					nickName = string.Format ("Player{0}", PhotonNetwork.player.ID);
				}

				PhotonPlayer[] otherPlayers = PhotonNetwork.otherPlayers;

				int nameCount = 0;
				for (int x = 0; x < otherPlayers.Length; x++) {
					if (otherPlayers [x].name.StartsWith (nickName)) {
						nameCount++;
					}
					logger.Log ("otherPlayer {0} name={1} nameCount={2}", x, otherPlayers [x].name, nameCount);
				}

				if (nameCount > 0) {
					for (int x = 0; x < otherPlayers.Length; x++) {
						bool hasNick = false;
						if (otherPlayers [x].name == nickName) {
							hasNick = true;
						} else {
							string[] nameNumber = otherPlayers [x].name.Split (new char[]{ '#' });
							if (nameNumber.Length == 2 && nameNumber [0] == nickName) {
								int number;
								if (Int32.TryParse(nameNumber [1], out number)) {
									hasNick = true;
								}
							}
						}
						if (hasNick) {
							nickName = string.Format ("{0}#{1}", nickName, PhotonNetwork.player.ID);
							break;
						}
					}
				}
					
				PhotonNetwork.playerName = nickName;
				logger.Log ("PhotonNetwork.playerName={0}", PhotonNetwork.playerName);
			}

			if (prefabName != null) {
				// Spawns the chosen prefab at the configured room position in group 0, passing the
				// selection's instantiation data along.
				PhotonNetwork.Instantiate (prefabName, Storage.GameConfig.Room1.instantiationPosition, Quaternion.identity, 0, data.instantiationData);
			} else {
				logger.LogError ("{0} prefabName is NULL", this);
			}
		}

		/// <summary>
		/// One coroutine per room runs four loops in order: wait for Staging, staging, releasing
		/// and playing. Each loop exits on its own state change or on Finished, so a Finished state
		/// skips straight to cleanup. Every loop sleeps managerPollingInterval seconds per pass.
		/// </summary>
		IEnumerator roomPolling ()
		{

			float pollingDelay = Storage.GameConfig.Room1.managerPollingInterval;
			YieldInstruction waitTime = new WaitForSeconds (pollingDelay);
			yield return null;

			logger.Log ("roomPolling START {0} pollingDelay={1} minPlayers={2} playStartTime={3} time={4} isWaitPlayStartTime={5}", 
				this, pollingDelay, minPlayersToPlay, playStartTime,
				ServiceLocator.Photon.GetNetworkTime(),
				isWaitPlayStartTime
			);

			// when not master client, need to force a message to query current state
			if (masterClient == null) {
				// The master answers QUERY_TIME with the close, end and start times plus the room
				// state, which brings a late joiner up to date.
				sendMessage (P2PMSG.QUERY_TIME);
			}

			while (_roomState != RoomState.Finished) {
				if (masterClient != null) {
					// The master keeps sending START_STAGING to all, itself included; receiving it
					// is what actually switches each client, the master too, to Staging.
					sendMessage (P2PMSG.START_STAGING);
				}
				if (_roomState != RoomState.Unkown) {
					break;
				}
				yield return waitTime;
			}

			logger.Log ("roomPolling STAGING {0} pollingDelay={1} minPlayers={2} playStartTime={3} time={4} isWaitPlayStartTime={5}", 
				this, pollingDelay, minPlayersToPlay, playStartTime,
				ServiceLocator.Photon.GetNetworkTime(),
				isWaitPlayStartTime
			);

			// Handle staging, can move into release after minimum players
			while (_roomState != RoomState.Finished) {
				// Each Unkown participant is set staging, yielding a frame after each one to
				// spread the work over frames.
				for (int i = 0; i < queue.Count; i++) {
					SpawnableObject spawnable = queue [i];
					if (spawnable.clientState == ClientState.Unkown) {
						spawnable.SetStaging ();
						yield return null;
					}
				}

				// With minPlayersToPlay 2 and two Staged participants, the master moves the room
				// to Releasing at once.
				int stagedCount = chekcQueueFor (ClientState.Staged);
				if (stagedCount >= minPlayersToPlay) {
					if (_roomState == RoomState.Staging && masterClient != null) {
						sendStartReleasingMessage ();
					}
				}
				// Don't wait for enough players, double check Photons time
				// so no lag between players.
				else if (
					stagedCount > 0 && 
					timeValid(playStartTime) && ServiceLocator.Photon.GetNetworkTime () > playStartTime && 
					_roomState == RoomState.Staging && masterClient != null) 
				{
					// Reached when fewer than minPlayersToPlay are staged, but at least one is and
					// the broadcast start time has passed. Staging at network time 1000 with
					// stagingWaitTime 30 gives playStartTime 1030, so from 1030 on a lone staged
					// player still starts.
					sendStartReleasingMessage ();
				}

				if (_roomState != RoomState.Staging) {
					logger.Log ("roomPolling STAGING {0} BREAK", 
						this
					);
					break;
				}
				yield return waitTime;
			}

			logger.Log ("roomPolling RELEASING {0} pollingDelay={1} minPlayers={2} playStartTime={3} time={4} isWaitPlayStartTime={5}", 
				this, pollingDelay, minPlayersToPlay, playStartTime,
				ServiceLocator.Photon.GetNetworkTime(),
				isWaitPlayStartTime
			);

			// Hanle releasing, enough players, now waiting for the start
			while (_roomState != RoomState.Finished) {
				
				int stagedCount = chekcQueueFor (ClientState.Staged);
				// Once no participant is left Staged, all have been released, so the master asks
				// everyone to start playing.
				if (stagedCount == 0 && masterClient != null) {
					sendMessage (P2PMSG.START_PLAYING);
				}

				// The master releases Staged participants itself, while other clients ask the
				// master through checkClientQueue whether each staged one may be released.
				if (_roomState == RoomState.Releasing) {
					if (masterClient != null) {
						for (int i = 0; i < queue.Count; i++) {
							SpawnableObject spawnable = queue [i];
							if (spawnable.clientState == ClientState.Staged) {
								spawnable.Release ();
								yield return null;
							}
						}
					} else {
						checkClientQueue ();
					}
				}

				if (_roomState != RoomState.Releasing) {
					// On transition to playing, ensure all clients know.
					if (masterClient != null) {
						sendMessage (P2PMSG.START_PLAYING);
					}

					logger.Log ("roomPolling RELEASING {0} BREAK", 
						this
					);
					break;
				}
				yield return waitTime;
			}

			logger.Log ("roomPolling PLAYING {0} pollingDelay={1} minPlayers={2} playStartTime={3} time={4} playEndTime={5} roomCloseTime={6} isWaitPlayStartTime={7}", 
				this, pollingDelay, minPlayersToPlay, playStartTime,
				ServiceLocator.Photon.GetNetworkTime(),
				playEndTime,
				roomCloseTime,
				isWaitPlayStartTime
			);

			// Snapshot of whether the room accepts joiners, taken once when the playing phase
			// begins.
			bool roomOpen = PhotonNetwork.room == null ? false : PhotonNetwork.room.open;

			// Remote participants still shown as Staging are marked release-done, which matters
			// most for a client that joined mid-match.
			if (isWaitPlayStartTime || _roomState == RoomState.Playing) {

				for (int i = 0; i < queue.Count; i++) {
					SpawnableObject spawnable = queue [i];
					logger.Log ("queue {0}={1}", i, spawnable);
					if (spawnable.clientType == ClientType.RemoteMaster || spawnable.clientType == ClientType.RemotePlayer) {
						if (spawnable.clientState == ClientState.Staging) {
							spawnable.ReleaseDone ();
							yield return null;
						}
					}
				}

				if (logger.LogEnabled) {
					// One extra frame lets actors settle before the debug dump of every queued
					// actor.
					yield return null;
					for (int i = 0; i < queue.Count; i++) {
						BaseActor actor = queue [i].GetComponent<BaseActor>();
						logger.Log ("actor {0} {1}", actor, XDebug.Format(actor, false));
					}
				}
			}

			while (_roomState != RoomState.Finished) {
				if (_roomState != RoomState.Playing) {
					logger.Log ("roomPolling PLAYING {0} BREAK", 
						this
					);
					break;
				} else {
					double time = ServiceLocator.Photon.GetNetworkTime ();
					// Game over once network time passes a known playEndTime. Setting
					// roomCloseTime to minValidTime, which is 1, makes the close check below pass
					// in the same pass.
					if (time > playEndTime && timeValid(playEndTime)) {
						logger.Log ("roomPolling Game over {0} time={1}", 
							this, time
						);
						setRoomState (RoomState.Finished);
						synchronizeRoomState ();
						if (roomOpen) {
							roomCloseTime = minValidTime ();
						}
					}

					// Closes the Photon room to joiners once close time passes; the local roomOpen
					// flag keeps this from being repeated.
					if (roomOpen && time > roomCloseTime && timeValid(roomCloseTime) && PhotonNetwork.room.open) {
						logger.Log ("roomPolling CLOSE room {0} time={1} room={2}", 
							this, time, PhotonNetwork.room.name
						);
						roomOpen = false;
						PhotonNetwork.room.open = false;
					}

					if (_roomState == RoomState.Finished) {
						if (masterClient != null) {
							// After Finished is reached here, the master broadcasts SET_GAME_OVER
							// before leaving the loop.
							sendMessage (P2PMSG.SET_GAME_OVER);
						}
						logger.Log ("roomPolling PLAYING {0} BREAK", 
							this
						);
						break;
					}

					int playCount = chekcQueueFor (ClientState.Playing);
					// Requests a netbot only when every queued participant is playing, nobody is
					// waiting, the room is below maxPlayers and the bot cap, no request is
					// pending, and more than netbotDisableTimeSeconds remain. With maxPlayers 4,
					// three players, no bots, a cap of 2 and 120 s left against a limit of 30, one
					// bot is requested.
					if (masterClient != null && netBotManager != null && maxNetBots > 0 && playCount == queue.Count && queueWait.Count == 0 && playCount < maxPlayers && !isWaitingNetBot && curNetBots < maxNetBots && GetRemainingTime() > netbotDisableTimeSeconds) {
						isWaitingNetBot = true;
						int tier = getMaxPlayerTier ();
						logger.Log ("roomPolling PLAYING {0} CreateNetBotFor tier={1}", 
							this, tier
						);
						netBotManager.CreateNetBotFor (tier, onAutoMechCreated);
					}
					// Reached when someone is not yet playing or is waiting; waiting participants
					// join the queue first, then each entry is stepped one state forward with a
					// frame yield after each.
					if (playCount != queue.Count || queueWait.Count > 0) {
						if (queueWait.Count > 0) {
							for (int i = 0; i < queueWait.Count; i++) {
								addClient (queueWait [i]);
							}
							clearClientWait ();
						}
						int finishedCount = 0;
						int handledCount = 0;
						for (int i = 0; i < queue.Count; i++) {
							SpawnableObject spawnable = queue [i];
							if (spawnable.clientState == ClientState.Unkown && masterClient != null) {
								handledCount++;
								spawnable.SetStaging ();
								yield return null;
							}
							else if (spawnable.clientState == ClientState.Respawning) {
								handledCount++;
								// When netbots are enabled and the queue exceeds maxPlayers (5
								// against 4, say), a respawning netbot is finished instead of
								// restaged, which frees a slot.
								if (netBotManager != null && maxNetBots > 0 && queue.Count > maxPlayers) {
									CheckStagingOrRemove (spawnable);
								} else {
									spawnable.CheckStaging ();
								}
								yield return null;
							} else if (spawnable.clientState == ClientState.Staged) {
								handledCount++;
								spawnable.Release ();
								yield return null;
							} else if (spawnable.clientState == ClientState.Finished) {
								finishedCount++;
							}
						}

						// Only the first Finished entry is removed per pass; any others go on
						// later passes.
						if (finishedCount > 0) {
							for (int i = 0; i < queue.Count; i++) {
								SpawnableObject spawnable = queue [i];
								if (spawnable.clientState == ClientState.Finished) {
									removeClient (spawnable);
									break;
								}
							}
						} else if (handledCount != queue.Count) {
							// Some entries are in states not handled above, so the client-queue
							// check asks or restages as needed.
							checkClientQueue ();
						}
					}
				}
				yield return waitTime;
			}
			logger.Log ("*");
			logger.Log ("roomPolling END {0} pollingDelay={1} minPlayers={2} playStartTime={3} time={4} playEndTime={5} roomCloseTime={6}", 
				this, pollingDelay, minPlayersToPlay, playStartTime,
				ServiceLocator.Photon.GetNetworkTime(),
				playEndTime,
				roomCloseTime
			);

			// The room is over: every participant is finished before the end window is loaded.
			stopPlayers ();

			StartCoroutine (loadGameOverWindow());
		}

		void CheckStagingOrRemove (SpawnableObject spawnable)
		{
			// Assumes every queued spawnable carries a BaseActor; netbots are finished, other
			// participants get a normal staging check.
			bool isNetBot = spawnable.GetComponent<BaseActor>().isNetbot;

			if (isNetBot) {
				logger.Log ("roomPolling PLAYING {0} CheckStagingOrRemove SetFinished spawnable={1}", 
					this, spawnable
				);
				spawnable.SetFinished ();
			} else {
				spawnable.CheckStaging();
			}
		}

		/// <summary>
		/// Smallest time that timeValid still accepts.
		/// </summary>
		double minValidTime ()
		{
			return 1;
		}

		/// <summary>
		/// Zero means unset and returns false; a negative time throws, which ends whichever
		/// coroutine called it.
		/// </summary>
		bool timeValid (double time)
		{
			if(time < 0) {
				throw new UnityException ("Invalid NETWORK time " + time);
			}

			return time > 0;
		}

		IEnumerator loadGameOverWindow()
		{
			// Needs to delay long enough to allow the end of game messages to gather
			logger.Log ("loadGameOverWindow, wait");
			// The two-second wait lets the end-of-game messages from other clients arrive first.
			yield return new WaitForSeconds (2);
			logger.Log ("loadGameOverWindow, continue");

			// Waits up to 60 frames for a WindowManager; without one, the configured level is
			// loaded instead, if it exists.
			for(int i = 0; i < 60; i++) {
				if (UnitySingleton<WindowManager>.Instance != null) {
					break;
				}
				yield return null;
			}
			if (UnitySingleton<WindowManager>.Instance != null) {
				logger.Log ("roomPolling END has WindowManager showWIndow={0}", ID.Windows.InGameEnd);
				UnitySingleton<WindowManager>.Instance.ShowWindow(GALTARIO.Common.Model.ID.Windows.InGameEnd);
				ShareModalWindow.ClaimAllAchievements (null);
			} else {
				LevelModel level = Storage.GetLevel (GotoLevel);
				logger.Log ("roomPolling END no WindowManager");
				logger.Log ("*");
				XDebug.Log ("Application.LoadLevel={0}", level == null ? string.Empty : level.UnitySceneName);
				if (level != null) Application.LoadLevel (level.UnitySceneName);
			}
		}

		void onAutoMechCreated(PhotonMechAuto netBot)
		{
			isWaitingNetBot = false;
			logger.Log ("onAutoMechCreated {0} netBot={1}", 
				this, netBot
			);
		}

		/// <summary>
		/// Counts entries still in Unkown, Staging or Respawning and reruns their staging checks.
		/// On a non-master, each Staged entry also sends CAN_RELEASE with operation 0 and that
		/// player's id to the others.
		/// </summary>
		void checkClientQueue ()
		{
			int notFinishedCount = 0;
			for (int i = 0; i < queue.Count; i++) {
				SpawnableObject spawnable = queue [i];
				if (spawnable.clientState == ClientState.Unkown || 
					spawnable.clientState == ClientState.Staging ||
					spawnable.clientState == ClientState.Respawning) {
					notFinishedCount++;
				} else if (masterClient == null && spawnable.clientState == ClientState.Staged) {
					messenger.sendMessage ((short)P2PMSG.CAN_RELEASE, P2PMessenger.convert (0, spawnable.playerId), P2PTargets.Others);
				}
			}
			if (notFinishedCount > 0) {
				for (int i = 0; i < queue.Count; i++) {
					SpawnableObject spawnable = queue [i];
					if (spawnable.clientState == ClientState.Unkown || 
						spawnable.clientState == ClientState.Staging ||
						spawnable.clientState == ClientState.Respawning) {
						spawnable.CheckStaging ();
					}
				}
			}
		}

		/// <summary>
		/// Both ends of the release handshake. Operation 0 reaches the master, which replies with
		/// operation 1 only if that player is already Playing there; operation 1 reaches
		/// non-masters, which then release their Staged copy.
		/// </summary>
		void checkReleaseState (int operation, int playerId)
		{
			for (int i = 0; i < queue.Count; i++) {
				if (queue [i].playerId == playerId) {
					if (operation == 0 && masterClient != null) {
						if (queue [i].clientState == ClientState.Playing) {
							messenger.sendMessage ((short)P2PMSG.CAN_RELEASE, P2PMessenger.convert (1, queue [i].playerId), P2PTargets.Others);
						}
					} else if (operation == 1 && masterClient == null) {
						if (queue [i].clientState == ClientState.Staged) {
							queue [i].Release ();
						}
					}
				}
			}
		}

		int chekcQueueFor (ClientState requiredState)
		{
			int count = 0;
			for (int i = 0; i < queue.Count; i++) {
				if (queue [i].clientState == requiredState) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Assumes every queued spawnable has a BaseActor; a missing one throws here.
		/// </summary>
		int chekcQueueForNetBots ()
		{
			int count = 0;
			for (int i = 0; i < queue.Count; i++) {
				if (queue[i].GetComponent<BaseActor>().isNetbot) {
					count++;
				}
			}
			return count;
		}

		void stopPlayers ()
		{
			for (int i = 0; i < queue.Count; i++) {
				queue [i].SetFinished ();
			}
		}
		#endregion
		#region Loader
		void sendStartReleasingMessage ()
		{
			sendMessage (P2PMSG.START_RELEASING);
		}
		#endregion
		#region Network state
		/// <summary>
		/// The local-master check comes first because OnJoinedRoom may arrive before the player
		/// list is complete. Otherwise the list is scanned, and with no local master found,
		/// masterClient is cleared.
		/// </summary>
		void SetRoomType ()
		{
			// Special case, in case OnJoinedRoom comes first
			if (PhotonNetwork.player.isLocal && PhotonNetwork.player.isMasterClient) {
				updateMasterClient ("i-am-new", PhotonNetwork.player);
			} else {
				PhotonPlayer[] players = PhotonNetwork.playerList;
				logger.Log ("SetRoomType {0} players={1}", this, players.Length);
				for (int i = 0; i < players.Length; i++) {
					PhotonPlayer player = players [i];
					if (logger.LogEnabled) {
						logger.Log ("-player {0} l={1} m={2} {3}", i, player.isLocal, player.isMasterClient, player);
					}
					if (player.isLocal && player.isMasterClient) {
						updateMasterClient ("this-is-new", player);
						return;
					}
				}
				updateMasterClient ("other-?", null);
			}
		}

		/// <summary>
		/// Compares ToString before and after, so listeners are notified only when role, state or
		/// queue count actually changed.
		/// </summary>
		void updateMasterClient (string playerInfo, PhotonPlayer player)
		{
			string oldText = ToString ();

			_roomType = (player != null && player.isLocal && player.isMasterClient) ? RoomType.MasterClient : RoomType.Other;

			if (player != null) {
				masterClient = player;
			} else {
				if (masterClient != null) {
					masterClient = null;
				}
			}

			if (oldText != ToString ()) {
				logger.Log ("updateMasterClient CHANGED {0} -> {1} {2}={3} queue={4}", 
					oldText, this, playerInfo, player, queue.Count
				);
				notifyStateChanged ();
			}
		}

		void setRoomState (RoomState newState)
		{
			// Setting the current state again does nothing, with no log and no notification.
			if (_roomState != newState) {
				if (logger.LogEnabled) {
					if (newState == RoomState.Finished) {
						logger.Log ("*");
					}
					logger.Log ("setRoomState {0} {1} -> {2}", 
						this, _roomState, newState
					);
				}
				// Computed from the old state before it is overwritten; it stays true only until
				// the next state change.
				isWaitPlayStartTime = masterClient == null && _roomState == RoomState.Unkown && newState == RoomState.Playing;
				_roomState = newState;
				if (_roomState == RoomState.Finished) {
					logger.Log ("*");
					for(int i = 0; i < queue.Count; i++) {
						BaseActor actor = queue [i].GetComponent<BaseActor> ();
						// Rewards are applied once, to local human actors whose rewards are not
						// yet finished; netbots and remote actors are skipped.
						if (actor.isLocal && !actor.isNetbot && !actor.rewards.Finished) {
							actor.rewards.GameplaySuccess ();
							actor.rewards.ApplyRewards ();
						}
					}
					if (netBotManager != null) {
						netBotManager.StopAllCoroutines ();
					}
				} else if (isWaitPlayStartTime) {
					logger.Log ("setRoomState {0} isWaitPlayStartTime={1}", 
						this, isWaitPlayStartTime
					);
				}
				notifyStateChanged ();
			}
		}

		void synchronizeRoomState ()
		{
			// Only the master broadcasts its state; other clients adopt it in message_room_update.
			if (masterClient != null) {
				sendMessage (P2PMSG.ROOM_UPDATE, (int)_roomState);
			}
		}
		#endregion
		#region Message low level
		void sendMessage (P2PMSG messageId)
		{
			// All targets: the master depends on receiving its own START_* messages to change its
			// own state.
			messenger.sendMessage ((short)messageId, P2PTargets.All);
		}

		void sendMessageOthers (P2PMSG messageId)
		{
			messenger.sendMessage ((short)messageId, P2PTargets.Others);
		}

		void sendMessage (P2PMSG messageId, int parameter)
		{
			messenger.sendMessage ((short)messageId, parameter, P2PTargets.All);
		}

		void sendMessage (P2PMSG messageId, double parameter)
		{
			messenger.sendMessage ((short)messageId, parameter, P2PTargets.All);
		}

		/// <summary>
		/// Message ids not listed in a switch are ignored without any log.
		/// </summary>
		void dispatchMessage (short messageId)
		{
			P2PMSG msg = (P2PMSG) messageId;
			switch (msg) {
			case P2PMSG.QUERY_TIME:
				message_query_playtime (messageId);
				break;
			case P2PMSG.START_STAGING:
				message_start_staging (messageId);
				break;
			case P2PMSG.START_RELEASING:
				message_start_releasing (messageId);
				break;
			case P2PMSG.START_PLAYING:
				message_start_playing (messageId);
				break;
			case P2PMSG.SET_GAME_OVER:
				message_set_game_over (messageId);
				break;
			case P2PMSG.CLIENT_UPDATE:
				message_client_update (messageId);
				break;
			}
		}

		void dispatchMessage (short messageId, int parameter)
		{
			P2PMSG msg = (P2PMSG) messageId;
			switch (msg) {
			case P2PMSG.ROOM_UPDATE:
				message_room_update (messageId, parameter);
				break;
			}
		}

		void dispatchMessage (short messageId, long parameter)
		{
			P2PMSG msg = (P2PMSG) messageId;
			switch (msg) {
			case P2PMSG.CAN_RELEASE:
				message_can_release (messageId, parameter);
				break;
			}
		}

		void dispatchMessage (short messageId, double parameter)
		{
			P2PMSG msg = (P2PMSG) messageId;
			switch (msg) {
			case P2PMSG.SET_PLAY_START_TIME:
				message_set_play_start_time (messageId, parameter);
				break;
			case P2PMSG.SET_PLAY_END_TIME:
				message_set_play_end_time (messageId, parameter);
				break;
			case P2PMSG.SET_ROOM_CLOSE_TIME:
				message_set_room_close_time (messageId, parameter);
				break;
			}
		}
		#endregion
		#region Message

		void message_set_play_start_time (short messageId, double parameter)
		{
			playStartTime = parameter;
			logger.Log ("setTime {0} playStartTime={1} networkTime={2} isWaitPlayStartTime={3}", 
				this, playStartTime, ServiceLocator.Photon.GetNetworkTime (), isWaitPlayStartTime
			);
		}

		void message_set_play_end_time (short messageId, double parameter)
		{
			playEndTime = parameter;
			logger.Log ("setTime {0} playEndTime={1} networkTime={2}", 
				this, playEndTime, ServiceLocator.Photon.GetNetworkTime ()
			);
		}

		void message_set_room_close_time (short messageId, double parameter)
		{
			roomCloseTime = parameter;
			logger.Log ("setTime {0} roomCloseTime={1} networkTime={2}", 
				this, roomCloseTime, ServiceLocator.Photon.GetNetworkTime ()
			);
		}

		/// <summary>
		/// Only the master replies, sending all three times before the state so a joiner has them
		/// when it applies the state.
		/// </summary>
		void message_query_playtime (short messageId)
		{
			if (masterClient != null) {
				sendMessage (P2PMSG.SET_ROOM_CLOSE_TIME, roomCloseTime);
				sendMessage (P2PMSG.SET_PLAY_END_TIME, playEndTime);
				sendMessage (P2PMSG.SET_PLAY_START_TIME, playStartTime);
				synchronizeRoomState ();
			}
		}

		void message_start_staging (short messageId)
		{
			setRoomState (RoomState.Staging);
			if (_roomState == RoomState.Staging && masterClient != null) {
				double time = ServiceLocator.Photon.GetNetworkTime ();
				// Network time 1000 with stagingWaitTime 30 broadcasts a start time of 1030.
				double startTime = time + stagingWaitTime;
				sendMessage (P2PMSG.SET_PLAY_START_TIME, startTime);
				synchronizeRoomState ();
			}
		}

		void message_start_releasing (short messageId)
		{
			setRoomState (RoomState.Releasing);
		}

		void message_start_playing (short messageId)
		{
			setRoomState (RoomState.Playing);
			if (_roomState == RoomState.Playing && masterClient != null) {
				double playTime = ServiceLocator.Photon.GetNetworkTime ();
				// Starting at 2000 with a 300 s round and a 600 s lock gives end 2300 and close
				// 2600.
				double endTime = playTime + singleRoundLenght;
				double closeTime = playTime + roomLockTime;
				sendMessage (P2PMSG.SET_PLAY_START_TIME, playTime);
				sendMessage (P2PMSG.SET_PLAY_END_TIME, endTime);
				sendMessage (P2PMSG.SET_ROOM_CLOSE_TIME, closeTime);
				synchronizeRoomState ();
			}
		}

		void message_set_game_over (short messageId)
		{
			if (_roomState != RoomState.Finished) {
				setRoomState (RoomState.Finished);
			}
		}

		void message_room_update (short messageId, int parameter)
		{
			// The master ignores its own ROOM_UPDATE; other clients adopt the state and, unless it
			// is Finished, recheck their queue.
			if (masterClient == null) {
				RoomState roomState = (RoomState)parameter;
				setRoomState (roomState);
				if (roomState != RoomState.Finished) {
					checkClientQueue ();
				}
			}
		}

		void message_can_release (short messageId, long parameter)
		{
			int operation;
			int playerId;

			// The long parameter packs the operation and the player id, as built by
			// P2PMessenger.convert in checkClientQueue.
			P2PMessenger.convert (parameter, out operation, out playerId);
			checkReleaseState (operation, playerId);
		}

		void message_client_update (short messageId)
		{
			checkClientQueue ();
		}

		#endregion
		#region Client queue
		int getMaxPlayerTier ()
		{
			// Always 1, so every netbot is requested at tier 1.
			int maxTier = 1;
			return maxTier;
		}

		void addClient (SpawnableObject spawnable)
		{
			queue.Add (spawnable);
			curNetBots = chekcQueueForNetBots ();
			logger.Log ("addClient {0} spawnable={1}", 
				this, spawnable
			);
			notifyStateChanged ();
		}

		void addClientWait (SpawnableObject spawnable)
		{
			queueWait.Add (spawnable);
			logger.Log ("addClientWait {0} spawnable={1}", 
				this, spawnable
			);	
			notifyStateChanged ();
		}

		void removeClient (int playerId)
		{
			// Walks backwards so removing an entry does not skip the next one.
			for (int i = queue.Count - 1; i >= 0; i--) {
				if (queue [i].playerId == playerId) {
					logger.Log ("removeClient {0} playerId={1}", 
						this, playerId
					);
					removeClient (queue [i]);
				}
			}
		}

		void removeClient (SpawnableObject spawnable)
		{		
			// Removing an unknown spawnable is a no-op with no notification.
			if (queue.Contains (spawnable)) {
				queue.Remove (spawnable);
				curNetBots = chekcQueueForNetBots ();
				logger.Log ("removeClient {0} spawnable={1}", 
					this, spawnable
				);	
				notifyStateChanged ();
			}
		}

		void clearClientWait ()
		{
			queueWait.Clear ();
			logger.Log ("clearClientWait {0}", 
				this
			);	
		}
		#endregion
		#region IRoomManager interface

		public override string ToString ()
		{
			// Produces text such as "<player>:MC:Play#3"; updateMasterClient compares it to detect
			// changes.
			return string.Format ("{0}:{1}:{2}#{3}", 
				PhotonNetwork.player,
				roomTypes [(int)_roomType], roomStates [(int)_roomState], 
				queue.Count
			);
		}

		public void AddParticipant (SpawnableObject spawnable)
		{
			// Arrivals during Releasing wait in queueWait, so the release loop never sees a
			// participant it has not staged. CLIENT_UPDATE then makes the other clients recheck
			// their queues.
			if (_roomState == RoomState.Releasing) {
				addClientWait (spawnable);
			} else {
				addClient (spawnable);
			}
			BaseActor actor = spawnable.GetComponent<BaseActor>();
			if (actor != null && !allPlayers.Contains (actor)) {
				allPlayers.Add (actor);
			}
			sendMessageOthers (P2PMSG.CLIENT_UPDATE);
		}

		public void RemoveParticipant (SpawnableObject spawnable)
		{
			removeClient (spawnable);
		}

		public void RespawnParticipant (SpawnableObject spawnable)
		{
		}

		// only for photon
		public int GetFreeNodeIdFor (SpawnableObject spawnable)
		{
			// Only the master assigns spawn nodes; other clients get -1.
			if (masterClient == null) {
				logger.LogError ("GetFreeNodeId {0} For {1} NOT MASTER CLIENT" , 
					this, spawnable
				);
				return -1;
			}

			bool forNetbot = spawnable.GetComponent<BaseActor>().isNetbot;
			SpawnPointNode[] spawnPoints = UnitySingleton<SpawnPointManager2>.Instance.spawnPoints;
			List<SpawnPointNode> availablePoints = new List<SpawnPointNode> ();
			// Takes free, unoccupied nodes of the spawnable's kind (netbot or not) and picks the
			// one used least recently. Ties keep the lowest index, and the chosen node is stamped
			// with Time.time, so the next call rotates to another node.
			for (int i = 0; i < spawnPoints.Length; i++) {
				SpawnPointNode point = spawnPoints [i];
				if (point.isNetbot == forNetbot && point.isFree && point.GetSpawnable () == null) {
					availablePoints.Add (point);
				}
			}
			int availableCount = availablePoints.Count;
			if (availableCount > 0) {
				int bestIndex = 0;
				if (availableCount > 1) {
					float bestLast = availablePoints [0].lastUsedTime;
					for (int i = 1; i < availableCount; i++) {
						if (availablePoints [i].lastUsedTime < bestLast) {
							bestIndex = i;
							bestLast = availablePoints [i].lastUsedTime;
						}
					}
				}
				availablePoints [bestIndex].lastUsedTime = Time.time;
				logger.Log ("GetFreeNodeId=>{0} {1} For {2} available={3} index={4} sp={5}", 
					availablePoints [bestIndex].GetNodeId(), this, spawnable, availableCount, bestIndex, availablePoints [bestIndex]
				);
				return availablePoints [bestIndex].GetNodeId ();
			}
			logger.LogWarning ("GetFreeNodeId {0} For {1} availableCount={2}  FAILED" , 
				this, spawnable, availableCount
			);
			return -1;
		}

		public BaseActor findNearestPlayer (BaseActor askingActor)
		{
			// Nearest valid human other than the asker, by squared distance; only when no human
			// qualifies does a second pass accept netbots. Returns null when nothing is valid.
			Vector3 fromPosition = askingActor.transform.position;
			BaseActor bestTarget = null;
			float bestSqrDist = 0;

			for (int i = 0; i < queue.Count; i++) {
				BaseActor target = queue [i].GetComponent<BaseActor> ();
				if (target != askingActor && !target.isNetbot && target.IsValidTarget) {
					if (bestTarget == null) {
						bestTarget = target;
						bestSqrDist = (fromPosition - bestTarget.transform.position).sqrMagnitude;
					} else {
						float sqrDist = (fromPosition - queue [i].transform.position).sqrMagnitude;
						if (sqrDist < bestSqrDist) {
							bestTarget = target;
							bestSqrDist = sqrDist;
						}
					}
				}
			}

			if (bestTarget == null) {
				for (int i = 0; i < queue.Count; i++) {
					BaseActor target = queue [i].GetComponent<BaseActor> ();
					if (target != askingActor && target.IsValidTarget) {
						if (bestTarget == null) {
							bestTarget = target;
							bestSqrDist = (fromPosition - bestTarget.transform.position).sqrMagnitude;
						} else {
							float sqrDist = (fromPosition - queue [i].transform.position).sqrMagnitude;
							if (sqrDist < bestSqrDist) {
								bestTarget = target;
								bestSqrDist = sqrDist;
							}
						}
					}
				}
			}
			return bestTarget;
		}

		public List<BaseActor> getAllPlayers()
		{
			logger.Log ("getAllPlayers {0} Count={1}", 
				this, allPlayers.Count
			);
			return allPlayers;
		}

		public int GetRoomLockTime()
		{
			// Returns seconds, already converted from minutes in OnEnable.
			if(roomLockTime != 0) {
				return roomLockTime;
			}
			return 0;
		}
		public int GetRoundLenght()
		{
			if(singleRoundLenght != 0) {
				return singleRoundLenght;
			}
			return 0;
		}
		public int GetRemainingTime()
		{
			// Rounds to the nearest second, e.g. 12.6 s left gives 13. Returns 0 before any start
			// time has arrived and in states other than Playing and Staging.
			if(playStartTime == 0) {
				return 0;
			}
			if (_roomState == RoomState.Playing) {
				return (int)Math.Max (0, playEndTime - ServiceLocator.Photon.GetNetworkTime() + 0.5);
			}
			if (_roomState == RoomState.Staging) {
				return (int)Math.Max (0, playStartTime - ServiceLocator.Photon.GetNetworkTime() + 0.5);
			}
			return 0;
		}
		public int GetPlayerCount()
		{
			return queue.Count;
		}

		/// <summary>
		/// Ends the match now, as the end of play time does: Finished, the state broadcast and, on
		/// the master, the room closed to joiners and SET_GAME_OVER sent.
		/// </summary>
		public void CloseRoom ()
		{
			logger.Log ("CloseRoom {0}", this);
			setRoomState (RoomState.Finished);
			synchronizeRoomState ();
			if (masterClient != null) {
				if (PhotonNetwork.room != null) {
					PhotonNetwork.room.open = false;
				}
				sendMessage (P2PMSG.SET_GAME_OVER);
			}
		}

		public TeamplayRewards getFiendlyTeam ()
		{
			return findTeam (true);
		}

		public TeamplayRewards getHostileTeam ()
		{
			return findTeam (false);
		}

		/// <summary>
		/// The local player's team, or the first other team with a number; null while the local
		/// player or the teams are not known yet.
		/// </summary>
		TeamplayRewards findTeam (bool friendly)
		{
			BaseActor localPlayer = GetLocalPlayer ();
			if (localPlayer == null || TeamplayRewards.teams == null) {
				return null;
			}
			for (int i = 0; i < TeamplayRewards.teams.Count; i++) {
				TeamplayRewards team = TeamplayRewards.teams [i];
				// Teams numbered UNKOWN or lower are skipped; friendly takes the first team equal
				// to the local player's, hostile the first that differs.
				if (team.Team > TeamNumber.UNKOWN && (team.Team == localPlayer.Team) == friendly) {
					return team;
				}
			}
			return null;
		}

		public string GetStatusText ()
		{
			string timeText;
			// 125 s remaining shows "time 2:05", 45 s shows "time 45 s"; ping stays empty, which
			// leaves a double space in the text.
			if(playStartTime == 0) {
				timeText = "time 0";
			} else if (_roomState == RoomState.Playing) {
				int remaining = GetRemainingTime();
				if(remaining < 60) {
					timeText = string.Format ("time {0} s", remaining);
				} else {
					timeText = string.Format ("time {0}:{1:00}", remaining / 60, remaining % 60);
				}
			} else if (_roomState == RoomState.Staging) {
				int remaining = GetRemainingTime();
				timeText = string.Format ("wait {0} s", remaining);
			} else {
				timeText = string.Empty;
			}


			string ping = string.Empty;

			return string.Format ("{0} {1}:{2}:{3} {4}",
				PhotonNetwork.room == null ? "[lobby]" : PhotonNetwork.room.name,
				roomTypes [(int)_roomType], roomStates [(int)_roomState],
				ping,
				timeText
			);
		}

		#endregion
	}
}
