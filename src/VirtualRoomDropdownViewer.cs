/*
 * Renders a collapsible group of procedures as a toggle button with a count label and a list of
 * option buttons. The button's toggle value reports the open state through events and shows a
 * loading panel until items have arrived. Draw sets the arrow rotation and visibility and, when
 * CreateOptions is set, rebuilds one button per supported procedure.
 */
using SELVEVIK.Data;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;

public class VirtualRoomDropdownViewer : Viewer<VirtualRoomDropdownData, VirtualRoomDropdownEvents>
{
    [SerializeField]
    private FrontlineButton button = default;
    [SerializeField]
    private Transform optionsLayout = default;
    [SerializeField]
    private Transform icon = default;
    [SerializeField]
    private FrontlineButton optionPrefab = default;
    [SerializeField]
    private GameObject loadingPanel = default;

    /// <summary>
    /// Once any Draw reports loaded items, this stays true for the lifetime of the viewer.
    /// </summary>
    private bool itemsLoaded;

    private System.Collections.Generic.HashSet<string> existingOptions;

    private void Start()
    {
        ClearOptionsLayout();

        // Opening before the items have loaded shows the loading panel; Draw always hides it
        // again.
        button.onValueChanged += (value) => { loadingPanel.SetActive(!itemsLoaded && value); };
    }

    public override void Draw(VirtualRoomDropdownData data)
    {
        if (data.WereItemsLoaded) itemsLoaded = true;
        loadingPanel.SetActive(false);
        optionsLayout.gameObject.SetActive(data.IsOpen);
        // The arrow points down when open and is rotated 90 degrees about z when closed.
        icon.rotation = data.IsOpen ? Quaternion.identity : Quaternion.Euler(0.0f, 0.0f, 90.0f);

        if (itemsLoaded && data.Options == null)
        {
            return;
        }

        // The count includes procedures filtered out below, e.g. "Pumps (3 items)" even when only
        // two buttons appear.
        button.textRef.text = itemsLoaded ? $"{data.GroupName} ({data.Options.Count} items)" : data.GroupName;

        // When false, buttons from an earlier draw stay in place.
        if (!data.CreateOptions) return;

        ClearOptionsLayout();

        foreach (Procedure option in data.Options)
        {
            if (!IsSupportPlatform(option))
                continue;

            // This local shadows the toggle button field; it refers to the new option.
            FrontlineButton button = Instantiate(optionPrefab, optionsLayout);
            button.textRef.text = option.ProcedureName;
            button.clicked += () => { events?.OnItemChosen?.Invoke(option); };
        }

        SELVEVIK.Tools.Functions.ForceRebuild(optionsLayout as RectTransform);
    }


    private void ClearOptionsLayout()
    {
        foreach (Transform child in optionsLayout)
            Destroy(child.gameObject);
    }

    protected override void InitEvents()
    {
        button.onValueChanged += (value) => { events.OnToggleDropdownState?.Invoke(value); };
    }


    /// <summary>
    /// Procedures that are not THREE_D always pass; THREE_D ones need ThreeDFilesWin to be set.
    /// </summary>
    private bool IsSupportPlatform(Procedure procedure)
    {
        if (procedure.ProcedureType != ProcedureTypeEnum.THREE_D)
            return true;
        return !(procedure.ThreeDFilesWin is null);
    }
}
