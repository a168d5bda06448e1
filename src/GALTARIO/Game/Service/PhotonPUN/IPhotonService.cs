/*
 * Gives the rest of the game one shared entry point to the Photon network layer by wrapping a
 * PhotonServiceImpl component that lives on a GameObject named "_PhotonService". CreateService
 * builds the wrapper and its component on first use, then returns the same instance on later
 * calls. Initialize registers that instance as a topic with TypeConnector, and every peer-state
 * callback from the component is passed on as a topic-changed notification. Stop leaves any game
 * in progress, and JoinGame starts the service and refuses to join unless the game state is IDLE.
 * Static helpers decorate player names for logs.
 */
using System;

using UnityEngine;

using GALTARIO.Common.Service;
using GALTARIO.Common.Core;

using GALTARIO.Game.Service.PhotonPUN.Impl;
using GALTARIO.Common.Model;
using ExitGames.Client.Photon;
using GALTARIO.Util;

namespace GALTARIO.Game.Service.PhotonPUN {
/// <summary>
/// Implements the lifecycle of AbstractService and forwards the IPhotonServiceContract calls to the
/// wrapped component, adding state checks and logging.
/// </summary>
public class IPhotonService : AbstractService, ITopic, IPhotonServiceContract {
	private static Logger logger = LogManager.GetCurrentClassLogger();

	/// <summary>
	/// The single wrapper instance. It is set once by CreateService and read by the instance
	/// methods for their log IDs.
	/// </summary>
	static private IPhotonService _instance;

	private readonly PhotonServiceImpl service;

	private IPhotonService(PhotonServiceImpl service) {
		logger.Log("ctor {0}", this.GetHashID());
		this.service = service;
		// Registering the listener invokes it at once, so a topic-changed notification is sent
		// during construction, before Initialize has registered the topic.
		service.AddPeerStateListener(myStateChangeListener);
	}

	
	/// <summary>
	/// Reuses an existing "_PhotonService" object if the scene has one, but always adds a fresh
	/// PhotonServiceImpl component when no wrapper exists yet.
	/// </summary>
	public static IPhotonService CreateService() {
		if (_instance == null) {
			GameObject go = GameObject.Find("_PhotonService");
			if (go == null) {
				go = new GameObject("_PhotonService");
			}
			logger.Log("CreateService AddComponent PhotonServiceImpl");
			PhotonServiceImpl service = go.AddComponent<PhotonServiceImpl>();
			_instance = new IPhotonService(service);
			logger.Log("CreateService done");
		}
		return _instance;
	}



	/* AbstractService */
	public override void Initialize() {
		// Registration only runs while _initialized is false, and it happens after
		// base.Initialize.
		if (!_initialized) {
			base.Initialize();
			// Cuts PUN's own logging down to errors only.
			PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
			logger.Log("RegisterTopic {0}", _instance.GetHashID());
			TypeConnector<IPhotonService>.Instance.RegisterTopic(_instance);
		}
	}

	public override void Uninitialize() {
		if (_initialized) {
			logger.Log("UnregisterTopic {0}", _instance.GetHashID());
			// The topic is unregistered before base.Uninitialize runs, which mirrors the order
			// used in Initialize.
			TypeConnector<IPhotonService>.Instance.UnregisterTopic(_instance);
			base.Uninitialize();
		}
	}

	public override void Start() {
		if (!_running) {
			logger.Log("Start SERVICE {0}", _instance.GetHashID());
			base.Start();
		}
	}

	public override void Stop() {
		if (_running) {
			logger.Log("Stop SERVICE {0}", _instance.GetHashID());
			// A game that is joining, in a room or in error is left before the service stops, so
			// the network connection does not outlive the service.
			if (service.GetNetworkGameState() != NetworkGameState.IDLE) {
				service.LeaveGame();
			}
			base.Stop();
		}
	}



	/* IPhotonServiceContract */
	public void AddPeerStateListener(Action callback) {
		service.AddPeerStateListener(callback);
	}
	
