/*
 * Peer-to-peer messaging interface that sends a short message id, optionally with one int, long,
 * double, string or byte array parameter, addressed to All unless other P2PTargets are given.
 */
namespace GALTARIO.Common.Unity
{
    public interface IP2PMessenger
    {
        void sendMessage(short messageId, P2PTargets targets = P2PTargets.All);
        void sendMessage(short messageId, int parameter1, P2PTargets targets = P2PTargets.All);
        void sendMessage(short messageId, long parameter1, P2PTargets targets = P2PTargets.All);
        void sendMessage(short messageId, double parameter1, P2PTargets targets = P2PTargets.All);
        void sendMessage(short messageId, string parameter1, P2PTargets targets = P2PTargets.All);
        void sendMessage(short messageId, byte[] parameter1, P2PTargets targets = P2PTargets.All);
    }
}
