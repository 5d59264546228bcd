/// <summary>
/// A guest's admission to an immersive room, kept as an int in the shared waiting-state variable:
/// waiting for the host (0), approved (1) or denied (2).
/// </summary>
public enum WaitingState
{
    Waiting,
    Approved,
    Denied,
    None
}
