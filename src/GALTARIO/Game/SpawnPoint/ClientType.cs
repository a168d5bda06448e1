/*
 * Client kinds for local or remote master and player, with Unkown as zero.
 */
namespace GALTARIO.Game.SpawnPoint
{
    public enum ClientType
    {
        Unkown = 0,
        LocalMaster,
        RemoteMaster,
        LocalPlayer,
        RemotePlayer
    }
}
