/*
 * Does the Photon work behind PhotonQuery: connecting to the name server to read the available
 * regions, disconnecting, and pinging regions in coroutines. Connect and disconnect run one at a
 * time. Each stores its completion in _callbackAction, which the PUN callbacks OnConnectedToMaster
 * or OnDisconnectedFromPhoton take, clear and run on the next frame. A second request made while
 * one is pending throws. getAvailableRegionsOnce chains these steps: it pings the name server
 * host, connects, copies the region list, disconnects and then reports.
 */
using System;
using ExitGames.Client.Photon;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Service.PhotonPUN {
	class PhotonQuery2 : MonoBehaviour {
		/// <summary>
		/// A single 0.1 s wait instance is reused by every polling loop in this class.
		/// </summary>
		private readonly YieldInstruction waitPingManager = new WaitForSeconds(0.1f);

		private static Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Pending completion for connect or disconnect; while it is non-null, new requests throw
		/// "callback in use".
		/// </summary>
		private Action _callbackAction;

		internal void getAvailableRegionsOnce(Action<List<Region>> callback) {
			var serverName = PhotonNetwork.networkingPeer.NameServerAddress;
			var serverIp = resolveHost(serverName);

			if (logger.LogEnabled) {logger.Log("getAvailableRegionsOnce {0} PING START '{1}' ({2}) service status={3}", PhotonNetwork.connectionStateDetailed, serverName, serverIp, ServiceLocator.Photon.GetStatusText()); }
			// A five-second reachability check of the name server host. The connect and disconnect
			// cycle starts only when the host answers; otherwise the callback gets null.
			_pingServer(serverIp, 5f, (success) => {
				if (logger.LogEnabled) {logger.Log("getAvailableRegionsOnce {0} PING DONE '{1}' service status={2} success={3}", PhotonNetwork.connectionStateDetailed,serverName,  ServiceLocator.Photon.GetStatusText(), success); }
				if (success) {
					connect((regionsOut) => {
						// The list is copied before disconnecting, so the caller's list no longer
						// depends on the peer's AvailableRegions object.
						var regionsCopy = new List<Region>(regionsOut);
						if (logger.LogEnabled) {logger.Log("getAvailableRegionsOnce {0} CONNECT DONE regions={1} service status={2}", PhotonNetwork.connectionStateDetailed, regionsCopy.Count, ServiceLocator.Photon.GetStatusText()); } 
						// executeCallback cleared _callbackAction before running this
						// continuation, so the "callback in use" check in disconnect passes. The
						// peer must be in ConnectedToMaster at this point.
						disconnect(() => {
							if (logger.LogEnabled) {logger.Log("getAvailableRegionsOnce {0} DISCONNECT DONE service status={1}", PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText()); } 
							callback(regionsCopy);
						});
					});
				}  else {
					callback(null);
				}
			});
		}

		internal void connect(Action<List<Region>> callback) {
			if (logger.LogEnabled) {logger.Log("connect {0} START service status={1}",  PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText()); }
			if (null == callback) {throw new InvalidOperationException("no callback"); }
			// Only PeerCreated, the state before any connection, is accepted; calling while
			// connecting or connected throws.
			if (PhotonNetwork.connectionStateDetailed != PeerState.PeerCreated) {throw new InvalidOperationException("invalid state: " + PhotonNetwork.connectionStateDetailed);}
			if (null != _callbackAction) {throw new NotSupportedException("callback in use");}
			PlayerPrefs.DeleteKey("PUNCloudBestRegion");                // clear region code - forces me to hardcode region code in Photon server setting

			var settings = Storage.GameConfig.NetworkGame;
			var appId = settings.AppID;
			var gameVersion = settings.PhotonGameVersion;

			PhotonNetwork.networkingPeer.SetApp(appId,  gameVersion);
			// Runs one frame after OnConnectedToMaster, through executeCallback. AvailableRegions
			// is read at that moment and may be null, which CountfOf logs as NULL.
			_callbackAction = () => {
				if (logger.LogEnabled) {logger.Log("connect {0} DONE service status={1}", PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText()); }
				var regions = PhotonNetwork.networkingPeer.AvailableRegions;
				if (logger.LogEnabled) {logger.Log("AvailableRegions={0}", PhotonQuery.CountfOf(regions)); }
				callback(regions);
			};

			PhotonNetwork.automaticallySyncScene = false;
			PhotonNetwork.autoJoinLobby = false;
			PhotonNetwork.networkingPeer.ConnectToNameServer();
		}

		internal void disconnect(Action callback) {
			if (logger.LogEnabled) {logger.Log("Disconnect {0} START service status={1}", PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText()); }
			if (null == callback) {throw new InvalidOperationException("no callback"); }
			if (PhotonNetwork.connectionStateDetailed != PeerState.ConnectedToMaster) {throw new InvalidOperationException("invalid state: " + PhotonNetwork.connectionStateDetailed);}
			if (null != _callbackAction) {throw new NotSupportedException("callback in use");}

			// Runs one frame after OnDisconnectedFromPhoton, through executeCallback.
			_callbackAction = () => {
				logger.Log("Disconnect {0} DONE service status={1}", PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText());
				callback();
			};

			if (PhotonNetwork.connected) {
				PhotonNetwork.Disconnect();
			}
		}

		internal void pingRegions(List<Region> regions, Action<List<Region>> callback) {
			if (null == regions) {throw new InvalidOperationException("regions == NULL");}
			GALTARIO.Common.Unity.Coroutines.StartCoroutine(_pingRegions(regions, callback), this);
		}

		internal void pingRegion(Region region, Action<Region> callback) {
			Coroutines.StartCoroutine(_pingRegion(region, callback), this);
		}


		/// <summary>
		/// Waits one frame and sets every region's Ping to int.MaxValue. Only when the connection
		/// is ready does it start one PingSocket per region, one frame apart, on a shared
		/// PhotonPingManager, then poll Done every 0.1 s. When the connection is not ready, the
		/// regions are reported with ping int.MaxValue. The caller gets back the same list, whose
		/// Region objects were changed in place.
		/// </summary>
		private IEnumerator _pingRegions(List<Region> regions, Action<List<Region>> callback) {
			if (logger.LogEnabled) {logger.Log("pingRegions {0} START regions={1}",  PhotonNetwork.connectionStateDetailed, PhotonQuery.CountfOf(regions)); }
			yield return null;

			// The loops work on an array copy, so a change to the list during the yields does not
			// affect them.
			var regionArray = regions.ToArray();
			foreach (var region in regionArray) {
				region.Ping = int.MaxValue;
			}

			if (PhotonNetwork.connectedAndReady) {
				var pingManager = new PhotonPingManager();
                foreach (var region in regionArray)
                {
					StartCoroutine(pingManager.PingSocket(region));
					yield return null;
				}

				while (!pingManager.Done) {
					yield return waitPingManager;
				}
			}
		
			if (logger.LogEnabled) { logger.Log("pingRegions {0} EXIT", PhotonNetwork.connectionStateDetailed); }
			callback(regions);
		}

		/// <summary>
		/// Same steps as the multi-region version for one region: reset to int.MaxValue, ping only
		/// when connected and ready, poll Done every 0.1 s, then return the same object.
		/// </summary>
		private IEnumerator _pingRegion(Region region, Action<Region> callback) {
			if (logger.LogEnabled) {logger.Log("pingRegion {0} START region={1}",  PhotonNetwork.connectionStateDetailed, region); }
			yield return null;
			region.Ping = int.MaxValue; 

			if (PhotonNetwork.connectedAndReady) {
				var pingManager = new PhotonPingManager();
				StartCoroutine(pingManager.PingSocket(region));

				while (!pingManager.Done) {
					yield return waitPingManager;
				}
			}
			if (logger.LogEnabled) { logger.Log("pingRegion {0} EXIT ping={1}", PhotonNetwork.connectionStateDetailed, region.Ping); }
			callback(region);
		}

		/// <summary>
		/// Returns the first address DNS gives for the name. On any exception, including an empty
		/// address array, it logs the error and returns the hostname unchanged, so the ping is then
		/// given the name instead of an IP.
		/// </summary>
		private string resolveHost(string hostname) {
			try {
				var addresses = Dns.GetHostAddresses(hostname);
				var ip = addresses[0].ToString();
				return ip;
			}
			catch (SocketException e) { 
				if (logger.LogEnabled) {logger.Log("_pingServer {0} SocketException {1}:{2}", PhotonNetwork.connectionStateDetailed, e.SocketErrorCode, e.Message); }
			}
			catch (Exception e) {
				if (logger.LogEnabled) {logger.Log("_pingServer {0} Exception {1}:{2}", PhotonNetwork.connectionStateDetailed, e.GetType().FullName, e.Message); }
			}
			return hostname;
		}

		// copied from Photon PhotonPingManager class ...
		private void _pingServer(string serverIp, float timeout, Action<bool> callback) {
			if (logger.LogEnabled) { logger.Log("_pingServer {0} START ip={1}",  PhotonNetwork.connectionStateDetailed, serverIp);}

			// A UnityEngine.Ping can already be done right after it is created; in that case it
			// counts as success at once and is released.
			var ping = new UnityEngine.Ping(serverIp);
			if (ping.isDone) {
				ping.DestroyPing();
				callback(true);
			} else {
				StartCoroutine(_waitForPingServer(ping, timeout, callback));
			}
		}

		private IEnumerator _waitForPingServer(UnityEngine.Ping uPing, float timeout, Action<bool> callback) {
			if (logger.LogEnabled) {logger.Log("_waitForPingServer {0} START ip={1}",  PhotonNetwork.connectionStateDetailed, uPing.ip);}
			// The deadline is in game time. Example: Time.time 12.0 plus a timeout of 5 gives
			// 17.0. Polling every 0.1 s stops when the ping is done or the deadline has passed,
			// and the result is whatever isDone is at that moment.
			float pingTimeout = UnityEngine.Time.time + timeout;
			while (!uPing.isDone) {
				if (UnityEngine.Time.time > pingTimeout) {
					break;
				}
				yield return waitPingManager;
			}

			bool isDone = uPing.isDone;
			// The ping is released on both success and timeout before the callback runs.
			uPing.DestroyPing();
			callback(isDone);
		}

		private void OnConnectedToMaster() {
			if (logger.LogEnabled) {logger.Log("OnConnectedToMaster server={0}",  PhotonNetwork.ServerAddress);}

			executeCallback();
		}

		private void OnDisconnectedFromPhoton() {
			if (logger.LogEnabled) {logger.Log("OnDisconnectedFromPhoton server={0}",  PhotonNetwork.ServerAddress);}

			executeCallback();
		}

		private void executeCallback() {
			if (null != _callbackAction) {
				// The field is cleared before the deferred run, so the callback can itself start
				// the next connect or disconnect, as getAvailableRegionsOnce does.
				var callback = _callbackAction; _callbackAction = null;
				Coroutines.executeOnNextFrame(() => callback());              // prevents error: "Create handshake package failed"
			}
		}
	}
}
