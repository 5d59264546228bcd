/*
 * Plain record of a named procedure state with a timestamp and raw string data.
 */
using System;

public class ProcedureState
{
    public string ProcedureRef;
    public string StateName;
    public DateTime LastUpdated;
    public string Data;
}
