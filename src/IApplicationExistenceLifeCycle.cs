/// <summary>
/// Marks a SingletonMonoBehavior that lives as long as the application: its instance is kept across
/// scene loads.
/// </summary>
public interface IApplicationExistenceLifeCycle
{
}
