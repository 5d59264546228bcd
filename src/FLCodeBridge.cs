using UnityEngine.Events;

/// <summary>
/// Where procedure code meets the script engine: a step that carries code raises OnCodeExecuted
/// with it, and the engine manager runs it.
/// </summary>
public static class FLCodeBridge
{
    public static UnityEvent<string> OnCodeExecuted = new UnityEvent<string>();
}