	public void RemovePeerStateListener(Action callback) {
		service.RemovePeerStateListener(callback);
	}
	
	public void AddGameStateListener(Action<NetworkGameState> callback) {
		service.AddGameStateListener(callback);
	}
	
	public void RemoveGameStateListener(Action<NetworkGameState> callback) {
		service.RemoveGameStateListener(callback);
	}
	
	public string GetStatusText() {
		return service.GetStatusText();
	}
	
	public string GetRoomStatusText() {
		return service.GetRoomStatusText();
	}
	
	public NetworkGameState GetNetworkGameState() {
		return service.GetNetworkGameState();
	}
	
	public double GetNetworkTime() {
		return service.GetNetworkTime();
	}
	
	public void JoinGame() {
		// A join request can start a stopped service implicitly.
		if (!_running) Start();
		
		// Only an IDLE state may start a join. A request made while joining, in a room, leaving or
		// in error is logged and dropped.
		if (service.GetNetworkGameState() != NetworkGameState.IDLE) {
			logger.LogWarning("JoinGame SERVICE {0} {1} offlineMode={2} : state != IDLE", 
			                  _instance.GetHashID(), GetStatusText(), PhotonNetwork.offlineMode);
			return;
		}
		
		logger.Log("JoinGame SERVICE {0} {1} offlineMode={2}", 
		           _instance.GetHashID(), GetStatusText(), PhotonNetwork.offlineMode);
		service.JoinGame();
	}
	
	public void LeaveGame() {
		logger.Log("LeaveGame SERVICE {0} {1} offlineMode={2}", 
		           _instance.GetHashID(), GetStatusText(), PhotonNetwork.offlineMode);
		service.LeaveGame();
	}
	
	public void LoadLevel(string levelName) {
		logger.Log("LoadLevel SERVICE {0} {1} offlineMode={2}", 
		           _instance.GetHashID(), GetStatusText(), PhotonNetwork.offlineMode);
		// The component ignores this call on clients that are not the master client.
		service.LoadLevel(levelName);
	}
	
	/// <summary>
	/// Turns every peer-state change from the component into a TypeConnector topic-changed
	/// notification for this instance, with no payload.
	/// </summary>
	private void myStateChangeListener() {
		logger.Log("myStateChangeListener status={0}", service.GetStatusText());
		TypeConnector<IPhotonService>.Instance.NotifyTopicChanged(this, null);
	}

	public override string ToString() {
		return string.Format("IPhotonService:{0}:{1}", _running ? "run" : "stop", GetNetworkGameState());
	}



	// ============================================================================================
	// utils
	// ============================================================================================
	public static string formatPlayerName(PhotonView view, string name) {
		if (view.owner != null) {
			return formatPlayerName(view.owner);
		}
		
		string p1, p2;	// SceneView
		if (view.isSceneView) {
			p1 = "<"; p2 = ">";
		} else {
			p1 = string.Empty; p2 = string.Empty;
		}
		
		string s1, s2;	// self
		if (view.isMine) {
			s1 = "{"; s2 = "}";
		} else {
			s1 = string.Empty; s2 = string.Empty;
		}
		return string.Format("{0}{1}{2}{3}{4}", p1, s1, name, s2, p2);
	}

	/// <summary>
	/// Wraps the master client's name in square brackets and the local player's name in braces. A
	/// local master "Bob" becomes "[{Bob}]", and a remote non-master "Ann" stays "Ann".
	/// </summary>
	public static string formatPlayerName(PhotonPlayer player) {
		if (player == null) return "(null)";
		string m1, m2;
		if (player.isMasterClient) {
			m1 = "["; m2 = "]";
		} else {
			m1 = string.Empty; m2 = string.Empty;
		}
		string s1, s2;
		if (player.isLocal) {
			s1 = "{"; s2 = "}";
		} else {
			s1 = string.Empty; s2 = string.Empty;
		}
		return string.Format("{0}{1}{2}{3}{4}", m1, s1, player.name, s2, m2);
	}

}
}
