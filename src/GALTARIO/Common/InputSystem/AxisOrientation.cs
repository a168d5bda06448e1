/*
 * Axis orientation choices; NONE is declared last, so its underlying value is 2.
 */
namespace GALTARIO.Common.InputSystem
{
    public enum AxisOrientation
    {
        VERTICAL,
        HORIZONTAL,
        NONE
    }
}
