/*
 * Bundles history and nested-procedure stacks, the last node and procedure, and an OnRestoreDone
 * callback.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;

public class RestoreProcedureData
{
    public Stack<NodeHistoryData> HistoryData;
    public Stack<NestedProcedureData> NestedProcedureStack;
    public Node LastNode;
    public Procedure LastProcedure;
    public Action OnRestoreDone;
}
