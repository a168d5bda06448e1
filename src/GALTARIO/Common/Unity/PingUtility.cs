/*
 * Finds the fastest Photon server region for this client. The region list is fetched once by
 * briefly connecting to Photon, disconnecting again and caching the result in a static property.
 * Each region's host is then pinged in its own coroutine and the measured time is stored on the
 * Region object. A watchdog coroutine gives up after the timeout, reports null and sets an error
 * flag so that later ping requests answer null at once instead of connecting again. Callers that
 * ask while a connection is still in progress are queued and all get the same result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using GALTARIO.Game.Service.PhotonPUN;

namespace GALTARIO.Common.Unity {
	// usage
	// 1) PingUtility.GetAndCacheRegions(r=>{});
	// 2) PingUtility.PingRegions(r=>{});
	// 3) PingUtility.PingRegionsAndGetBest(r=>{});
	//
	public class PingUtility {
		public static List<Region> RegionList { get; private set; } 

		/// <summary>
		/// Polling step for both the watchdog and the ping wait; with a 5 s timeout this gives 20
		/// checks of 0.25 s.
		/// </summary>
		private float _checkInterval = 0.25f;
		private float _timeout = 5f;
		/// <summary>
		/// True from Connect until the disconnect callback or the watchdog ends the attempt; extra
		/// requests during that time are only queued.
		/// </summary>
		private bool _connecting = false;
		/// <summary>
		/// Set by a timed-out fetch and cleared by a successful one; while set, ping requests with
		/// no cached list return null without retrying.
		/// </summary>
		private bool _errorFlag = false;
		private Action<List<Region>> _onGetRegions;

		private WaitForSeconds _delay;

		private Coroutine _ckeckForPhotonConnection;

		private static PingUtility _instance = null;
		private static PingUtility Instance {
			get {
				if (_instance == null)
					_instance = new PingUtility();
				return _instance;
			}
		}
		
		public PingUtility() {
			_delay = new WaitForSeconds(_checkInterval);
		}

		public static void Ping(string address, Action<int> OnPingReceived) {
            Coroutines.RunCoroutine(Instance.DoPing(address, OnPingReceived));
        }

		public static void GetAndCacheRegions(Action<List<Region>> callback) {
			Instance.DoGetAndCacheRegions(callback);
		}

		public static void PingRegions(Action<List<Region>> callback) {
			Instance.DoPingRegions(callback);
		}

		public static void PingRegion(Region region, Action<Region> callback) {
            Coroutines.RunCoroutine(Instance.DoPingRegion (region, callback));
		}

		public static void PingRegionsAndGetBest(Action<Region> callback) {
			Instance.DoPingRegions(list => {
				callback( Instance.CurrentBest() );
			});
		}

		public static Region GetBestRegion() {
			return Instance.CurrentBest();
		}

		/// <summary>
		/// Linear scan for the lowest Ping; on a tie the region listed first wins, and null comes
		/// back when nothing is cached.
		/// </summary>
		private Region CurrentBest() {
			if (RegionList == null || RegionList.Count == 0)
				return null;

			Region best = RegionList[0];
			for ( int i = 1; i < RegionList.Count; i++ ) {
				if ( RegionList[i].Ping < best.Ping ) {
					best = RegionList[i];
				}
			}
			return best;
		}

		/// <summary>
		/// With no cached list, it fetches the regions and then calls itself again, so the pinging
		/// runs only once a list exists; a fetch that brings no list answers null.
		/// </summary>
		private void DoPingRegions(Action<List<Region>> callback) {
			if (RegionList == null) {
				if (_errorFlag) {
					callback(null);
					return;
				}
				else {
					DoGetAndCacheRegions( list => {
						if (list == null) callback(null); else DoPingRegions (callback);
					});
					return;
				}
			}
			// The shared counter fires the callback a single time, when the last of the region
			// pings has answered.
			int counter = 0;
			for ( int i = 0; i < RegionList.Count; i++ ) {
				Region region = RegionList[ i ];
                Coroutines.RunCoroutine(DoPingRegion (region, r => {
					if ( ++counter == RegionList.Count ) {
						callback( RegionList );
					}
				}));
			}
		}

		private void DoGetAndCacheRegions(Action<List<Region>> callback) {
			if ( RegionList != null ) {
				callback( RegionList );
				return;
			}

			if (_connecting) {
				_onGetRegions += callback;
				return;
			}
            
            // Fetching needs a fresh connection, so an already connected client gets null back and
            // nothing is cached.
            if(PhotonQuery.Instance.IsConnected)
            {
                Debug.LogError("InvalidOperation: _photonQuery.IsConnected");
                callback(null);
                return;
            }
			_onGetRegions += callback;
			_connecting = true;
			PhotonQuery.Instance.Connect( regions => {
				if ( PhotonQuery.Instance.IsConnected ) {
					// Regions are cached only after the disconnect finishes, which leaves Photon
					// free for the real game connection.
					PhotonQuery.Instance.Disconnect(() => {
						RegionList = regions;
						_connecting = false;
						_errorFlag = false;
						if (_onGetRegions != null) {
							_onGetRegions(regions);
							_onGetRegions = null;
						}
						if (_ckeckForPhotonConnection != null)
						{
							Coroutines.KillCoroutine(_ckeckForPhotonConnection);
						}
					});
				}
			});
            // Started after Connect so that a connection which never answers still ends the
            // attempt after the timeout.
            _ckeckForPhotonConnection = Coroutines.RunCoroutine(CheckPhotonConnect());
		}

		IEnumerator CheckPhotonConnect() {
			float timer = _timeout;
			while (_connecting && timer > 0f) {
				timer -= _checkInterval;
				yield return _delay;
			}

			// A timer at zero or below means the loop ended on the timeout rather than on a
			// finished connection.
			if (timer <= 0f) {
				RegionList = null;
				_onGetRegions(null);
				_onGetRegions = null;
				_errorFlag = true;
				_connecting = false;
			}
		}

		IEnumerator DoPingRegion(Region r, Action<Region> callback) {
			string pingableHost = r.HostAndPort.Split( ':' )[ 0 ];
            // Hands back the enumerator of DoPing itself, with a callback that writes the time
            // onto the region before passing the region on.
            return DoPing (pingableHost, ping => {
				r.Ping = ping;
				callback(r);
			});
		}

		IEnumerator DoPing(string ipAddr, Action<int> callback) {
			Ping _ping = new Ping( ipAddr );
			float timer = _timeout;
			while (!_ping.isDone && timer > 0f) {
				timer -= _checkInterval;
				yield return _delay;
			}
			if ( _ping.isDone ) {
				callback( _ping.time );
			} else {
				// An unanswered ping reports 999 ms, so that region loses to any region that
				// answered.
				callback( 999 );
			}
		}
	}
}
