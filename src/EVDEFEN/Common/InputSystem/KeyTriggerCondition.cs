/*
 * Lists tests on an axis value, such as positive, exactly one or non-zero.
 */
namespace EVDEFEN.Common.InputSystem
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
