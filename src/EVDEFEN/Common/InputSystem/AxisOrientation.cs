/*
 * Names which direction an input axis runs, with NONE for an axis without one.
 */
namespace EVDEFEN.Common.InputSystem
{
    public enum AxisOrientation
    {
        VERTICAL,
        HORIZONTAL,
        NONE
    }
}
