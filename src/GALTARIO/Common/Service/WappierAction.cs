/*
 * Trackable action kinds passed to IWizzo.Track, with GAMEPLAY_TIME as the zero default.
 */
namespace GALTARIO.Common.Service
{
    public enum WappierAction
    {
        GAMEPLAY_TIME,
        LEVEL_COMPLETE,
        ACHIEVEMENT_COMPLETE
    }
}
