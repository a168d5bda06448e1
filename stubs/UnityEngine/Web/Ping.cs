// Stand-in for the Unity engine: Ping. A loopback address answers on the next frame; no other is reached here (every
// region is at 127.0.0.1), so its ping stays not done, as for a host that doesn't answer.
using System.Net;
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
            // As in Unity, even a loopback ping is done no sooner than the next frame.
            if (address == "localhost" || IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a))
                Host.Post(() => { time = 1; isDone = true; });
        }

        public void DestroyPing() { }
    }
}
