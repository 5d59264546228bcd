/// <summary>
/// Lists five node states. The default value is EndNode, which is 0, rather than Default.
/// </summary>
public enum NodeState
{
    EndNode,
    NotActiveOrNotAllowed,
    MultipleConnections,
    HasNextNode,
    Default
}
