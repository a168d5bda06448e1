using System;
using System.Collections.Generic;

namespace GALTARIO.Game.Service.PhotonPUN
{
    /// <summary>
    /// Abstraction to allow the PhotonPUN load balancing process through
    /// ServerMasterClient to be able to be tested without an external
    /// server connection.
    /// </summary>
    interface RegionMasterApi
    {
        /// <summary>
        /// Result will be delivered after pings on all regions are done.
        /// </summary>
        void GetBestRegion(Action<Region> callback);

        /// <summary>
        /// Obtain the list of available regions, along with their last ping
        /// values.
        /// </summary>
        void GetAvailableRegions(Action<List<Region>> callback);

        /// <summary>
        /// Ping arbitrary region.
        /// </summary>
        void PingRegion(CloudRegionCode region, float interval, int samples, Action<int> callback);

        /// <summary>
        /// Ping the region list itself.
        /// </summary>
        void PingRegions(List<Region> regions, float interval, Action<List<Region>> callback);

        /// <summary>
        /// Closes the connection to the ServerMaster server and cleans up.
        /// This is a one-time use action.
        /// </summary>
        void Disconnect();
    }
}
