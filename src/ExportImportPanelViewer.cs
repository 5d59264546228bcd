/*
 * Drives the export/import panel. It starts hidden, opens when the panel-opened scriptable event
 * fires, and closes from the close button or from a click on the blocker behind it. Its buttons
 * forward clicks to scriptable events for exporting all parts, exporting the selected parts and
 * importing data. On every open and whenever the parts selection changes, it re-reads the selected
 * and total part counts from the two list manager singletons to label and enable the export
 * buttons.
 */
using SELVEVIK.Lists.SceneObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;

public class ExportImportPanelViewer : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private FrontlineButton exportAllButton;
    [SerializeField] private FrontlineButton exportSelectedButton;
    [SerializeField] private FrontlineButton importButton;
    [SerializeField] private FrontlineButton closeButton;
    [SerializeField] private GameObject exportImportPanel;
    [SerializeField] private GameObject importPanel;
    [SerializeField] private FrontlineButton clicksBlocker;

    [Header("Events")]
    [SerializeField] private ScriptableEventListener OnExportImportPanelOpenedEvent;
    [SerializeField] private ScriptableEventInvoker OnExportAllParts;
    [SerializeField] private ScriptableEventInvoker OnExportSelectedParts;
    [SerializeField] private ScriptableEventInvoker OnImportData;

    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;

    private void TurnOnGameObject()
    {
        exportImportPanel.SetActive(true);
        clicksBlocker.gameObject.SetActive(true);
        // The import section is shown only while the parts catalog is being edited, and this is
        // re-evaluated on every open.
        importPanel.gameObject.SetActive(isEditingPartsCatalog.Value);
        CheckSelectedParts();
    }

    private void TurnOffGameObject()
    {
        exportImportPanel.SetActive(false);
        clicksBlocker.gameObject.SetActive(false);
    }

    private void Awake()
    {
        TurnOffGameObject();

        // ShowInPartsListManager.Instance must already exist here and again in OnDestroy, since
        // both subscribe through it.
        InitEvents();
    }

    private void OnDestroy()
    {
        CleanEvents();
    }

    private void InitEvents()
    {
        exportAllButton.clicked += OnExportAllParts.Invoke;
        exportSelectedButton.clicked += OnExportSelectedParts.Invoke;
        importButton.clicked += () => { OnImportData.Invoke(); };

        closeButton.clicked += TurnOffGameObject;
        // A click on the blocker closes the panel just like the close button.
        clicksBlocker.clicked += TurnOffGameObject;

        ShowInPartsListManager.Instance.OnPartsSelected += OnPartSelected;

        OnExportImportPanelOpenedEvent += TurnOnGameObject;
    }

    private void CleanEvents()
    {
        OnExportImportPanelOpenedEvent -= TurnOnGameObject;
        ShowInPartsListManager.Instance.OnPartsSelected -= OnPartSelected;
    }

    /// <summary>
    /// The passed list is not used; the counts are re-read from the managers.
    /// </summary>
    private void OnPartSelected(System.Collections.Generic.List<SELVEVIK.InteractableObjectHolder> selectedParts)
    {
        CheckSelectedParts();
    }

    private void CheckSelectedParts()
    {
        int clickedItemsCount = ShowInPartsListManager.Instance.clickedItems.Count;
        int sceneObjectsCount = SceneObjectsListManager.Instance.TotalCount;

        exportSelectedButton.textRef.text = $"Export selected parts ({clickedItemsCount})";
        // Example: 3 selected parts give the label "Export selected parts (3)" and an enabled
        // button, while 0 disables it.
        exportSelectedButton.interactable = clickedItemsCount > 0;

        //"Export All Parts" to be enabled regardless of whether other parts are selected/deselected in the Catalogue, 
        //as long as there are indeed parts in the Catalogue, i.e the Catalogue is not empty.
        exportAllButton.interactable = sceneObjectsCount > 0;
    }
}
