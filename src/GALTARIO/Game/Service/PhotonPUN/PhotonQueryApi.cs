/*
 * Callback-based contract for the Photon connection and its region pings. It has no access
 * modifier, so it is internal to its assembly. A caller connects, either without feedback, with a
 * completion callback or with one that receives the available regions, and can watch connection
 * changes through a single listener. It can then ping the best region, every region, a given list
 * or one region, and each result is handed back as Region objects that carry their code and ping.
 * Disconnect closes the session, and the overload that takes a callback always calls it back.
 */
using System;
using System.Collections.Generic;

namespace GALTARIO.Game.Service.PhotonPUN {
		
	/// <summary>
	/// Photon query API.
	/// </summary>
	interface PhotonQueryApi {
		/// <summary>
		/// Connect to servers.
		/// Callback provides available regions.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void GetAvailableRegionsOnce(Action<List<Region>> callback);

		/// <summary>
		/// Connect to PUN Cloud. You can check for empty room list.
		/// </summary>
		void Connect();

		/// <summary>
		/// Connect to PUN Cloud. You can check for empty room list.
		/// The callback provide a list of available matches.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void Connect(Action callback);

		
		/// <summary>
		/// Connect to PUN Cloud. You can check for empty room list.
		/// The callback provide a list of available regions.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void Connect(Action<List<Region>> callback);

		/// <summary>
		/// Gets a value indicating whether this instance is connected.
		/// </summary>
		/// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
		bool IsConnected {
				// A read-only property, so only the implementation changes the connection state.
				get;
		}

		/// <summary>
		/// Disconnect from PUN Cloud
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Disconnect from PUN Cloud.
		/// Callback is always triggered.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void Disconnect(Action callback);

		/// <summary>
		/// Listens the connection state changes.
		/// Callback is triggered when a change occurs.
		/// If you pass null, then the listener is removed.
		/// If true at argument, you are connected to servers.
		/// </summary>
		/// <param name="callback">Callback.</param>
		bool ListenConnectionStateChanges(Action<bool> callback);

		/// <summary>
		/// Pings the best region.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void PingBestRegion(Action<Region> callback);

		/// <summary>
		/// Pings the best region given a list of regions to choose
		/// </summary>
		/// <param name="regions">Regions available.</param>
		/// <param name="callback">Callback.</param>
		void PingBestRegion(List<Region> regions, Action<Region> callback);

		/// <summary>
		/// Pings all regions.
		/// </summary>
		/// <param name="callback">Callback.</param>
		void PingAllRegions(Action<List<Region>> callback);

		/// <summary>
		/// Pings all regions in a list.
		/// </summary>
		/// <param name="regions">Regions to ping.</param>
		/// <param name="callback">Callback.</param>
		void PingRegions(List<Region> regions, Action<List<Region>> callback);

		/// <summary>
		/// Ping a single region.
		/// </summary>
		/// <param name="region">Region.</param>
		/// <param name="callback">Callback.</param>
		void PingRegion(Region region, Action<Region> callback);
	}
}
