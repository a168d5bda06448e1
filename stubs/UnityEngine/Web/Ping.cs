// Stand-in for the Unity engine: Ping. A loopback address answers on the next frame; any other is pinged for real.
using System;
using System.Net;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed partial class Ping
    {
        public string ip { get; }
        public bool isDone { get; private set; }
        public int time { get; private set; } = -1;

        public Ping(string address)
        {
            ip = address;
            IPAddress a;
            if (address == "localhost" || IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a))
            {
                // As in Unity, even a loopback ping is done no sooner than the next frame.
                Host.Post(() => { time = 1; isDone = true; });
                return;
            }
            Host.Track(Task.Run(() =>
            {
                int t = -1;
                try
                {
                    using (var p = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = p.Send(address, 1000);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) t = Math.Max(1, (int)reply.RoundtripTime);
                    }
                }
                catch (Exception) { }
                if (t >= 0) Host.Post(() => { time = t; isDone = true; });
            }));
        }

        public void DestroyPing() { }
    }
}
