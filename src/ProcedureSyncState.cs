/// <summary>
/// Names two sync modes, with AttachToHost as the zero and default value.
/// </summary>
public enum ProcedureSyncState
{
    AttachToHost,
    FreeRoam,
}
