/*
 * Menu ping readout. On Start it fetches and caches the region list, then keeps pinging either the
 * best region or the preferred one. Each result writes "PING: n ms (REGION)" and colours a scale
 * image by latency band. After each result it schedules the next ping UpdateInterval later while
 * the component stays active. OnEnable clears stale text if the preferred region changed, and
 * restarts polling when the regions are known and no request is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Common.Unity;
using UnityEngine.UI;

namespace GALTARIO.Game.UI.InMenu
{
		public class OnlineInfo : MonoBehaviour
		{
				[SerializeField]
				private Image PingScale;
				[SerializeField]
				private Color NoPing;
				[SerializeField]
				private Color GoodPing = Color.green;
				[SerializeField]
				private Color MehPing;
				[SerializeField]
				private Color BadPing = Color.red;
				[SerializeField]
				private float UpdateInterval = 1f;

				private Coroutine _ping;
				private Text _label;
				private bool _isPolling = false;
				private CloudRegionCode _previousRegion;
				/// <summary>
				/// Static, so it is shared by all instances, and each Awake resets it to null until
				/// the region list arrives again.
				/// </summary>
				public static Dictionary<CloudRegionCode, Region> _availableRegions;
				private string _format = "PING: {0}ms ({1})";

				private void Awake ()
				{
						_label = GetComponent<Text> ();
						_previousRegion = GameConfig.GetInfo ().PreferredRegion;
						_availableRegions = null;
						_label.text = string.Empty;
						PingScale.color = NoPing;
				}

				private void Start ()
				{
						PingUtility.GetAndCacheRegions (OnGetRegions);
				}

				private void OnEnable ()
				{
						if (_previousRegion != GameConfig.GetInfo ().PreferredRegion) {
								_label.text = string.Empty;
								PingScale.color = NoPing;
								_previousRegion = GameConfig.GetInfo ().PreferredRegion;
						}
						// Polling resumes only if the region list is already loaded and no ping is
						// waiting for its reply.
						if (_availableRegions != null && !_isPolling) {
								GetPing ();
						}
				}

				private void OnDisable ()
				{
						StopAllCoroutines ();
				}

				private void OnGetRegions (List<Region> regions)
				{
						if (regions == null) {
								return;
						}
						_availableRegions = new Dictionary<CloudRegionCode, Region> ();
						foreach (Region region in regions) {
								// Dictionary.Add throws if two regions report the same code.
								_availableRegions.Add (region.Code, region);
						}
						GetPing ();
				}

				private void GetPing ()
				{
						if (!isActiveAndEnabled) {
								return;
						}
						_isPolling = true;
						if (GameConfig.GetInfo ().ChooseBestRegion) {
								PingUtility.PingRegionsAndGetBest (ShowRegion);
						} else {
								// The preferred region has to be a key of the fetched regions, or
								// the indexer throws KeyNotFoundException.
								PingUtility.PingRegion (_availableRegions [GameConfig.GetInfo ().PreferredRegion], ShowRegion);
						}
				}

				private void ShowRegion (Region region)
				{
						// A none code means no usable result; the label is cleared only if it
						// currently shows something.
						if (region.Code != CloudRegionCode.none) {
								_label.text = string.Format (_format, region.Ping, formatRegionCode (region.Code));
								PingScale.color = GetColor (region.Ping);
						} else if (_label.text != string.Empty) {
								_label.text = string.Empty;
								PingScale.color = NoPing;
						}
						// This is cleared before the next round is scheduled, so OnEnable can
						// restart polling if the component was disabled in between.
						_isPolling = false;
						if (isActiveAndEnabled) {
								Coroutines.delayedExecute (new WaitForSeconds (UpdateInterval), GetPing, this);
						}
				}

				private Color GetColor (int ping)
				{
						// The bands are under 150 ms good, 150 to 249 ms medium and 250 ms or more
						// bad. For example, 249 is medium and 250 is bad.
						if (ping < 150) {
								return GoodPing;
						} else if (ping < 250) {
								return MehPing;
						} else {
								return BadPing;
						}
				}

				private string formatRegionCode (CloudRegionCode code)
				{
						return code.ToString ().ToUpper ();
				}
		}
}
