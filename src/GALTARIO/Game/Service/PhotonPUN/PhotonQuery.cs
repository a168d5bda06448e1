/*
 * Acts as the public entry point for Photon region lookup and connection. Every call is forwarded
 * to a PhotonQuery2 worker that Start adds to the same GameObject, so calls must come after Start.
 * Connect stores the region list that the worker returns in knownRegions. PingBestRegion and
 * PingAllRegions need that list, and Disconnect clears it. Connection listeners are kept in a set
 * and told true from the PUN callback OnConnectedToMaster and false from OnDisconnectedFromPhoton.
 */
using System;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.Service.PhotonPUN {
	public class PhotonQuery : UnitySingleton<PhotonQuery>, PhotonQueryApi {
		/// <summary>
		/// Picks the strictly lowest positive ping, keeping the earlier region on ties; zero or
		/// negative pings are skipped. Example: pings 80, 0, 45 choose the 45 ms region. When
		/// nothing qualifies, the result is a new Region with code none and ping int.MaxValue.
		/// </summary>
		public static Region GetBestRegion(List<Region> regions) {
			var best = new Region {
				Code = CloudRegionCode.none,
				Ping = int.MaxValue,
			};
            foreach (Region curr in regions.ToArray())
            {
				if (curr.Ping > 0 && curr.Ping < best.Ping) {
					best = curr;
				}
			}
			return best;
		}

		public static string CountfOf<T>(List<T> list) {
			return (null == list) ? "NULL" : list.Count.ToString();
		}

		private PhotonQuery2 worker;

		/// <summary>
		/// Set only when a Connect completes and cleared by Disconnect; the ping shortcuts throw
		/// while it is null.
		/// </summary>
		internal List<Region> knownRegions;

		/// <summary>
		/// Because this is a HashSet, adding the same delegate twice has no effect, and
		/// ListenConnectionStateChanges returns false in that case.
		/// </summary>
		private HashSet<Action<bool>> connectionListeners = new HashSet<Action<bool>>();

		protected override void Start() {
			base.Start();
			worker = gameObject.AddOrCreate<PhotonQuery2>();
		}

		// Connect API

		public void GetAvailableRegionsOnce(Action<List<Region>> callback) {
			worker.getAvailableRegionsOnce(callback);
		}

		public void Connect() {
			Connect(() => {});
		}

		public void Connect(Action callback) {
			Connect((regions) => callback());;
		}

		public void Connect(Action<List<Region>> callback) {
			worker.connect((regions) => {
				// The list is stored before the caller's callback runs, so that callback can
				// already use PingBestRegion or PingAllRegions.
				knownRegions = regions;
				callback(regions);
			});
		}

		// Query API

		public bool IsConnected {
			get {
				return PhotonNetwork.connected;
			}
		}

		public void Disconnect() {
			Disconnect(() => {});
		}

		public void Disconnect(Action callback) {
			knownRegions = null;
			worker.disconnect(callback);
		}

		public bool ListenConnectionStateChanges(Action<bool> callback) {
			return connectionListeners.Add(callback);
		}


		public void PingBestRegion(Action<Region> callback) {
			if (null == knownRegions) {throw new InvalidOperationException("knownRegions is NULL - Connect first");} 
			PingBestRegion(knownRegions, callback);
		}

		public void PingBestRegion(List<Region> regionsIn, Action<Region> callback) {
			PingRegions(regionsIn, (regionsOut) => callback(GetBestRegion(regionsOut)));
		}

		public void PingAllRegions(Action<List<Region>> callback) {
			if (null == knownRegions) {throw new InvalidOperationException("knownRegions is NULL - Connect first");}
			PingRegions(knownRegions, callback);
		}

		public void PingRegions(List<Region> regions, Action<List<Region>> callback) {
			worker.pingRegions(regions, callback);
		}

		public void PingRegion(Region region, Action<Region> callback) {
			worker.pingRegion(region, callback);
		}

		private void OnConnectedToMaster() {
			foreach (var listener in connectionListeners) {
				listener(true);
			}
		}

		private void OnDisconnectedFromPhoton() {
			foreach (var listener in connectionListeners) {
				listener(false);
			}
		}
	}
}
