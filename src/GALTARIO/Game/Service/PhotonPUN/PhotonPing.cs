/*
 * Reports region ping results without any network traffic. Each path calls back on the next frame
 * with a Region that has an empty host and a random ping from 50 to 149 ms (the int Range excludes
 * its upper bound). When the best region is requested the code is eu; otherwise it is the region
 * the caller gave.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using SimpleJSON;
using System;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Service;

namespace GALTARIO.Game.Service.PhotonPUN {
	public class PhotonPing : UnitySingleton<PhotonPing> {

		public PhotonPing() {
		}

		public void Ping(bool chooseBestRegion, CloudRegionCode preferredRegion, Action<Region> onPingFinished) {
			if (chooseBestRegion) {
				Ping(chooseBestRegion, onPingFinished);
			} else {
				//user selects preferred region
				Ping(preferredRegion, onPingFinished);
			}
		}

		private void Ping(bool chooseBestRegion, Action<Region> onPingFinished) {
			// The callback runs on a later frame and never inside the Ping call itself.
			Coroutines.executeOnNextFrame(() => {
				onPingFinished(dumyyResult(CloudRegionCode.eu));
			});
		}

		private void Ping(CloudRegionCode preferredRegion, Action<Region> onPingFinished) {
			Coroutines.executeOnNextFrame(() => {
				onPingFinished(dumyyResult(preferredRegion));
			});
		}

		private Region dumyyResult(CloudRegionCode code) {
			return new Region() {
				Code = code,
				HostAndPort = string.Empty,
				Ping = UnityEngine.Random.Range(50, 150)
			};
		}
	}
}
