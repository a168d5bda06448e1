/*
 * Region settings page. Awake fetches the region list. Render maps each inspector row's region
 * code to its row and calls UpdateView, which sets the toggles from the saved config and starts
 * pinging. Each ping round writes "n ms" into the matching rows and schedules the next round
 * PoolInterval seconds later. ConfirmRegion writes either best-region mode or the single chosen
 * region to the config, saves it and leaves the page.
 */
using System.Collections.Generic;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.UI;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI.Window;
using UnityEngine;
using UnityEngine.UI;

public class PageSettingsNet : UITemplate {
    /// <summary>
    /// One row of the page, tying a region code to its toggle and its ping label.
    /// </summary>
    [System.Serializable]
    private class NetPageToggles {
        public CloudRegionCode Region = CloudRegionCode.none;
        public Toggle Toggle;
        public SmartLabel PingLabel;
    }

    [SerializeField]
    private Toggle _bestRegion;
    [SerializeField]
    private NetPageToggles[] Toggles;

    /// <summary>
    /// The number of seconds between ping rounds, and before the region list is fetched again after
    /// a failed round.
    /// </summary>
    private float PoolInterval = 3f;

    private bool _isPolling;
    private Dictionary<CloudRegionCode, NetPageToggles> _toggleMap;
    private List<Region> availableRegions;

    void Awake () {
        PingUtility.GetAndCacheRegions (OnGetRegions);
    }

    public override void Render () {
        _toggleMap = new Dictionary<CloudRegionCode, NetPageToggles> ();
        for (int i = 0; i < Toggles.Length; i++) {
            // Dictionary.Add throws if two rows share a region. Render must run before UpdatePings
            // reads _toggleMap.
            _toggleMap.Add (Toggles [i].Region, Toggles [i]);
        }
        UpdateView ();
    }

    private void OnGetRegions (List<Region> regions) {
        if (regions == null || _isPolling) {
            return;
        }
        GetPings ();
    }

    public override void UpdateView () {
        CloudRegionCode pref = GameConfig.GetInfo ().PreferredRegion;
        _bestRegion.isOn = GameConfig.GetInfo ().ChooseBestRegion;
        for (int i = 0; i < Toggles.Length; i++) {
            // Only the row matching the saved region is switched on, so with a preferred region of
            // none every row is off.
            Toggles [i].Toggle.isOn = (Toggles [i].Region == pref);
        }
        if (!_isPolling) {
            GetPings ();
        }
    }

    public void ConfirmRegion () {
        if (_bestRegion.isOn) {
            GameConfig.GetInfo ().ChooseBestRegion = true;
            // Best-region mode always stores none as the preferred region.
            GameConfig.GetInfo ().PreferredRegion = CloudRegionCode.none;
        } else {
            // This loop picks the first row that is switched on; with no row on, best-region mode
            // stays, as the rest of the game reads none only in that mode.
            int i = 0;
            while (i < Toggles.Length && !Toggles [i].Toggle.isOn) {
                i++;
            }
            GameConfig.GetInfo ().PreferredRegion = i < Toggles.Length ? Toggles [i].Region : CloudRegionCode.none;
            GameConfig.GetInfo ().ChooseBestRegion = i == Toggles.Length;
        }
        GameConfig.SaveGame ();
        WindowManager.Instance.GoBack ();
    }

    private void UpdatePings (List<Region> availableRegions) {
        // A null list means the round failed. Awake is run again after PoolInterval to fetch
        // regions afresh, and _isPolling is cleared meanwhile, so UpdateView can start a round
        // and the fetch only starts one if none is running.
        if (availableRegions == null) {
            // Re init
            _isPolling = false;
            Coroutines.delayedExecute (new WaitForSeconds (PoolInterval), Awake);
            return;
        }
        _isPolling = false;
        NetPageToggles toggle = null;
        foreach (Region region in availableRegions) {
            // Regions that have no row on this page are skipped.
            if (_toggleMap.TryGetValue (region.Code, out toggle)) {
                toggle.PingLabel.LocalizeLabel (string.Format ("{0} ms", region.Ping));
            }
        }
        if (isActiveAndEnabled) {
            // Invoke finds the method by name, so renaming GetPings would silently stop the
            // repeat.
            _isPolling = true;
            Invoke ("GetPings", PoolInterval);
        }
    }
    private void GetPings () {
        if (!isActiveAndEnabled) {
            _isPolling = false;
            return;
        }
        _isPolling = true;
        PingUtility.PingRegions (UpdatePings);
    }

    public override void SetContext (IModel context) {
    }

    public override void SetMultiContext (IModel[] context) {

    }
}
