namespace GALTARIO.Game.SpawnPoint
{
    /// <summary>
    /// State associated with Client 
    /// </summary>
    public enum ClientState
    {
        /// <summary>
        /// Staging through Playing count up from 1 in order; Finished and Removed are pinned at 8
        /// and 9, so new states must fit below them.
        /// </summary>
        Unkown = 0,
        /// <summary>
        /// Client is setting up player resources (e.g. 3D model, particle effect.)
        /// </summary>
        Staging,
        /// <summary>
        /// Player is currently at a re-spawn state
        /// </summary>
        Respawning,
        /// <summary>
        /// Client is ready to move into playing state
        /// </summary>
        Staged,
        /// <summary>
        /// Preparing to upload all necessary resources to play on the battle field (e.g. activate AI controller)
        /// </summary>
        Releasing,
        /// <summary>
        /// Client is currently in the battle field and in play mode
        /// </summary>
        Playing,
        /// <summary>
        /// Finished comes before Removed, so a finished client can still be removed later.
        /// </summary>
        Finished = 8,
        Removed = 9,
    }
}
