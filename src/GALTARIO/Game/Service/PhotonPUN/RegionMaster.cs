/*
 * Drives Photon connections for region discovery and latency measurement, one request at a time.
 * GetAvailableRegions, PingRegion and PingRegions each require the PeerCreated state, store a
 * continuation in _onConnectedToMaster, set the app id and game version, and connect.
 * OnConnectedToMaster runs that continuation on the next frame. GetAvailableRegions reads the
 * regions and disconnects. The two ping modes start coroutines that keep reporting at an interval
 * until the connection is no longer ready. Disconnect clears the continuation and stops
 * coroutines, a failed connection clears the continuation, and disabling the component stops
 * coroutines.
 */
using System;
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Service.PhotonPUN {
	public class RegionMaster : UnitySingleton<RegionMaster>, RegionMasterApi {
		public static bool IsStarted {
			get {
				return null != _instance;
			}
		}


		private static Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Pending continuation; while it is non-null, every request throws NotSupportedException.
		/// </summary>
		private Action _onConnectedToMaster;

		private string CountfOf<T>(List<T> list) {
			return (null == list) ? "NULL" : list.Count.ToString();
		}

		protected override void OnEnable() {
			logger.Log("OnEnable");
			base.OnEnable();
		}

		protected override void OnDisable() {
			logger.Log("OnDisable {0} service status={1}", PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText());
			base.OnDisable();
			StopAllCoroutines();
		}

		/// <summary>
		/// Connects, reads the region list, disconnects, then applies the static
		/// lowest-positive-ping rule. No ping is taken here, so the choice rests on whatever Ping
		/// values the regions already carry.
		/// </summary>
		public void GetBestRegion(Action<Region> callback){
			GetAvailableRegions((regions) => {
				var bestRegion = GetBestRegion(regions);
				logger.Log("Best region={0}, current Photon region={1}", bestRegion, PhotonNetwork.networkingPeer.CloudRegion);
				callback(bestRegion);
			});
		}

		public void GetAvailableRegions(Action<List<Region>> callback) {
			logger.Log("GetAvailableRegions {0}", PhotonNetwork.connectionStateDetailed);
			if (null == callback) {throw new InvalidOperationException("no callback"); }
			if (PhotonNetwork.connectionStateDetailed != PeerState.PeerCreated) {throw new InvalidOperationException("invalid state: " + PhotonNetwork.connectionStateDetailed);}
			if (null != _onConnectedToMaster) {throw new NotSupportedException("callback in use");}
			PlayerPrefs.DeleteKey("PUNCloudBestRegion");                // clear region code - forces me to hardcode region code in Photon server setting

			var settings = Storage.GameConfig.NetworkGame;
			var appId = settings.AppID;
			var gameVersion = settings.PhotonGameVersion;

			PhotonNetwork.networkingPeer.SetApp(appId,  gameVersion);
			// Disconnect runs first and also drops any pending continuation and coroutines; the
			// caller's callback then runs one frame later.
			_onConnectedToMaster = () => {
				var regions = PhotonNetwork.networkingPeer.AvailableRegions;
				if (logger.LogEnabled) {logger.Log("GetAvailableRegions {0} READY regions={1}", PhotonNetwork.connectionStateDetailed, CountfOf(regions)); }
				Disconnect();
				Coroutines.executeOnNextFrame(() => {
					if (logger.LogEnabled) {
						logger.Log("GetAvailableRegions {0} RETURN regions={1}", PhotonNetwork.connectionStateDetailed, CountfOf(regions));
					}
					callback(regions);
				});
			};

			PhotonNetwork.automaticallySyncScene = false;
			PhotonNetwork.autoJoinLobby = false;
			PhotonNetwork.networkingPeer.ConnectToNameServer();
		}

		/// <summary>
		/// Connects straight to the master of the given region instead of the name server, then
		/// reports a moving average of round-trip time every interval seconds. Unlike the other two
		/// requests, it does not delete the saved PUNCloudBestRegion key.
		/// </summary>
		public void PingRegion(CloudRegionCode region, float interval, int samples, Action<int> callback) {
			logger.Log("PingRegion {0} region={1}", PhotonNetwork.connectionStateDetailed, region);
			if (null == callback) {throw new InvalidOperationException("no callback"); }
			if (PhotonNetwork.connectionStateDetailed != PeerState.PeerCreated) {throw new InvalidOperationException("invalid state: " + PhotonNetwork.connectionStateDetailed);}
			if (null != _onConnectedToMaster) {throw new NotSupportedException("callback in use");}
	
			var settings = Storage.GameConfig.NetworkGame;
			var appId = settings.AppID;
			var gameVersion = settings.PhotonGameVersion;

			PhotonNetwork.networkingPeer.SetApp(appId,  gameVersion);
			_onConnectedToMaster = () => {
				logger.Log("PingRegion {0} region={1}", PhotonNetwork.connectionStateDetailed, region);
				StartCoroutine(pingCurrentConnection(interval, samples, callback));
			};

			PhotonNetwork.automaticallySyncScene = false;
			PhotonNetwork.autoJoinLobby = false;
			PhotonNetwork.networkingPeer.ConnectToRegionMaster(region);
		}

		/// <summary>
		/// Keeps at most the given number of samples in a queue and reports their mean after each
		/// new sample. Example: with samples 3 and round trips 60, 90, 120, 30, it reports 60, 75,
		/// 90, then 80 once 60 is dropped. It stops when connectedAndReady turns false or
		/// coroutines are stopped.
		/// </summary>
		private IEnumerator pingCurrentConnection(float interval, int samples, Action<int> callback) {
			yield return null;

			var waitInterval = new WaitForSeconds(interval);
			var pingSamples = new Queue<int>();

			while (PhotonNetwork.connectedAndReady) {
				if (pingSamples.Count >= samples) {
					pingSamples.Dequeue();
				}			
				pingSamples.Enqueue(PhotonNetwork.networkingPeer.RoundTripTime);

				var pingValues = pingSamples.ToArray();
				var pingSum = 0;
				for (int i = 0; i < pingValues.Length; i++) {
					pingSum += pingValues[i];
				}
				// Integer division truncates; for example, 61 and 62 give 61.
				callback(pingSum / pingValues.Length);

				yield return waitInterval;
			}

			logger.Log("pingCurrentConnection EXIT {0}", PhotonNetwork.connectionStateDetailed);
		}

		public void PingRegions(List<Region> regions, float interval, Action<List<Region>> callback) {
			logger.Log("PingRegions {0} regions={1}", PhotonNetwork.connectionStateDetailed, regions);
			if (null == callback) {throw new InvalidOperationException("no callback"); }
			if (PhotonNetwork.connectionStateDetailed != PeerState.PeerCreated) {throw new InvalidOperationException("invalid state: " + PhotonNetwork.connectionStateDetailed);}
			if (null != _onConnectedToMaster) {throw new NotSupportedException("callback in use");}
			PlayerPrefs.DeleteKey("PUNCloudBestRegion");                // clear region code - forces me to hardcode region code in Photon server setting

			var settings = Storage.GameConfig.NetworkGame;
			var appId = settings.AppID;
			var gameVersion = settings.PhotonGameVersion;

			PhotonNetwork.networkingPeer.SetApp(appId,  gameVersion);
			_onConnectedToMaster = () => {
				logger.Log("PingRegions {0} regions={1}", PhotonNetwork.connectionStateDetailed, regions);
				StartCoroutine(pingRegions(regions, interval, callback));
			};

			PhotonNetwork.automaticallySyncScene = false;
			PhotonNetwork.autoJoinLobby = false;
			PhotonNetwork.networkingPeer.ConnectToNameServer();
		}

		/// <summary>
		/// Each round pings every region through a new PhotonPingManager, starting one per frame.
		/// It waits for Done in 0.1 s steps, hands back the same list with its regions updated in
		/// place, and repeats after interval seconds while the connection is ready.
		/// </summary>
		private IEnumerator pingRegions(List<Region> regions, float interval, Action<List<Region>> callback) {
			yield return null;

			var waitInterval = new WaitForSeconds(interval);
			var waitPing = new WaitForSeconds(0.1f);
			var regionArray = regions.ToArray();

			while (PhotonNetwork.connectedAndReady) {
				var pingManager = new PhotonPingManager();
				foreach (var region in regionArray) {
					StartCoroutine(pingManager.PingSocket(region));
					yield return null;
				}

				while (!pingManager.Done) {
					yield return waitPing;
				}

				callback(regions);
				yield return waitInterval;
			}

			logger.Log("pingRegions EXIT {0}", PhotonNetwork.connectionStateDetailed);
		}

		/// <summary>
		/// PhotonNetwork.Disconnect is called only when connected. The pending continuation is
		/// dropped and this component's coroutines are stopped in every case, which ends any ping
		/// loop.
		/// </summary>
		public void Disconnect() {
			logger.Log("Disconnect {0} service status={1}", PhotonNetwork.connectionStateDetailed, ServiceLocator.Photon.GetStatusText());
			if (PhotonNetwork.connected) {
				PhotonNetwork.Disconnect();
			}
			_onConnectedToMaster = null;
			StopAllCoroutines();
		}

		/// <summary>
		/// Returns the closest region with least ping
		/// </summary>
		public static Region GetBestRegion(List<Region> regions) {
			// The same rule as PhotonQuery.GetBestRegion: the strictly lowest positive ping wins
			// and ties keep the earlier region. When nothing qualifies, the result is a Region
			// with code none and ping int.MaxValue.
			var best = new Region {
				Code = CloudRegionCode.none,
				Ping = int.MaxValue,
			};
			foreach (Region curr in regions.ToArray()) {
				if (curr.Ping > 0 && curr.Ping < best.Ping) {
					best = curr;
				}
			}
			return best;
		}

		private void OnFailedToConnectToPhoton(DisconnectCause cause) {
			logger.Log("OnFailedToConnectToPhoton cause={0}", cause);
			// The continuation is cleared so a new request can start after the failure; the
			// caller's callback is not invoked.
			_onConnectedToMaster = null;
		}

		private void OnConnectedToMaster() {
			if (logger.LogEnabled) {logger.Log("OnConnectedToMaster server={0}",  PhotonNetwork.ServerAddress);}
			if (null != _onConnectedToMaster) {
				// The continuation is read inside the deferred action, so a Disconnect during the
				// wait leaves it null and nothing runs.
				Coroutines.executeOnNextFrame(() => {
					var onConnectedToMaster = _onConnectedToMaster; _onConnectedToMaster = null;
					if (null != onConnectedToMaster) {onConnectedToMaster();}
				});
			}
		}
	}
}
