/*
 * Numbers JSON node kinds from 1, leaving 0 unnamed, and puts Custom at 0xFF. Text output is
 * either compact or indented.
 */
namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
        Custom = 0xFF
    }

    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
