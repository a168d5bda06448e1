/*
 * Navigation movement states: None is the zero default, followed by Following, Stopped and
 * Fleeing.
 */
namespace GALTARIO.Game.Navigation
{
    public enum MoveState
    {
        None,
        Following,
        Stopped,
        Fleeing
    }
}
