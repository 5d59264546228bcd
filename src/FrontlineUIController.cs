using UnityEngine;

/// <summary>
/// Base of the scene's UI controllers. SceneUIManager keeps one of each type; a controller reaches
/// the others through GetController and its views through the ViewersManager.
/// </summary>
public abstract class FrontlineUIController : MonoBehaviour
{
    protected T GetController<T>() where T : FrontlineUIController
    {
        return SceneUIManager.GetController<T>();
    }

    /// <summary>
    /// A prefab viewer is copied under the parent given; a scene viewer is returned as it is.
    /// </summary>
    protected T GetViewer<T>(Transform parent = default) where T : Viewer
    {
        return ViewersManager.GetViewer<T>(parent);
    }

    protected bool TryGetAllViewers<T>(out T[] allViewers) where T : Viewer
    {
        return ViewersManager.TryGetAllViewers(out allViewers);
    }
}
