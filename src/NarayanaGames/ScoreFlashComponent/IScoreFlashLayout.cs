/*
 * Read-only layout values giving a maximum width and a minimum X padding.
 */
namespace NarayanaGames.ScoreFlashComponent
{
    public interface IScoreFlashLayout
    {
        float MaxWidth { get; }
        float MinPaddingX { get; }
    }
}
