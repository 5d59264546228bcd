/// <summary>
/// Marks a SingletonMonoBehavior that lives with its scene: it goes when the scene is unloaded, and
/// the next scene's instance takes its place.
/// </summary>
public interface ISceneExistenceLifeCycle
{
}
