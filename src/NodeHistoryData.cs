/*
 * Serializable history entry that records a node, a procedure and its own copy of the
 * nested-procedure stack.
 */
using System.Collections;
using System.Collections.Generic;
using SELVEVIK.Data;
using Node = SELVEVIK.Data.Node;
using System;


[Serializable]
public class NodeHistoryData
{
    //for pages, images
    public Node node;

    //for nested procedure
    public Procedure procedure;
    public Stack<NestedProcedureData> PinPStack;

    public NodeHistoryData(Node node, Procedure procedure, Stack<NestedProcedureData> pinPStack)
    {
        this.node = node;
        this.procedure = procedure;
        // Built as a new stack, so later pushes or pops on the caller's stack do not change this
        // entry.
        PinPStack = new Stack<NestedProcedureData>(pinPStack);
    }
}
