/*
 * Input method choices, with AUTO first and therefore the zero default value.
 */
namespace GALTARIO.Common.InputSystem
{
    public enum InputMethod
    {
        AUTO,
        JOYSTICK,
        TOUCH,
        KEYBOARD,
        COMPOSITE
    }
}
