/*
 * Base for UI viewer components: Awake registers the instance with ViewersManager and OnDestroy
 * removes it, and each then calls a subclass hook, OnAwake or CleanUp.
 */
using UnityEngine;

public abstract class Viewer : MonoBehaviour
{
    [HideInInspector]
    public bool wasAdded = false;

    #region Monobehaviour Callbacks
    private void Awake()
    {
        ViewersManager.TryToAddViewer(this);
        OnAwake();
    }

    protected virtual void OnDestroy()
    {
        ViewersManager.TryToRemoveViewer(this);
        CleanUp();
    }
    #endregion

    protected virtual void OnAwake() { }
    protected virtual void CleanUp() { }
}
