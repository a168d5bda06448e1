/*
 * Virtual key identifiers: digital actions come first, then analog axes and menu controls, with
 * NONE followed by two more look axes.
 */
namespace GALTARIO.Common.InputSystem
{
    public enum VirtualKey
    {
        FIRE,
        AMMO,
        SKILL1,
        SKILL2,
        SKILL3,
        SKILL4,
        FORWARD,
        BACKWARD,
        STRAFERIGHT,
        STRAFELEFT,
        LOOKUP,
        LOOKDOWN,
        LOOKRIGHT,
        LOOKLEFT,

        // analog movement, positive and negative
        XAXIS,
        YAXIS,
        XMOVE,
        YMOVE,
        XLOOK,
        YLOOK,

        // Menu controls
        MENU,
        BACK,
        PAUSE,
        SUBMIT,
        CANCEL,

        NONE,

        /// <summary>
        /// Declared after NONE, so their implicit values are higher than NONE's.
        /// </summary>
        XLOOK2,
        YLOOK2
    };
}
