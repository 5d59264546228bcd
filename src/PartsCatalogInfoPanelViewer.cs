/*
 * Drives a Unity UI panel that shows and edits parts catalog metadata, either for one selected
 * part or as a summary of several. Edits made in the property viewers are relayed outward through
 * this panel's events. Outside changes come back in through the Update methods. Redraws are
 * requested by pushing enumerators onto a stack, and the Draw coroutine runs only the newest one.
 * At most one Draw loop runs at a time, guarded by IsRedrawing. Requests made while the panel is
 * inactive wait on the stack until OnEnable, unless the caller supplies a runner to start the
 * coroutine.
 */
using SELVEVIK.NetworkManagement.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PartsCatalogInfoPanelViewer : DigitalTwinEditorCategory
{
    /// <summary>
    /// Pending draw enumerators. The draw request methods push onto it; Draw pops the newest one
    /// and clears the rest.
    /// </summary>
    private Stack<IEnumerator> drawCallStack = new Stack<IEnumerator>();
    private RectTransform cashedTransform;
    private CanvasGroup cahsedCnvasGroup;

    [SerializeField]
    private RectTransform CADAndFPCProperties;
    [SerializeField]
    private RectTransform FPCProperties;
    [SerializeField]
    private TMP_Text assembliesCount;

    [SerializeField]
    private GameObject titlePanel;
    [SerializeField]
    private GameObject noPartsSelectedPanel;   
    [SerializeField]
    private RectTransform topWarning;
    [SerializeField]
    private FrontlineButton groupsAssemblyButton;
    [SerializeField]
    private GameObject groupIcon;
    [SerializeField]
    private GameObject ungroupIcon;

    [SerializeField]
    private StringPropertyViewer assemblyNameViewer;
    [SerializeField]
    private StringPropertyViewer catalogNumberViewer;
    [SerializeField]
    private BoolPropertyViewer isItSparePartViewer;
    [SerializeField]
    private MultilinePropertyViewer additionalInfoViewer;
    [SerializeField]
    private FrontlineButton isVisibleButton;
    [SerializeField]
    private FrontlineImage isVisibleMixedIcon;

    [SerializeField]
    private GameObject metadataEditorContent;

    public event System.Action<string> OnAssemblyNameChanged;
    public event System.Action<string> OnCatalogNumberChanged;
    public event System.Action<bool> OnIsItSparePartChanged;
    public event System.Action<string> OnAdditionalInformationChanged;
    public event System.Action<PartsCatalogViewData.VisibilityType> OnVisibilityTypeChanged;
    public event System.Action OnGroupAssemblyButtonPressed;

    /// <summary>
    /// Hides Component.transform with a RectTransform view, cached after the first read; the cast
    /// throws InvalidCastException if the object has a plain Transform.
    /// </summary>
    private RectTransform transform
    {
        get
        {
            if (cashedTransform == null)
            {
                cashedTransform = (RectTransform)base.transform;
            }
            return cashedTransform;
        }
    }

    private CanvasGroup canvasGroup
    {
        get
        {
            if (cahsedCnvasGroup == null)
            {
                cahsedCnvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
            }
            return cahsedCnvasGroup;
        }
    }


    /// <summary>
    /// Relay the viewers' OnValueUpdate callbacks, separate from the Changed events above;
    /// ClearUpdateEvents resets only these two.
    /// </summary>
    public event System.Action<string> OnAssemblyNameUpdated;
    public event System.Action<string> OnCatalogNumberUpdated;

    /// <summary>
    /// True from the start of Draw until its final layout rebuild; draw requests and OnEnable check
    /// it so a second Draw loop is never started.
    /// </summary>
    public bool IsRedrawing { get; private set; }

    /// <summary>
    /// Forwards each viewer's callbacks to this panel's events, so listeners subscribe to the panel
    /// rather than to the individual viewers.
    /// </summary>
    protected  override void Awake()
    {
        base.Awake();
        assemblyNameViewer.OnValueChanged += (val) => OnAssemblyNameChanged?.Invoke(val);
        assemblyNameViewer.OnValueUpdate += (val) => OnAssemblyNameUpdated?.Invoke(val);
        catalogNumberViewer.OnValueChanged += (val) => OnCatalogNumberChanged?.Invoke(val);
        catalogNumberViewer.OnValueUpdate += (val) => OnCatalogNumberUpdated?.Invoke(val);
        isItSparePartViewer.OnValueChanged += (val) => OnIsItSparePartChanged?.Invoke(val);
        additionalInfoViewer.OnValueChanged += (val) => OnAdditionalInformationChanged?.Invoke(val);
        isVisibleButton.onValueChanged += OnVisibleStateChanged;

    }

    private void OnDestroy()
    {
        assemblyNameViewer.OnValueChanged -= (val) => OnAssemblyNameChanged?.Invoke(val);
        assemblyNameViewer.OnValueUpdate -= (val) => OnAssemblyNameUpdated?.Invoke(val);
        catalogNumberViewer.OnValueChanged -= (val) => OnCatalogNumberChanged?.Invoke(val);
        catalogNumberViewer.OnValueUpdate -= (val) => OnCatalogNumberUpdated?.Invoke(val);
        isItSparePartViewer.OnValueChanged -= (val) => OnIsItSparePartChanged?.Invoke(val);
        additionalInfoViewer.OnValueChanged -= (val) => OnAdditionalInformationChanged?.Invoke(val);
        isVisibleButton.onValueChanged -= OnVisibleStateChanged;
    }

    /// <summary>
    /// Resumes draw requests that were pushed while the object was inactive and had no runner.
    /// </summary>
    private void OnEnable()
    {
        if (drawCallStack.Count > 0 && !IsRedrawing)
            StartCoroutine(Draw());
    }

    /// <summary>
    /// Wires the group button and starts in the empty state; the property sections stay hidden
    /// until a draw request arrives.
    /// </summary>
    void Start()
    {
        base.Start();
        groupsAssemblyButton.clicked += () => OnGroupAssemblyButtonPressed?.Invoke();
        OnNoPartsSelected();
    }

    /// <summary>
    /// Hides both property sections and the title, and shows the placeholder panel.
    /// </summary>
    public void OnNoPartsSelected()
    {
        CADAndFPCProperties.gameObject.SetActive(false);
        FPCProperties.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);
        noPartsSelectedPanel.SetActive(true);
    }

    /// <summary>
    /// Leaves titlePanel alone because each draw enumerator sets it: hidden for a single part,
    /// shown for several.
    /// </summary>
    private void OnPartsSelected()
    {
        CADAndFPCProperties.gameObject.SetActive(true);
        FPCProperties.gameObject.SetActive(true);
        noPartsSelectedPanel.SetActive(false);
    }

    /// <summary>
    /// Several calls in one frame push several entries, but only the first (Count == 1) starts
    /// Draw. Later entries are handled by the running loop. For example, calls A, B and C in one
    /// frame: A starts Draw, Draw pops C, and A and B are discarded.
    /// </summary>
    public void DrawSingleSelected(PartsCatalogItemData data = null, bool hasChildren = false, MonoBehaviour runner = null)
    {
        OnPartsSelected();
        drawCallStack.Push(DrawSingleSelectedEnumerator(data, hasChildren));
        if (drawCallStack.Count != 1 || IsRedrawing)
            return;

        // A caller may pass a runner so the redraw proceeds even when this panel's GameObject is
        // inactive; without one, nothing starts while inactive and the pushed entry waits on the
        // stack until OnEnable.
        if (runner)
        {
            runner.StartCoroutine(Draw());
            return;
        }

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Draw());
        }
    }

    /// <summary>
    /// Drains the stack newest first: the last requested draw runs and the older ones waiting
    /// under it are dropped. Yielding an enumerator nests it, so each draw finishes before the next
    /// is popped. The layout is rebuilt once, a frame after the last draw.
    /// </summary>
    IEnumerator Draw()
    {
        IsRedrawing = true;
        // An empty stack ends the coroutine at once, but the flag must still be reset.
        if (drawCallStack.Count == 0)
        {
            IsRedrawing = false;
            yield break;
        }
        while (drawCallStack.Count > 0)
        {
            IEnumerator coroutine = drawCallStack.Pop();
            // Older requests are discarded here. Entries pushed while the popped draw is running
            // are picked up by the next loop pass.
            drawCallStack.Clear();
            yield return coroutine;
        }
        // Waits one frame so the last draw's UI changes are in place before the layout is rebuilt.
        yield return null;
        ForceRebuild(transform);
        IsRedrawing = false;
    }

    /// <summary>
    /// Clears the panel and waits a frame, then fills the viewers from one item. A null item logs
    /// an error and leaves the panel cleared.
    /// </summary>
    private IEnumerator DrawSingleSelectedEnumerator(PartsCatalogItemData data = null, bool hasChildren = false)
    {
        ClearProperties();
        yield return null;
        if (data == null)
        {
            Debug.LogError($"{nameof(PartsCatalogInfoPanelViewer)}.{nameof(DrawSingleSelectedEnumerator)}: data is null");
            yield break;
        }

        //Fallback for objectes with no data
        PartsCatalogMetaData meta = data != null ? data.MetaData : new PartsCatalogMetaData();
        PartsCatalogViewData view = data != null ? data.ViewData : new PartsCatalogViewData();

        topWarning.gameObject.SetActive(false);
        assembliesCount.gameObject.SetActive(false);
        titlePanel.gameObject.SetActive(false);

        // Only parts with children can be grouped. The icon and label show the action the button
        // will perform: an already grouped part offers "Ungroup Assembly".
        if (hasChildren)
        {
            bool isGrouped = PartsCatalogLists.IsPartGrouped(data.Identifier, true);

            groupIcon.SetActive(!isGrouped);
            ungroupIcon.SetActive(isGrouped);
            groupsAssemblyButton.textRef.text = isGrouped ? "Ungroup Assembly" : "Group Assembly";
        }
        else
        {
            groupsAssemblyButton.textRef.text = "Group Assembly";
        }
        // Without children the button stays visible but is disabled and shows the default label.
        groupsAssemblyButton.enabled = hasChildren;
        groupsAssemblyButton.interactable = hasChildren;
        groupsAssemblyButton.gameObject.SetActive(true);
        // Re-shows the button's parent as well, because DrawMultiSelectedEnumerator hides both.
        groupsAssemblyButton.transform.parent.gameObject.SetActive(true);

        assemblyNameViewer.SetProperty("Part\\Assembly Name", meta.AssemblyName, "Enter Part\\AssemblyName");
        catalogNumberViewer.SetProperty("Catalog\\ID number", meta.CatalogID, "Enter Catalog\\ID number");
        isItSparePartViewer.SetProperty("Is it a spare part", meta.IsItSparePart, "");
        additionalInfoViewer.SetProperty("Additional Info", meta.AdditionalInformation, "Enter additional info if needed");
        // Any visibility other than Displayed draws the toggle as off.
        isVisibleButton.SetIsOnWithoutNotify(view.Visibility == PartsCatalogViewData.VisibilityType.Displayed);
    }

    private void OnVisibleStateChanged(bool state)
    {
        OnVisibilityTypeChanged?.Invoke(state ? PartsCatalogViewData.VisibilityType.Displayed : PartsCatalogViewData.VisibilityType.Hidden);
    }

    public void DrawMultiSelected(int count, bool? sharedIsSparePartProperty, string sharedAdditionalInformation,
        PartsCatalogViewData.VisibilityType? sharedVisibilityProperty, string sharedName = null, string catalogId = null, MonoBehaviour runner = null)
    {
        OnPartsSelected();
        drawCallStack.Push(DrawMultiSelectedEnumerator(count, sharedIsSparePartProperty, sharedAdditionalInformation, sharedVisibilityProperty, sharedName, catalogId));
        if (drawCallStack.Count != 1 || IsRedrawing)
            return;

        if (runner)
        {
            runner.StartCoroutine(Draw());
            return;
        }

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Draw());
        }
    }

    /// <summary>
    /// Draws the summary for a multi-selection. It shows the warning, count and title, hides the
    /// group controls, and marks shared values that are null as mixed. Example: count 3 gives "3
    /// Assemblies Selected".
    /// </summary>
    private IEnumerator DrawMultiSelectedEnumerator(int count, bool? sharedIsSparePartProperty, string sharedAdditionalInformation,
        PartsCatalogViewData.VisibilityType? sharedVisibilityProperty, string sharedName, string catalogId)
    {
        ClearProperties();
        yield return null;

        topWarning.gameObject.SetActive(true);
        assembliesCount.gameObject.SetActive(true);
        titlePanel.gameObject.SetActive(true);

        groupsAssemblyButton.gameObject.SetActive(false);
        groupsAssemblyButton.transform.parent.gameObject.SetActive(false);

        assembliesCount.text = string.Format("{0} Assemblies Selected", count);

        // The label is set without a value first; the value or ambiguous state follows below.
        isItSparePartViewer.SetProperty("Is it a spare part", "");
        if (sharedIsSparePartProperty == null)
        {
             isItSparePartViewer.DrawAmbiguous();
        }
        else
        {
            isItSparePartViewer.SetValue(sharedIsSparePartProperty.Value, false);
        }
        // Null or empty shared strings leave these viewers showing only their label and prompt.
        SetPropertyAndValue(additionalInfoViewer, "Additional Info", "Enter additional info if needed", sharedAdditionalInformation);
        SetPropertyAndValue(assemblyNameViewer, "Part\\Assembly Name", "Enter Part\\AssemblyName", sharedName);
        SetPropertyAndValue(catalogNumberViewer, "Catalog\\ID number", "Enter Catalog\\ID number", catalogId);

        // A null visibility draws the toggle as off with the mixed icon. A known value hides the
        // icon.
        if (sharedVisibilityProperty == null)
        {
            isVisibleButton.SetIsOnWithoutNotify(false);
            isVisibleMixedIcon.gameObject.SetActive(true);
        }
        else
        {
            isVisibleButton.SetIsOnWithoutNotify(sharedVisibilityProperty == PartsCatalogViewData.VisibilityType.Displayed);
            isVisibleMixedIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the label and prompt, then writes the value only if it is non-empty. An empty string is
    /// treated the same as null.
    /// </summary>
    public void SetPropertyAndValue(PartsCatalogPropertyViewer<string> viewer, string propertyName, string promptMessage, string value)
    {
        viewer.SetProperty(propertyName, promptMessage);

        if (!string.IsNullOrEmpty(value))
        {
            viewer.SetValue(value, false);
        }
    }

    /// <summary>
    /// Recurses depth-first, so every child RectTransform is rebuilt before its parent.
    /// </summary>
    private void ForceRebuild(RectTransform transform)
    {
        foreach (RectTransform child in transform)
        {
            ForceRebuild(child);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
    }


    /// <summary>
    /// Resets only the mixed-visibility icon and the top-level layout. Viewer contents are
    /// overwritten by the draw enumerator that calls this.
    /// </summary>
    private void ClearProperties()
    {
        isVisibleMixedIcon.gameObject.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
    }

    /// <summary>
    /// Null-checks the viewer. The second argument is true exactly when the incoming name is null;
    /// the other Update methods follow the same pattern.
    /// </summary>
    public void UpdateAssemblyName(string name)
    {
        if (assemblyNameViewer != null)
        {
            assemblyNameViewer.SetValue(name, name == null);
        }
    }

    public void UpdateCatalogNumber(string number)
    {
        if (catalogNumberViewer != null)
        {
            catalogNumberViewer.SetValue(number, number == null);
        }
    }

    /// <summary>
    /// A null value is passed as false, with the second argument set to true.
    /// </summary>
    public void UpdateIsItSparePart(bool? isItSparePart)
    {
        if (isItSparePartViewer != null)
        {
            isItSparePartViewer.SetValue(isItSparePart ?? false, isItSparePart == null);
        }
    }

    public void UpdateAdditionalInformation(string text)
    {
        if (additionalInfoViewer != null)
        {
            additionalInfoViewer.SetValue(text, text == null);
        }
    }

    /// <summary>
    /// Null shows the toggle off with the mixed icon. Hidden shows it off without the icon.
    /// </summary>
    public void UpdateVisibility(PartsCatalogViewData.VisibilityType? type)
    {
        isVisibleButton.SetIsOnWithoutNotify(type == PartsCatalogViewData.VisibilityType.Displayed);
        isVisibleMixedIcon.gameObject.SetActive(type == null);
    }

    /// <summary>
    /// Same mapping as the hasChildren branch: true shows the ungroup icon and the "Ungroup
    /// Assembly" label.
    /// </summary>
    public void UpdateGroupButton(bool isCollapsed)
    {
        groupIcon.SetActive(!isCollapsed);
        ungroupIcon.SetActive(isCollapsed);
        groupsAssemblyButton.textRef.text = isCollapsed ? "Ungroup Assembly" : "Group Assembly";
    }

    /// <summary>
    /// Removes every subscriber of the two Updated events. The Changed events keep theirs.
    /// </summary>
    public void ClearUpdateEvents()
    {
        OnAssemblyNameUpdated = null;
        OnCatalogNumberUpdated = null;
    }
    /// <summary>
    /// Deselects every part through the shared ShowInPartsListManager instance.
    /// </summary>
    private void OnCloseButtonClicked()
    {
        ShowInPartsListManager.Instance.UnselectAllParts();
    }
}
