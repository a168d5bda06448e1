/*
 * Trigger conditions named for sign or magnitude tests; POSITIVE is the zero default.
 */
namespace GALTARIO.Common.InputSystem
{
    public enum KeyTriggerCondition
    {
        POSITIVE,
        NEGATIVE,
        ONE, 
        MINUS_ONE,
        ABS_ONE,
        NON_ZERO
    }
}
