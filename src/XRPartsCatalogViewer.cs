/*
 * Shows or hides the parts catalog content from isPartsListOpen, forwards each change through
 * togglePartsListEvent and resets the scene object list whenever the catalog closes. The
 * subscription is made in Awake and removed in OnDestroy, so it stays active while the component
 * is disabled.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Lists.SceneObjects;
using UnityEngine;

///<summary>Manages the Main functionality of the asset previews in the virtual room.</summary>
public class XRPartsCatalogViewer : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private FrontlineButton closeButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isPartsListOpen;
    [SerializeField] private ScriptableEventInvoker<bool> togglePartsListEvent;

    private void Awake()
    {
        closeButton.clicked += OnCloseButtonClicked;
        TogglePartsListVisibility(isPartsListOpen.Value);
        InitEvents();
    }

    private void InitEvents()
    {
        isPartsListOpen.OnValueChanged += TogglePartsListVisibility;
    }

    private void OnDestroy()
    {
        isPartsListOpen.OnValueChanged -= TogglePartsListVisibility;
    }
    
    private void TogglePartsListVisibility(bool state)
    {
        contentHolder.SetActive(state);

        togglePartsListEvent.Invoke(state);

        // The reset is skipped when there is no SceneObjectsListManager instance, so closing still
        // works without one.
        if (state == false && SceneObjectsListManager.Instance)
        {
            SceneObjectsListManager.Instance.ResetList();
        }
    }

    private void OnCloseButtonClicked()
    {
        // Closing goes through the variable, whose change handler hides the content, raises the
        // event and resets the list.
        isPartsListOpen.Value = false;
    }
}
