// Stand-in for the Photon client library (ExitGames.Client.Photon): peer statistics, Hashtable, OperationResponse.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        // The in-process server answers on the next frame, so a round trip takes one frame.
        public int RoundTripTime => (int)System.Math.Round(UnityEngine.StandIn.Host.FrameTime * 1000);
        public int RoundTripTimeVariance => 0;
        public bool TrafficStatsEnabled { get; set; }
        // Nothing goes over a wire: the counters stay at zero.
        public TrafficStats TrafficStatsIncoming { get; } = new TrafficStats();
        public TrafficStats TrafficStatsOutgoing { get; } = new TrafficStats();
        public NetworkSimulationSet NetworkSimulationSettings { get; } = new NetworkSimulationSet();
        public bool IsSimulationEnabled { get; set; }
        public string ServerAddress { get; internal set; }
    }

    public class TrafficStats
    {
        public int TotalPacketBytes { get; internal set; }
        public int TotalPacketCount { get; internal set; }
    }

    public class NetworkSimulationSet
    {
        public int IncomingLag { get; set; }
        public int OutgoingLag { get; set; }
        public int IncomingJitter { get; set; }
        public int OutgoingJitter { get; set; }
    }

    public class Hashtable : Dictionary<object, object>
    {
        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> e in (Dictionary<object, object>)this) yield return new DictionaryEntry(e.Key, e.Value);
        }

        public string ToStringFull() =>
            "{" + string.Join(", ", ((Dictionary<object, object>)this).Select(e => $"{e.Key}={e.Value}")) + "}";
    }

    public class OperationResponse { }
}
