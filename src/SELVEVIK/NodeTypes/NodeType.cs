/*
 * Lists nine node kinds, numbered 0 to 8 in declared order from Start.
 */
namespace SELVEVIK.NodeTypes
{
    public enum NodeType
    {
        Start,
        Step,
        Question,
        End,
        Goto,
        Comment,
        Warning,
        Barcode,
        Switch
    };
}
