/*
 * Network game states numbered 0 to 4, with ERROR set apart at 9.
 */
namespace GALTARIO.Game.Service.PhotonPUN
{
    public enum NetworkGameState 
    {
        UNINITIALIZED,
        IDLE,
        JOINING_GAME,
        IN_ROOM,
        LEAVING_GAME,
        ERROR = 9
    }
}
