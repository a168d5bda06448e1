/*
 * Lists the input sources that can be chosen, including AUTO and COMPOSITE options.
 */
namespace EVDEFEN.Common.InputSystem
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
