namespace GALTARIO.Common.Audio
{
    // Represents the track the audio clip is being played on.
    public enum AudioClipTrack
    {
        /// <summary>
        /// NONE is the first member and so the default of an unset field.
        /// </summary>
        NONE,       // not on any track
        MUSIC,      // on the music track
        EFFECT,     // on the effect track
        UI,         // on the UI track
    }
}
