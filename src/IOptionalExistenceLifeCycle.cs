/// <summary>
/// Marks a SingletonMonoBehavior that a scene may not hold: Instance is then null instead of a new
/// instance, so callers check HasInstance first.
/// </summary>
public interface IOptionalExistenceLifeCycle
{
}
