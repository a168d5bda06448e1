namespace GALTARIO.Game.Scene
{
    // state associate with room
    public enum RoomState
    {
        /// <summary>
        /// Finished is pinned at 9 so new states can be added before it without renumbering.
        /// </summary>
        Unkown = 0,
        Staging,
        Releasing,
        Playing,
        Finished = 9
    }
}
