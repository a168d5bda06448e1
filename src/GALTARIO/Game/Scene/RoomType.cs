namespace GALTARIO.Game.Scene
{
    // type of room
    public enum RoomType
    {
        /// <summary>
        /// Values are explicit, so they can be compared as numbers.
        /// </summary>
        Other = 0,
        MasterClient = 1
    }
}
