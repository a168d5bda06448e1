/*
 * Names the game's logical actions and axes used for input lookups.
 */
namespace EVDEFEN.Common.InputSystem
{
    public enum VirtualKey
    {
        FIRE,
        TIDAL,
        HEAL,
        AMMO,
        FORWARD,
        BACKWARD,
        STRAFERIGHT,
        STRAFELEFT,
        LOOKUP,
        LOOKDOWN,
        LOOKRIGHT,
        LOOKLEFT,
        XAXIS,
        YAXIS,
        XMOVE,
        YMOVE,
        XLOOK,
        YLOOK,
        MENU,
        BACK,
        PAUSE,
        SUBMIT,
        CANCEL,
        /// <summary>
        /// Values are implicit and NONE is 23, so a default or zeroed VirtualKey is FIRE, not NONE.
        /// </summary>
        NONE,
        XLOOK2,
        YLOOK2,
    }
}
