/*
 * Colon-separated format templates for analytics event names; the placeholders are filled with
 * string.Format.
 */
namespace GALTARIO.Game.Service
{
    /*
     *  General events class.
     */
    internal static class Event
    {
        internal const string Application = "Application:{0}:{1}:{2}";
        internal const string RoomAction = "Room:{0}:{1}";
        /// <summary>
        /// For example, string.Format(PlayerAction, "Died") gives "Player:Died".
        /// </summary>
        internal const string PlayerAction = "Player:{0}";
        internal const string ButtonClick = "Button:{0}:{1}";
        internal const string RewVideo = "RewVid:{0}:{1}";
        internal const string Stats = "Stats:{0}:{1}";
    }
}
