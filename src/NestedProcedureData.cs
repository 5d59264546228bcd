/*
 * Pairs a procedure with a node to go to, kept as one nested-procedure record.
 */
using SELVEVIK.Data;

public class NestedProcedureData
{
    public Procedure procedure;
    public Node GotoNode;

    public NestedProcedureData(Procedure procedure, Node gotoNode)
    {
        this.procedure = procedure;
        GotoNode = gotoNode;
    }
}
