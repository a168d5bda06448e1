/*
 * Level kinds for single player, multiplayer and menu, with SINGLE_PLAYER as the default.
 */
namespace GALTARIO.Game.Model
{
    public enum LevelType
    {
        SINGLE_PLAYER,
        MULTIPLAYER,
        MENU
    }
}
