/*
 * Base for interaction editors. It holds untyped data, shows a completion toggle when the data is
 * set, and raises onChange after refreshing the UI. The generic subclass exposes the same field as
 * typed Data through a cast.
 */
using DG.Tweening;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class InteractionEditorBase : MonoBehaviour
{
    public event Action onChange;

    [HideInInspector]
    public CustomInteractionEditor manager;

    [SerializeField] protected GameObject completedToggle;

    [SerializeField] protected GameObject blocker;

    public bool editing { get; protected set; }

    /// <summary>
    /// Called when the editor switches from view mode to edit mode
    /// </summary>
    public Action<InteractionEditorBase> onEditStarted;

    protected InteractionBaseData data;

    #region Mono
    /// <summary>
    /// Subclass setup in InitCallbacks therefore runs after every Awake.
    /// </summary>
    private void Start()
    {
        InitCallbacks();
    }
    #endregion 

    protected virtual void InitCallbacks()
    {
        // implement if needed in child class
    }

    /// <summary>
    /// Returns the data as set by the editor
    /// </summary>
    /// <returns></returns>
    public virtual InteractionBaseData GetInteractionData()
    {
        return data;
    }

    public virtual bool IsSet()
    {
        return data != null;
    }

    protected virtual void UpdateUI()
    {
        if(completedToggle != null)
        {
            completedToggle.gameObject.SetActive(IsSet());
        }
        
    }

    /// <summary>
    /// UI is refreshed before listeners are notified, so they see the updated state.
    /// </summary>
    protected virtual void OnDataChanged()
    {
        UpdateUI();
        onChange?.Invoke();
    }



    /// <summary>
    /// Waits one frame, then rebuilds this editor's layout, its parent's and the manager's. A
    /// transform that is not a RectTransform casts to null.
    /// </summary>
    protected IEnumerator RebuildLayout()
    {
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform as RectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent as RectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(manager.transform as RectTransform);
    }

    public virtual void HidePovPreview()
    {
    }

    public virtual void ResetEditor()
    {
        data = null;
        UpdateUI();
    }
}

[Serializable]
public abstract class InteractionEditor<T> : InteractionEditorBase where T : InteractionBaseData
{
    /// <summary>
    /// Shares the base field; the getter casts, so data of another type throws
    /// InvalidCastException, while null returns null.
    /// </summary>
    protected new T Data
    {
        get { return (T)data; }
        set { data = value; }
    }

}
