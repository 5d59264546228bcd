/// <summary>
/// Marks a SingletonMonoBehavior that may stand only once: a later instance destroys its own
/// GameObject when it wakes.
/// </summary>
public interface ISingletonLifeCycle
{
}
