/*
 * Tag values 1 to 7 naming JSON node kinds in binary form; zero matches no member.
 */
namespace SimpleJSON {
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
