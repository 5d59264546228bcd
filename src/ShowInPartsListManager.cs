/*
 * Keeps the current part selection and turns mouse, touch and hotkey input into selection,
 * visibility, x-ray and context-menu actions in a Unity scene, as a single-instance MonoBehaviour.
 * Each frame, Update works out the drag state, then clicks flow through CheckMouseInput,
 * OnUserInput and SelectNewPart into command objects, while hotkeys go straight to commands.
 * OnPartClicked and SetSelectedParts change the selection list, then refresh the menu title, the
 * parts catalog, the highlights (a few frames later) and the gizmo selection. The selection list,
 * its lookup set and the transform snapshot of selected parts must change together, so they are
 * edited only through the helper methods near the end. Awake must run first, because it registers
 * the singleton, wires the menu callbacks and builds the context menu.
 */
using SELVEVIK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.ContextMenu;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.UI;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK_Battlehub.RTCommon;
using SELVEVIK_Battlehub.RTHandles;
using MaterialUI;
using UnityEngine;
using Object = UnityEngine.Object;

using Teldazo.Data.ImmersiveRoom;
using static UIThemeManager;

/// <summary>
/// This manager is responsible for registering clicks on objects and 
/// managing context menu that displays various commands/options for selected object(s).
/// </summary>
public class ShowInPartsListManager : MonoBehaviour
{

    /// <summary>
    /// Holders that currently show the x-ray material. XrayPart adds to it, and UnXrayPart and
    /// SetXrayOffAllParts remove from it. While x-ray is paused, parts are queued in
    /// PausedXrayedObjects instead.
    /// </summary>
    [Header("Data")]
    public List<InteractableObjectHolder> XrayedObjects = new List<InteractableObjectHolder>();
    /// <summary>
    /// Snapshot of the x-rayed parts taken when x-ray is paused. On unpause each entry is replayed
    /// through XrayPart and the list is then cleared.
    /// </summary>
    public List<InteractableObjectHolder> PausedXrayedObjects = new List<InteractableObjectHolder>();
    /// <summary>
    /// Read in this class only by the "Show all" menu entry, which is disabled while this set and
    /// currentlyIsolatedParts are both empty.
    /// </summary>
    public HashSet<InteractableObjectHolder> currentlyHiddenHolders = new HashSet<InteractableObjectHolder>();
    /// <summary>
    /// When not empty, the isolate hotkey shows all parts instead of isolating the selection again.
    /// </summary>
    public List<InteractableObjectHolder> currentlyIsolatedParts = new List<InteractableObjectHolder>();
    /// <summary>
    /// Set by the first instance to wake. Later instances log an error and skip the registration
    /// block in Awake, but they still build their own context menu and hover subscription.
    /// </summary>
    public static ShowInPartsListManager instance;
    [SerializeField] private Material HighlightMaterial;
    [SerializeField] private ShowInPartsListUIController rightClickMenu;
    /// <summary>
    /// Starts as the palette's selection colour with alpha 0.2 and is replaced by selectionColor on
    /// every change of that variable. Hover highlighting uses it.
    /// </summary>
    [UnityEngine.HideInInspector] public Color highlightedColor;
    public bool highLightOnHover;
    public bool isItHoverOnPartsCatalog;
    /// <summary>
    /// Object highlighted by hover.
    /// </summary>
    private InteractableObject currHoverHighlight;
    /// <summary>
    /// The last hovered object that got a hover highlight. It is stored as null when that object is
    /// selected, so the next hover change does not strip the selection highlight from it.
    /// </summary>
    private InteractableObject lastHoveredObject;
    /// <summary>
    /// Common parent of the selection, worked out by UpdateGoToParent. When it is non-null, Go to
    /// parent is available.
    /// </summary>
    private InteractableObjectHolder itemsParent;
    /// <summary>
    /// Holds the running right-click check, so that a second one cannot start before the first
    /// finishes. The coroutine resets it to null at its end.
    /// </summary>
    private Coroutine longPressCheckCoroutine;
    /// <summary>
    /// Template material for x-ray. Each x-rayed part receives its own instantiated copy.
    /// </summary>
    public Material XrayMat;
    /// <summary>
    /// Screen position where the left button went down, used as the origin for the drag distance.
    /// </summary>
    private Vector3 _initialMousePosition;
    private bool _isEditingPartsCatalog;

    public static event Action OnShowAll;
    public static Action OnMakeAllSolid;

    public static ShowInPartsListManager Instance
    {
        get => instance;
        set => instance = value;
    }

    /// <summary>
    /// Ordered selection. clickedItemsSet mirrors it for fast membership checks, and
    /// AddClickedItem, RemoveClickedItemToList, ClearClickedItems and the property setter keep the
    /// two in step.
    /// </summary>
    private List<InteractableObjectHolder> _clickedItems = new List<InteractableObjectHolder>();
    private HashSet<InteractableObjectHolder> clickedItemsSet = new HashSet<InteractableObjectHolder>();

    /// <summary>
    /// Every read also refreshes isToolsPanelVisible: it is true while any part is selected or a
    /// scene object is selected. Assigning a list rebuilds the lookup set and the transform
    /// snapshot through OnClickedItemsSets.
    /// </summary>
    public List<InteractableObjectHolder> clickedItems
    {
        get{
            isToolsPanelVisible.Value = _clickedItems.Count > 0 || selectedSceneObject.Value != null;
            return _clickedItems;
        }
        private set
        {
            isToolsPanelVisible.Value = _clickedItems.Count > 0;
            _clickedItems = value;
            clickedItemsSet = new HashSet<InteractableObjectHolder>(_clickedItems);
            OnClickedItemsSets();
        }
    }

    /// <summary>
    /// Reads through the clickedItems getter, so each check also refreshes the tools-panel flag.
    /// </summary>
    private bool NoClickedItems => clickedItems.Count == 0;

    /// <summary>
    /// Last synced position, Euler angles and local scale for each selected holder that has no
    /// selected ancestor. SyncLocations compares the live transforms against these values.
    /// </summary>
    private Dictionary<InteractableObjectHolder, (Vector3, Vector3, Vector3)>
        interactableObjectsToSync = new Dictionary<InteractableObjectHolder, (Vector3, Vector3, Vector3)>();

    /// <summary>
    /// Copy of the parts passed to IsolateSelectedParts. ShowAllParts shows exactly these again
    /// when the scene is in part-isolation mode, then clears the list.
    /// </summary>
    public List<InteractableObjectHolder> isolatedParts = new List<InteractableObjectHolder>();

    /// <summary>
    /// True while either selection modifier key is held and selection is allowed.
    /// </summary>
    public bool CanHighlightOnHoverOnPartsCatalog => IsAdditiveClick() || IsNoneAdditiveClick;

    /// <summary>
    /// GameobjectGUID of each selected part, in selection order.
    /// </summary>
    public IEnumerable<string> Identifiers => clickedItems.Select(item => item.interactable.ObjectData.GameobjectGUID);

    /// <summary>
    /// Allowed only for a single selected holder that is not a group parent and has at least one
    /// child.
    /// </summary>
    private bool CanGoToChildren => clickedItems.Count == 1 && !clickedItems[0].IsGroupParent &&
                                    clickedItems[0].InteractableObjectChildren.Count > 0;

    private bool CanGoToParent => itemsParent != null;

    /// <summary>
    /// Each assignment is passed on to the scene objects list manager when one exists, so both
    /// sides agree on the editing state.
    /// </summary>
    public bool IsEditingPartsCatalog
    {
        get => _isEditingPartsCatalog;
        set
        {
            _isEditingPartsCatalog = value;
            if (SceneObjectsListManager.Instance != null)
            {
                SceneObjectsListManager.Instance.SetEditingState(value);
            }
        }
    }

    #region Mouse Logic

    /// <summary>
    /// Becomes true once the held left button has moved more than dragThreshold from where it was
    /// pressed. It is reset on the next press.
    /// </summary>
    [Header("Mouse Logic")] private bool _isDragging;
    /// <summary>
    /// Distance in screen pixels. For a press at (100,100), the position (103,104) is 5 away, which
    /// is not above 5 and so not a drag. The position (104,104) is about 5.66 away and counts as a
    /// drag.
    /// </summary>
    public float dragThreshold = 5f;
    /// <summary>
    /// True only on the frame the left button is released after a drag, because IsMouseDragged
    /// reports the drag only on the button-up frame. On that frame selection clicks are ignored.
    /// </summary>
    private bool isLeftClickDragged = false;
    /// <summary>
    /// True only on the frame the right button is released after the mouse moved at all since the
    /// press.
    /// </summary>
    private bool isRightClickDragged = false;
    /// <summary>
    /// Screen position of the last right-button press.
    /// </summary>
    private Vector2 mouseIntiPos;

    #endregion

    #region UI

    [Header("UI")]
    [SerializeField]
    private GameObject selectionPopupPrefab;
    [SerializeField] private FrontlineText selectionPopupText;

    #endregion

    #region Scriptable Variables

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isPartsListOpen;
    [SerializeField] public ScriptableVariable<bool> isXrayOn;

    [SerializeField] private ScriptableVariable<bool> isFocusedOnPartsList;
    [SerializeField] private ScriptableVariable<bool> supportPartsListVariable;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isEditingWaypoint;
    [SerializeField] private ScriptableVariable<bool> isCameraZooming;
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    [SerializeField] private ScriptableVariable<bool> isSlicerOn;
    [SerializeField] private ScriptableVariable<bool> isArOpen;
    [SerializeField] private ScriptableVariable<bool> isAnimationBuilderOpen;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;
    [SerializeField] private ScriptableVariable<Color> selectionColor;

    /// <summary>
    /// Written by the clickedItems getter on every read.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isToolsPanelVisible;

    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isCameraInRightPosition;
    [SerializeField] private ScriptableVariable<bool> isEditingProcedureAnimation;

    [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
    [SerializeField] private ScriptableVariable<bool> isXrayPaused;
    [SerializeField] private ScriptableVariable<SELVEVIK.Data.Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<bool> wasDigitalTwinModified;
    [SerializeField] private ScriptableVariable<bool> supportDigitalTwinCreation;
    
    /// <summary>
    /// Any non-null value clears the part selection, so a scene object and parts are never selected
    /// together through this path.
    /// </summary>
    [SerializeField] private ScriptableVariable<SceneObjectData> selectedSceneObject;

    #endregion

    #region Events

    [Header("Events")]
    [SerializeField] private ScriptableEventListener onResetEditedParts;
    /// <summary>
    /// Receives the selection just before ExplodeParts clears it.
    /// </summary>
    [SerializeField] private ScriptableEventInvoker<List<InteractableObjectHolder>> onExpandPartsStart;
    [SerializeField] private ScriptableEventInvoker exportPartsEvent;
    [SerializeField] private ScriptableEventInvoker duplicatePartsEvent;
    [SerializeField] private ScriptableEventInvoker deletePartsEvent;
    [SerializeField] private ScriptableEventInvoker findPartsBySimilarityEvent;
    [SerializeField] private ScriptableEventInvoker onExpandPartsEnd;
    [SerializeField] private ScriptableEventListener makeAllSolidEvent;
    [SerializeField] private ScriptableEventListener unSelectAllPartsEvent;
    [SerializeField] private ScriptableEventListener<List<string>> selectPartsEvent;

    [SerializeField] private ScriptableEventInvoker copySelectionEvent;
    [SerializeField] private ScriptableEventInvoker cutSelectionEvent;
    [SerializeField] private ScriptableEventInvoker pasteCopiedPartsEvent;
    
    #endregion

    /// <summary>
    /// Static x-ray event, declared here for other classes to subscribe to.
    /// </summary>
    public static event Action<List<InteractableObjectHolder>, bool> onXraySelectedPartsEvent;

    #region Actions

    /// <summary>
    /// Invoked with the current selection at the end of each OnPartClicked and SetSelectedParts
    /// call.
    /// </summary>
    public Action<List<InteractableObjectHolder>> OnPartsSelected;
    public Action<List<InteractableObjectHolder>> OnIsolateParts;
    public Action<List<InteractableObjectHolder>, bool> OnHideCommand;
    public Action<bool> OnSparePartsOnlyChanged;

    #endregion

    #region Mobile Interactions

    /// <summary>
    /// Touch positions recorded when a two-finger gesture starts, used to tell whether both fingers
    /// stayed still.
    /// </summary>
    private Vector2 initialTouchPosition1;
    private Vector2 initialTouchPosition2;

    #endregion

    #region Pinch and Pull Re-init

    private float minPinchPixelDistanceThreshHold = 10f;

    #endregion

    #region Mobile

    /// <summary>
    /// Makes a two-finger long press fire at most once per gesture. It also suppresses the short
    /// press when the fingers lift.
    /// </summary>
    private bool longPressTriggered = false;
    /// <summary>
    /// A two-finger hold must last at least this many milliseconds to count as a long press.
    /// </summary>
    private const double longPressTime = 300;
    /// <summary>
    /// Long-press limit in milliseconds for a one-finger touch.
    /// </summary>
    private const int longPressDuration = 400;
    /// <summary>
    /// A two-finger touch released within this many milliseconds, with no long press, counts as a
    /// short press.
    /// </summary>
    private const float twoFingersClickTime = 500f;
    /// <summary>
    /// Total finger travel in pixels beyond which a one-finger touch counts as a drag and triggers
    /// nothing.
    /// </summary>
    private const float moveThreshold = 20.0f;
    /// <summary>
    /// Fraction of the screen diagonal that each finger may move during a two-finger long press.
    /// See GetMovementThreshold for a worked value.
    /// </summary>
    private const float movementThresholdPercentage = 0.01f;
    private DateTime oneFingerDownTime;
    private DateTime twoFingersDownTime;
    private InteractableObject oneFingerDownOnObject;
    private float totalMove;
    /// <summary>
    /// True from the start of a one-finger touch until it is resolved. IsTwoFingersTouchBegin also
    /// reads it, so a second finger arriving mid-check restarts the gesture as a two-finger one.
    /// </summary>
    private bool isCheckingOneFinger;
    /// <summary>
    /// Result of the last CheckLongPressNoDragMobile run.
    /// </summary>
    private bool isMobileLongPressNoDrag;

    private bool IsOneFingerPressing => isCheckingOneFinger && Input.touches.Length != 0 &&
                                        Input.touches[0].phase != TouchPhase.Canceled;

    private bool IsOneFingerPressedLongEnough => (DateTime.Now - oneFingerDownTime).Milliseconds > longPressDuration;

    #endregion

    /// <summary>
    /// Both x-ray flags start false each time the manager wakes, whatever values the shared
    /// variables held before.
    /// </summary>
    private void Awake()
    {
        isXrayPaused.Value = false;
        isXrayOn.Value = false;
        SetHighlightColor();
        // A fully clear colour is treated as unset and replaced with the palette-based highlight
        // colour.
        if (selectionColor.Value == Color.clear)
        {
            selectionColor.Value = highlightedColor;
        }

        // Applies the current colour once before subscribing, so an existing selection is
        // highlighted straight away.
        OnSelectionColorChanged(selectionColor.Value);
        selectionColor.OnValueChanged += OnSelectionColorChanged;
        selectedSceneObject.OnValueChanged += OnSelectedSceneObjectChanged;

        // Only the first instance registers itself, resets the collections and wires the menu,
        // variable and event callbacks.
        if (instance == null)
        {
            instance = this;
            // Assigned through the property setter, so the lookup set and sync snapshot are
            // rebuilt with the list.
            clickedItems = new List<InteractableObjectHolder>();
            XrayedObjects = new List<InteractableObjectHolder>();
            currentlyHiddenHolders = new HashSet<InteractableObjectHolder>();
            currentlyIsolatedParts = new List<InteractableObjectHolder>();
            isolatedParts = new List<InteractableObjectHolder>();

            rightClickMenu.onShowInPartsCatalog += ShowSelectedInPartsList;

            // Hide and isolate run their commands with no arguments. The menu itself only raises
            // these callbacks.
            rightClickMenu.onHide += () => { new HidePartsCommand().Execute(); };
            rightClickMenu.onIsolate += () => { new HideUnselectedCommand().Execute(); };

            // The lambda reads clickedItems when the menu fires, so the command receives the
            // selection at that moment.
            rightClickMenu.onXray += () => new XRayPartsCommand(clickedItems, isXrayOn).Execute();

            // Opening the parts list reveals the current selection in it.
            isPartsListOpen.OnValueChanged += ShowSelectInPartsList;
            isVirtualRoomOpen.OnValueChanged += OnVirtualRoomOpen;
            makeAllSolidEvent += UnxrayAllPartStored;
            rightClickMenu.onGoToParent += () =>
            {
                if (CanGoToParent)
                {
                    new GoToParentCommand().Execute();
                }
            };
            // Metadata can be shown only when exactly one part is selected.
            rightClickMenu.OnShowMetaData += () =>
            {
                if (clickedItems != null && clickedItems.Count == 1)
                {
                    InteractableObject.InteractibleObjectData objectData =
                        clickedItems[0].ThisInteractableObject;
                    if (objectData != null)
                    {
                        MetaDataViewer.ShowMetaDataViewer(objectData, true);
                    }
                }
            };
            // Undo and redo do nothing when no undo manager exists.
            rightClickMenu.OnUndo += () =>
            {
                if (UndoRedoManager.Instance == null)
                {
                    return;
                }

                UndoRedoManager.Instance.Undo();
            };
            rightClickMenu.OnRedo += () =>
            {
                if (UndoRedoManager.Instance == null)
                {
                    return;
                }

                UndoRedoManager.Instance.Redo();
            };

            isXrayPaused.Connect(this, OnXrayPausedChanged);
            unSelectAllPartsEvent += UnselectAllParts;
            selectPartsEvent.Connect(this, SetSelectedParts);
            // Opening or closing the digital twin editor sets the parts-catalog editing flag to
            // the same state.
            isDigitalTwinEditorOpen.Connect<bool>(this, (state) =>
            {
                isEditingPartsCatalog.Value = state;
            });
        }
        else
        {
            Debug.LogError("Duplicate singleton");
        }

        // Every instance builds its own context menu and subscribes to hover changes, including
        // one that lost the singleton check.
        InitContextMenuItems();

        InteractableObject.onHoveredObjectChanged += OnHoverChanged;
    }

    /// <summary>
    /// A scene object being selected clears all selected parts. A null value leaves the part
    /// selection as it is.
    /// </summary>
    private void OnSelectedSceneObjectChanged(SceneObjectData selectedSceneObjectData)
    {

        if (selectedSceneObjectData != null)
        {
            UnselectAllParts();
        }
    }

    /// <summary>
    /// Initializes highlightedColor
    /// </summary>
    private void SetHighlightColor()
    {
        // Takes the palette colour's RGB and fixes alpha at 0.2. Awake may later replace this with
        // selectionColor.
        highlightedColor = new Color(GetColorPaletteItem(ColorPalette.Type.SelectionHighlightingClipper).Normal.Color.r, GetColorPaletteItem(ColorPalette.Type.SelectionHighlightingClipper).Normal.Color.g, GetColorPaletteItem(ColorPalette.Type.SelectionHighlightingClipper).Normal.Color.b, 0.2f);
    }

    /// <summary>
    /// Re-highlights every selected part in the new colour. With nothing selected, only the stored
    /// colour changes.
    /// </summary>
    private void OnSelectionColorChanged(Color color)
    {
        highlightedColor = color;
        if (clickedItems == null)
        {
            return;
        }

        if (clickedItems.Count > 0)
        {
            HighlightItems(clickedItems);
        }
    }

    /// <summary>
    /// By default uses the XRHighlight implementation with material data copied and alpha 1. Unless
    /// given explicitly, the colour and the separate alpha argument come from selectionColor.
    /// </summary>
    private void HighlightItems(IEnumerable<InteractableObjectHolder> items, HighlightOptions options = null, Color? color = null, float? alpha = null)
    {

        options ??= new HighlightOptions()
            {
                implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.XRHighlight,
                copyMaterialData = true,
                alpha = 1f
            };

        HighlightManager.Instance.HighlightObjects(items.Select(item=> item.GameObjectRef).ToList(), options, color ?? selectionColor.Value,
            alpha ?? selectionColor.Value.a);
    }
    
    /// <summary>
    /// Public entry for highlighting holders with the default selection look.
    /// </summary>
    public void HighLightParts(IEnumerable<InteractableObjectHolder> items)
    {
        HighlightItems(items);
    }

    /// <summary>
    /// Any change of the virtual room state, opening or closing, resets the edited parts.
    /// </summary>
    private void OnVirtualRoomOpen(bool state)
    {
        ResetEditedParts();
    }

    /// <summary>
    /// The start event receives the selection before it is cleared, so listeners still see which
    /// parts to explode.
    /// </summary>
    private void ExplodeParts()
    {
        onExpandPartsStart.Invoke(clickedItems);
        DoUnselectAllParts();
    }

    /// <summary>
    /// Runs only when the list was opened and something is selected.
    /// </summary>
    private void ShowSelectInPartsList(bool val)
    {
        if (clickedItems.Count > 0 & val)
        {
            ShowSelectedInPartsList();
        }
    }

    /// <summary>
    /// Installs this manager's highlight material only when the XR manager has none yet. The list
    /// subscription waits until the scene objects list manager exists.
    /// </summary>
    private void Start()
    {
        if (RuntimeXrManager.Instance.XRHighlightMaterial == null)
        {
            RuntimeXrManager.Instance.XRHighlightMaterial = HighlightMaterial;
            RuntimeXrManager.Instance.SetXRHighlightMaterial();
        }
        SELVEVIK.Tools.Functions.instance.ExecuteByCondition(() => SceneObjectsListManager.Instance != null, () =>
        {
            SceneObjectsListManager.Instance.OnSearchCleared += ShowSelectedInPartsList;
        });
        onResetEditedParts += ResetEditedParts;
    }

    /// <summary>
    /// Setting the static events to null drops every subscriber, not only this instance's handlers.
    /// </summary>
    private void OnDestroy()
    {
        InteractableObject.onHoveredObjectChanged -= OnHoverChanged;
        OnShowAll = null;
        OnMakeAllSolid = null;
        onResetEditedParts -= ResetEditedParts;
        if (SceneObjectsListManager.Instance != null)
        {
            SceneObjectsListManager.Instance.OnSearchCleared -= ShowSelectedInPartsList;
        }

        isPartsListOpen.OnValueChanged -= ShowSelectInPartsList;
        isVirtualRoomOpen.OnValueChanged -= OnVirtualRoomOpen;
        selectedSceneObject.OnValueChanged -= OnSelectedSceneObjectChanged;

        makeAllSolidEvent -= UnxrayAllPartStored;
        unSelectAllPartsEvent -= UnselectAllParts;
    }

    /// <summary>
    /// Runs ResetPartsCommand, which is also the handler for onResetEditedParts and for virtual
    /// room changes.
    /// </summary>
    private void ResetEditedParts()
    {
        new ResetPartsCommand().Execute();
    }

    /// <summary>
    /// A hovered row in the parts list takes priority over a hovered scene object. With neither
    /// hovered, clicking is not allowed.
    /// </summary>
    bool CanClickOnPart(bool isRightClicked)
    {
        if (SceneObjectListItem.CurrentHoveredItem != null)
        {
            return CanClickOnPart(isRightClicked, SceneObjectListItem.CurrentHoveredItem.InteractableObjectHolderRef);
        }

        return InteractableObject.currentHoveredObject != null && CanClickOnPart(isRightClicked, InteractableObject.currentHoveredObject.HolderRef);
    }

    /// <summary>
    /// Right clicks are refused on a part that is already the single selection, so the menu opens
    /// on the existing selection. With the toggle key held they are also allowed when several parts
    /// are selected. Left clicks are refused only for parts that the parts catalog data marks as
    /// not displayed.
    /// </summary>
    bool CanClickOnPart(bool isRightClicked, InteractableObjectHolder holder)
    {
        if (holder == null)
        {
            return false;
        }
        // With selection {A}, a right click on A returns false with or without the toggle key.
        // With {A,B} and the toggle key held, it returns true.
        if (isRightClicked)
        {
            if (IsNoneAdditiveClick)
            {
                return clickedItems.Count > 1 || !clickedItems.Contains(holder);
            }
            else
            {
                return !clickedItems.Contains(holder);
            }
        }

        // The left click is allowed when there is no list manager, for a CAD list, while the
        // catalog is being edited, when there is no catalog data, or when the part has no catalog
        // entry. Otherwise its entry's visibility must be Displayed.
        return SceneObjectsListManager.Instance == null
               || PartsCatalogLists.IsCADList
               || SceneObjectsListManager.Instance.IsEditingPartsCatalog
               || PartsCatalogLists.DataCollection == null
               || !PartsCatalogLists.DataCollection.ContainsKey(holder.interactable.ObjectData.GameobjectGUID)
               || holder.interactable != null && PartsCatalogLists.DataCollection[holder.interactable.ObjectData.GameobjectGUID]?.ViewData.Visibility ==
               PartsCatalogViewData.VisibilityType.Displayed;
    }

    /// <summary>
    /// Acts only when the new pause value matches isXrayOn. Pausing while x-ray is on snapshots the
    /// x-rayed parts and clears them, which also turns isXrayOn off. Unpausing then finds both
    /// values false and replays the snapshot.
    /// </summary>
    private void OnXrayPausedChanged(bool value)
    {
        if (value != isXrayOn.Value)
        {
            return;
        }
        if (value)
        {
            PausedXrayedObjects = new List<InteractableObjectHolder>(XrayedObjects);
            SetXrayOffAllParts();
        }
        else
        {
            // Each snapshotted part goes back through XrayPart. isXrayOn is raised only if some
            // part actually ended up x-rayed.
            foreach (InteractableObjectHolder item in PausedXrayedObjects)
            {
                XrayPart(item);
            }
            if (XrayedObjects.Count > 0)
            {
                isXrayOn.Value = true;
            }
            PausedXrayedObjects.Clear();
        }
    }

    /// <summary>
    /// While paused, the part is only queued. A part that is already x-rayed is ignored. Otherwise
    /// the part's XRHighlight is reset and given its own instantiated copy of the x-ray material,
    /// so material changes on one part do not reach the others.
    /// </summary>
    public void XrayPart(InteractableObjectHolder item)
    {
        if (isXrayPaused.Value)
        {
            PausedXrayedObjects.Add(item);
            return;
        }
        if (XrayedObjects.Contains(item))
        {
            return;
        }
        XrayedObjects.Add(item);
        if (!isXrayOn.Value)
        {
            // Sets the flag without notifying listeners, so their handlers do not run.
            isXrayOn.SetWithoutNotify(true);
        }
        XRHighlight component;
        component = item.GameObjectRef.GetOrAddComponent<XRHighlight>();
        component.Unhighlight();
        component.IsSpecific = true;
        component.HighlighMaterialOverride = Object.Instantiate(XrayMat);
        component.Highlight(true);
    }

    /// <summary>
    /// While paused, the part is only dropped from the queue. Otherwise its XRHighlight is
    /// unhighlighted and destroyed, and the part leaves XrayedObjects.
    /// </summary>
    public void UnXrayPart(InteractableObjectHolder part)
    {
        if (isXrayPaused.Value)
        {
            PausedXrayedObjects.Remove(part);
        }
        else
        {
            XRHighlight xrayComponent;
            xrayComponent = part.GameObjectRef.GetComponent<XRHighlight>();
            if (xrayComponent != null)
            {
                xrayComponent.Unhighlight(true);
                Destroy(xrayComponent);
            }
            if (XrayedObjects.Contains(part))
            {
                XrayedObjects.Remove(part);
            }
        }
    }

    /// <summary>
    /// Wraps the x-ray in XRayPartsCommand, unlike XRaySelectedParts, which applies it directly.
    /// </summary>
    public void XRayPartsRemote(List<InteractableObjectHolder> selectedParts)
    {
        new XRayPartsCommand(selectedParts, isXrayOn).Execute();
    }

    public void XRaySelectedParts(List<InteractableObjectHolder> selectedParts)
    {
        foreach (InteractableObjectHolder item in selectedParts)
        {
            XrayPart(item);
        }
    }

    /// <summary>
    /// In an immersive room, only the host may move the camera, and only while no scene object is
    /// selected.
    /// </summary>
    public void LocateSelection(List<InteractableObjectHolder> selectedParts)
    {
        if (isImmersiveRoomOpen.Value)
        {
            if (selectedSceneObject.Value != null || isHostInImmersiveRoom.Value == false)
            {
                return;
            }
        }
        LocateSelection(selectedParts.Select(part => part.GameObjectRef.transform).ToList());
    }

    /// <summary>
    /// A null or empty list frames the main model instead.
    /// </summary>
    public void LocateSelection(List<Transform> selectedParts = null)
    {
        List<Transform> objectsGoTo = selectedParts == null || selectedParts.Count == 0 ?
            new List<Transform> { UIData.Instance.SceneData.MainModel.transform }
            : selectedParts.ToList();

        MoveToTransform(objectsGoTo);
    }

    /// <summary>
    /// Frames the union of the renderer bounds of the given transforms and all their descendants.
    /// When none of them has a renderer, the camera does not move.
    /// </summary>
    private static void MoveToTransform(List<Transform> transformsToLocate, float time = 0.5f)
    {
        if (transformsToLocate == null || transformsToLocate.Count == 0)
        {
            return;
        }

        Bounds bounds = new Bounds();
        bool boundsInitialized = false;

        foreach (Transform transform in transformsToLocate)
        {
            // Bounds starts at the origin with zero size, so the first renderer found seeds it.
            // Encapsulating into the default value would always pull the origin into the box.
            IncludeRendererBounds(transform, ref bounds, ref boundsInitialized);
        }

        if (boundsInitialized)
        {
            RuntimeSceneManager.Instance.MoveCamTopoition(bounds.center, GetZDistance(bounds), time);
        }

    }

    private static void IncludeRendererBounds(Transform transform, ref Bounds bounds, ref bool boundsInitialized)
    {
        Renderer renderer = transform.GetComponent<Renderer>();
        if (renderer != null)
        {
            if (!boundsInitialized)
            {
                bounds = renderer.bounds;
                boundsInitialized = true;
            }
            else
            {
                bounds.Encapsulate(renderer.bounds);
            }
        }

        foreach (Transform child in transform)
        {
            IncludeRendererBounds(child, ref bounds, ref boundsInitialized);
        }
    }

    /// <summary>
    /// Size (2,1,1) gives maxDimension 2. With a 60° field of view, tan 30° is about 0.577, so
    /// distance = 4/1.155 ≈ 3.46, and the result is 3.46 + 0.5×2 ≈ 4.46.
    /// </summary>
    private static float GetZDistance(Bounds bounds)
    {
        Vector3 size = bounds.max - bounds.min;
        float maxDimension = Mathf.Max(size.x, size.y, size.z);
        float radAngle = RuntimeSceneManager.Instance.MainCamera.MainCamera.fieldOfView * Mathf.Deg2Rad;
        float distance = (2 * maxDimension) / (2 * Mathf.Tan(radAngle / 2));
        return 2*distance / 2 + 0.5f * maxDimension;
    }

    /// <summary>
    /// Runs UnXRayAllPartsCommand for the given parts, unlike UnXRaySelectedParts, which removes
    /// the x-ray directly.
    /// </summary>
    public void UnXRayPartsRemote(List<InteractableObjectHolder> selectedParts)
    {
        new UnXRayAllPartsCommand(selectedParts, isXrayOn).Execute();
    }

    public void UnXRaySelectedParts(List<InteractableObjectHolder> xRayedParts)
    {
        foreach (InteractableObjectHolder item in xRayedParts)
        {
            UnXrayPart(item);
        }
    }

    /// <summary>
    /// Runs the same command with the current selection. Both the "Make all solid" menu entry and
    /// makeAllSolidEvent trigger it.
    /// </summary>
    public void UnxrayAllPartStored()
    {
        new UnXRayAllPartsCommand(clickedItems, isXrayOn).Execute();
    }

    /// <summary>
    /// While paused, nothing is visibly x-rayed, so only the queue is cleared. When the slicer is
    /// on, it is switched off first and the x-ray removal is deferred through CallInXFrames.
    /// </summary>
    public void UnxrayAllParts()
    {
        if (isXrayPaused.Value)
        {
            PausedXrayedObjects.Clear();
            return;
        }

        if (isSlicerOn.Value)
        {
            isSlicerOn.Value = false;
            Functions.instance.CallInXFrames(SetXrayOffAllParts);
        }
        else
        {
            SetXrayOffAllParts();
        }
    }

    /// <summary>
    /// Skips holders whose object is gone. The flag is written only when it is on, so listeners
    /// hear a change only when there is one. OnMakeAllSolid fires after the list is emptied.
    /// </summary>
    private void SetXrayOffAllParts()
    {
        foreach (InteractableObjectHolder item in XrayedObjects)
        {
            if (item != null && item.GameObjectRef != null)
            {
                XRHighlight xrayComponent;
                xrayComponent = item.GameObjectRef.GetComponent<XRHighlight>();
                if (xrayComponent)
                {
                    xrayComponent.Unhighlight(true);
                }
                Destroy(xrayComponent);
            }
        }
        if (isXrayOn.Value)
        {
            isXrayOn.Value = false;
        }
        XrayedObjects.Clear();
        OnMakeAllSolid?.Invoke();
    }

    /// <summary>
    /// Stores a copy of the selection, so later changes to the caller's list do not change the
    /// isolation record.
    /// </summary>
    public void IsolateSelectedParts(List<InteractableObjectHolder> selectedItems)
    {
        isolatedParts = new List<InteractableObjectHolder>(selectedItems);
        InteractableObjectHolder.IsolateMultipleHolders(selectedItems, SceneObjectsListManager.Instance);
        SceneObjectsListManager.Instance.Refresh(false, false);
    }

    public void ShowAllPartsStored()
    {
        new ShowAllCommand().Execute();
    }

    /// <summary>
    /// In part-isolation mode only the recorded isolated parts are shown again. Otherwise every
    /// scene holder is. The source is copied before the loop.
    /// </summary>
    public void ShowAllParts()
    {
        List<InteractableObjectHolder> holders = new List<InteractableObjectHolder>(RuntimeSceneManager.Instance.IsPartIso ? isolatedParts : RuntimeSceneManager.Instance.allSceneInteractableObjects);

        foreach (InteractableObjectHolder item in holders)
        {
            InteractableObjectHolder.ShowHolder(item, SceneObjectsListManager.Instance);

        }

        isolatedParts.Clear();

        SceneObjectsListManager.Instance.Refresh(false, false);
    }

    /// <summary>
    /// The parameter shadows the clickedItems property. Each holder is hidden and passed to
    /// IsolateElement with isVisible. The final OnPartClicked(null) is non-additive, so it clears
    /// the selection whenever selection is allowed.
    /// </summary>
    public void HideSelectedPart(HashSet<InteractableObjectHolder> clickedItems, bool isVisible = false)
    {
        foreach (InteractableObjectHolder item in clickedItems)
        {
            item.IsVisible = false;
            SceneObjectsListManager.Instance.IsolateElement(item, isVisible);
        }
        SceneObjectsListManager.Instance.Refresh(false, false);
        instance.OnPartClicked(null);
    }

    private void OnPartsCatalogOpen()
    {
        Functions.instance.CallInXFrames(ShowSelectedInPartsList);
    }

    /// <summary>
    /// Selection is blocked while a procedure is open (unless its animation is being edited), while
    /// editing a waypoint, while the camera zooms and while placing AR.
    /// </summary>
    private bool CanSelect()
    {
        return !(isProcedureOpen.Value && !isEditingProcedureAnimation.Value)
               && !isEditingWaypoint.Value
               && !isCameraZooming.Value
               && !isPlacingAr.Value;
    }

    /// <summary>
    /// Exploding needs no AR, procedure, animation builder, catalog editing or virtual room, plus
    /// at least one selected part that IsClickedPartHasChildren accepts.
    /// </summary>
    private bool CanExplodeParts()
    {
        return !isArOpen.Value
               && !isProcedureOpen.Value
               && !isAnimationBuilderOpen.Value
               && !isEditingPartsCatalog.Value
               && !isVirtualRoomOpen.Value
               && !NoClickedItems && IsClickedPartHasChildren();
    }

    /// <summary>
    /// With two or more parts selected this is true without checking children. A single part needs
    /// at least one child transform.
    /// </summary>
    private bool IsClickedPartHasChildren()
    {
        if (clickedItems.Count > 1)
        {
            return true;
        }

        return clickedItems.Count > 0 && clickedItems.Any(item => item.GameObjectRef.transform.childCount > 0);
    }

    /// <summary>
    /// Clears the previous hover highlight. It then highlights the new hover target only while a
    /// selection modifier key is held, which shows what a click would add.
    /// </summary>
    private void OnHoverChanged(InteractableObject hovered)
    {
        if (!CanHighlightHoveredPart())
        {
            return;
        }
        UnhighlightLatsHighlightedPart();

        if (hovered)
        {
            if (IsAdditiveClick() || IsNoneAdditiveClick)
            {
                HighlightPartOnHover(hovered);
                // A selected target is not remembered, so the next hover change cannot unhighlight
                // a selected part.
                lastHoveredObject = IsSelected(hovered) ? null : hovered;
            }
        }

        if (!highLightOnHover && !isItHoverOnPartsCatalog)
        {
            return;
        }

        if (currHoverHighlight != null)
        {
            if (!IsSelected(currHoverHighlight))
            {
                HighlightManager.Instance.UnHighlightObject(currHoverHighlight.gameObject);
            }
        }
    }

    /// <summary>
    /// Selected parts and their child objects keep their selection highlight and are skipped.
    /// </summary>
    private void HighlightPartOnHover(InteractableObject hovered)
    {
        if (hovered == null || IsSelected(hovered))
        {
            return;
        }
        HighlightManager.Instance.HighlightObject(hovered.gameObject, highlightedColor,
            new HighlightOptions()
            {
                implementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.XRHighlight,
                copyMaterialData = true,
                alpha = 1f
            }, selectionColor.Value.a, true);
    }

    private void UnhighlightLatsHighlightedPart()
    {
        if (lastHoveredObject != null)
        {
            if (!IsSelected(lastHoveredObject))
            {
                HighlightManager.Instance.UnHighlightObject(lastHoveredObject.gameObject);
            }
        }
    }

    /// <summary>
    /// Walks up from the object's transform, so any child object of a selected holder also counts
    /// as selected. The cost is the selection size times the hierarchy depth.
    /// </summary>
    private bool IsSelected(InteractableObject obj)
    {
        foreach (InteractableObjectHolder item in clickedItems)
        {
            for (Transform t = obj.gameObject.transform; t != null; t = t.parent)
            {
                if (t.gameObject == item.GameObjectRef)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True only when exactly one part was selected before the click and the clicked part is in the
    /// selection.
    /// </summary>
    private bool NeedToUnselectPart(bool clickedItemsContainsPart, HashSet<InteractableObjectHolder> prevClickedItems)
    {
        return prevClickedItems.Count == 1 && clickedItemsContainsPart;
    }

    /// <summary>
    /// Does nothing while selection is blocked or for an immersive-room guest. The previous
    /// selection is copied first, so deferred highlighting can compare old and new.
    /// </summary>
    public void OnPartClicked(InteractableObjectHolder clickedPart, bool additive = false,
        bool clickInPartsList = false, bool updateUI = true, bool showSparePartsOnly = false, bool isMultiSelect = false)
    {
        if (!CanSelect()|| IsGuestInImmersiveRoom())
        {
            return;
        }

        HashSet<InteractableObjectHolder> prevClickedItems = new HashSet<InteractableObjectHolder>(clickedItems);

        // Shift-style range selection in the catalog spans from the first selected item to the
        // clicked one, adding only new items. It applies only when an item is already selected.
        if (isMultiSelect && isItHoverOnPartsCatalog && clickedItems.Count > 0)
        {
            List<InteractableObjectHolder> objRange = SceneObjectsListManager.Instance.GetRange(clickedItems[0], clickedPart);
            if (objRange == null)
            {
                return;
            }
            foreach (InteractableObjectHolder item in objRange)
            {
                if (!clickedItemsSet.Contains(item))
                {
                    AddClickedItem(item);
                }
            }
        }
        else
        {
            // Whether the part was selected must be read before the non-additive clear below
            // empties the list.
            bool clickedItemsContainsPart = clickedItems.Contains(clickedPart);

            if (!additive)
            {
                ClearClickedItems();
            }

            // Keeps only spare parts among those still selected. After a non-additive clear the
            // list is already empty, so this matters only for additive clicks.
            if (showSparePartsOnly)
            {
                for (int i = clickedItems.Count - 1; i >= 0; i--)
                {
                    InteractableObjectHolder item = clickedItems[i];
                    if (!item.IsSparePart)
                    {
                        clickedItems.Remove(item);
                        clickedItemsSet.Remove(item);
                    }
                }
                OnClickedItemsSets();
            }

            // Re-adds the part if it was the only selection, so the toggle below removes it.
            // Clicking the sole selected part A: clear, re-add A, toggle removes A, and nothing is
            // selected. With {A,B}, a non-additive click on A clears, skips the re-add, and the
            // toggle adds A.
            if (clickedItemsContainsPart && NeedToUnselectPart(clickedItemsContainsPart, prevClickedItems))
            {
                AddClickedItemToList(clickedPart);
            }


            // The condition holds whenever clickedPart is non-null. The part is then toggled:
            // added when no selected part shares its interactable, removed otherwise.
            if ((IsAdditiveClick() || IsNoneAdditiveClick) && !isItHoverOnPartsCatalog && clickedPart != null ||
                clickedPart != null)
            {
                if (clickedItems.All(part => part.interactable != clickedPart.interactable))
                {
                    AddClickedItemToList(clickedPart);
                }
                else
                {
                    // Assigning through the setter rebuilds the lookup set and the sync snapshot
                    // without the removed part.
                    clickedItems = clickedItems.Where(part => part.interactable != clickedPart.interactable).ToList();
                }
            }
        }
        
        // A null clickedPart marks a background click.
        if (updateUI)
            UpdateUI(clickedPart == null);

        // A click that came from the list does not scroll the list to the part. With the
        // spare-parts filter on, only spare parts are revealed.
        if (IsPartslistOpen() && clickedPart != null)
        {
            if (clickedPart.IsSparePart || !showSparePartsOnly)
            {
                ShowSelectedInPartsList(prevClickedItems, !clickInPartsList);
            }
        }

        OnPartsSelected?.Invoke(clickedItems);
        // The lambda reads clickedItems when it runs, so highlights follow the selection as it
        // stands a few frames later.
        Functions.instance.CallInXFrames(() => UpdateHighlights(prevClickedItems, clickedItems));

        UpdateGizmosToolsSelection();
    }

    /// <summary>
    /// Converts the ids through InteractableObjectHolder.Get and then selects the resulting
    /// holders.
    /// </summary>
    public void SetSelectedParts(List<string> ids) => SetSelectedParts(ids.Bind(InteractableObjectHolder.Get).ToList());

    /// <summary>
    /// A null or empty list clears the selection. Otherwise the given list object itself becomes
    /// the selection list, so the caller should not change it afterwards.
    /// </summary>
    public void SetSelectedParts(List<InteractableObjectHolder> selectedParts)
    {

        if (selectedParts == null || selectedParts.Count == 0)
        {
            ClearSelectedParts();
            return;
        }
        var prevClickedItems = new HashSet<InteractableObjectHolder>(clickedItems);

        clickedItems = selectedParts;

        UpdateUI();

        if (IsPartslistOpen())
        {
            // Only the last part's hierarchy is expanded, which avoids expanding every row of a
            // large selection.
            ShowSelectedInPartsList(selectedParts, true, true);
        }

        OnPartsSelected?.Invoke(clickedItems);
        Functions.instance.CallInXFrames(() => UpdateHighlights(prevClickedItems, clickedItems, false));

        UpdateGizmosToolsSelection();
    }

    /// <summary>
    /// True only when both the parts-and-subsystems panel and the parts catalog panel report being
    /// open.
    /// </summary>
    public bool IsPartslistOpen()
    {
        return SceneRefs.instance.partsListAndSubsystems.IsOpen() && SceneRefs.instance.PartsCatalogPanel.IsPanelOpen;
    }

    public void ShowSelectedInPartsList()
    {
        ShowSelectedInPartsList(null);
    }

    /// <summary>
    /// Opens the list if closed and deselects the previous rows. Each current part is selected,
    /// additively from the second one on. Hierarchies are expanded for every part, or only for the
    /// last when scrollToObjectOnce is set. With three parts and once set, only index 2 equals
    /// Count-1.
    /// </summary>
    private void ShowSelectedInPartsList(IEnumerable<InteractableObjectHolder> prevClickedItems, bool scrollToObject = true, bool scrollToObjectOnce = false)
    {
        if (!isPartsListOpen.Value)
        {
            OpenPartsList();
        }

        bool firstItem = true;
        InteractableObjectHolder objectToScrollTo = null;
        
        int clickedIndex;
        if (prevClickedItems != null)
        {
            foreach (InteractableObjectHolder item in prevClickedItems)
            {
                SceneObjectsListManager.Instance.SelectItem(item, false);
            }
        }

        clickedIndex = 0;

        foreach (InteractableObjectHolder item in clickedItems)
        {
            SceneObjectsListManager.Instance.SelectItem(item, true, !firstItem);

            var scrollToItem = scrollToObject && (!scrollToObjectOnce || clickedIndex == clickedItems.Count - 1);
            clickedIndex += 1;

            if (scrollToItem)
            {
                SceneObjectsListManager.Instance.OpenHierarchyToItem(item);
            }

            if (firstItem)
            {
                objectToScrollTo = item;
            }
            firstItem = false;
        }

        SceneObjectsListManager.Instance.RetrieveDataAndUpdate();

        // Scrolling to the first selected row and the soft refresh are deferred through
        // CallInXFrames, after the list data update above.
        Functions.instance.CallInXFrames(() =>
        {
            if (scrollToObject)
            {
                if (objectToScrollTo != null)
                    SceneObjectsListManager.Instance.ScrollToItem(objectToScrollTo);
            }
            SceneObjectsListManager.Instance.RefreshSoft(true);
        });
    }

    private void OpenPartsList()
    {
        isPartsListOpen.Value = true;
    }

    /// <summary>
    /// Non-additive click on the computed parent. A null parent clears the selection.
    /// </summary>
    public void GoToParent()
    {
        OnPartClicked(itemsParent);
    }

    /// <summary>
    /// Selects the holder of the first child. Callers check CanGoToChildren first, so index 0
    /// exists.
    /// </summary>
    public void GoToChild()
    {
        OnPartClicked(clickedItems[0].InteractableObjectChildren[0].ParentHolder);
    }

    /// <summary>
    /// Works only with one selected part. Moves one step forward, or back when prev is set, among
    /// the children of the nearest ancestor with more than one child. The index is wrapped with
    /// CyclicMod over that child count.
    /// </summary>
    public void GoToSibling(bool prev = false)
    {
        if (clickedItems.Count == 1)
        {
            (InteractableObjectHolder parentHolder, int itemToSelectIdx) = GetFirstParentWithMoreThanOneChild(clickedItems[0]);

            if (parentHolder != null && itemToSelectIdx >= 0)
            {
                itemToSelectIdx += prev ? -1 : 1;
                itemToSelectIdx = itemToSelectIdx.CyclicMod(parentHolder.InteractableObjectChildren.Count);
                OnPartClicked(parentHolder.InteractableObjectChildren[itemToSelectIdx].ParentHolder);
            }

        }
    }
    /// <summary>
    /// Climbs the parent chain past levels with exactly one child and returns the first level with
    /// more than one child, with the climbed-from holder's index among its children. It returns
    /// (null, 0) when the chain runs out. IndexOf gives -1 when the holder is not among the
    /// children, which GoToSibling treats as no sibling.
    /// </summary>
    private (InteractableObjectHolder, int) GetFirstParentWithMoreThanOneChild(InteractableObjectHolder child)
    {
        var parentHolder = child.parent;
        var iterIndex = 0;
        if (parentHolder == null)
        {
            return (null, iterIndex);
        }
        parentHolder = parentHolder.ParentHolder;
        while (parentHolder != null && parentHolder.InteractableObjectChildren.Count == 1)
        {
            child = parentHolder;
            parentHolder = child.parent;
        }
        
        if (parentHolder == null)
        {
            return (null, iterIndex);
        }
        
        parentHolder = parentHolder.ParentHolder;

        if (parentHolder != null && parentHolder.InteractableObjectChildren.Count > 1)
        {
            iterIndex = parentHolder.InteractableObjectChildren.IndexOf(child);
        }

        return (parentHolder, iterIndex);
    }


    /// <summary>
    /// One part shows its display name. Any other count shows the count, for example "3 parts
    /// selected" or "0 parts selected".
    /// </summary>
    private void UpdateUI(bool backgroundClicked = false)
    {
        if (clickedItems.Count == 1)
        {
            rightClickMenu.SetTitleText(clickedItems[0].GetDisplayName());
        }
        else
        {
            rightClickMenu.SetTitleText($"{clickedItems.Count} parts selected");
        }

        UpdateGoToParent();
    }

    /// <summary>
    /// Highlights only the newly added parts. UnHighlight filters out parts still selected, so
    /// parts kept across the change are never touched.
    /// </summary>
    private void UpdateHighlights(HashSet<InteractableObjectHolder> prevClickedItems,
        List<InteractableObjectHolder> clickedItems, bool notify = true)
    {
        HighlightItems(clickedItems.Where(item => !prevClickedItems.Contains(item)));
        UnHighlight(prevClickedItems.ToList());

        if (SceneObjectsListManager.Instance != null)
            SceneObjectsListManager.Instance.RefreshSoft(true);
    }

    /// <summary>
    /// Unless unhighlightClickedItems is set, parts still in the selection are left alone. Every
    /// part that is unhighlighted also loses its IsSelectedForShowInPartsList flag.
    /// </summary>
    public void UnHighlight(List<InteractableObjectHolder> items, bool unhighlightClickedItems = false)
    {
        List<InteractableObjectHolder> itemsToUnhighlight = unhighlightClickedItems ? items :
            items.Where(item => !clickedItemsSet.Contains(item)).ToList();

        HighlightManager.Instance.UnHighlightObjects(itemsToUnhighlight.Select(item => item.GameObjectRef).ToList());

        foreach (InteractableObjectHolder item in itemsToUnhighlight)
        {
            item.IsSelectedForShowInPartsList = false;
        }
    }

    /// <summary>
    /// One part gives its direct parent. Several parts give their shared nearest multi-child
    /// ancestor, or null as soon as two differ. The menu button state is set only on the multi-part
    /// path, since the earlier returns skip it.
    /// </summary>
    private void UpdateGoToParent()
    {
        itemsParent = null;

        if (clickedItems == null || NoClickedItems)
        {
            return;
        }

        if (clickedItems.Count == 1)
        {
            itemsParent = clickedItems[0].parent;
            return;
        }

        foreach (InteractableObjectHolder item in clickedItems)
        {
            if (itemsParent == null)
            {
                itemsParent = GetFirstParentWithMoreThanOneChild(item).Item1;
            }
            else
            {
                InteractableObjectHolder itemParent = GetFirstParentWithMoreThanOneChild(item).Item1;
                if (itemsParent != itemParent)
                {
                    itemsParent = null;
                    break;
                }
            }
        }

        rightClickMenu.EnableGoToParent(itemsParent != null);
    }

    #region Keyboard Input
    
    /// <summary>
    /// True while the toggle key is held and selection is allowed. Callers treat it as a
    /// non-additive selection click.
    /// </summary>
    private bool IsNoneAdditiveClick => CanSelect() && HotkeyManager.IsKey(HotKey.SelectAdditiveToggle);

    private bool isInSelectionMode => IsAdditiveClick() || IsNoneAdditiveClick;

    /// <summary>
    /// Guests never see the popup. The popup follows selection mode each frame. Releasing either
    /// modifier key restores the normal cursor, and the selection cursor is shown while one is
    /// held.
    /// </summary>
    private void ToggleSelectionPopup()
    {
        if (IsGuestInImmersiveRoom())
        {
            return;
        }
        selectionPopupPrefab.SetActive(isInSelectionMode);
        if (HotkeyManager.IsKeyUp(HotKey.SelectPartAdditive) || HotkeyManager.IsKeyUp(HotKey.SelectAdditiveToggle))
        {
            CursorUtils.SetCursorToNormal();
            return;
        }

        if (!isInSelectionMode)
        {
            return;
        }

        CursorUtils.SetCursorToSelection();
    }

    //Actually it's not additive click, it's CTRL click
    private bool IsAdditiveClick()
    {
        // Returns false on the frame a left drag ends, so releasing after a camera drag never
        // selects.
        if (isLeftClickDragged || !CanSelect())
        {
            return false;
        }

        return HotkeyManager.IsKey(HotKey.SelectPartAdditive);
    }

    /// <summary>
    /// True when the camera is not in its expected position or selection is blocked. No UI hit test
    /// happens here.
    /// </summary>
    private bool IsMouseBlockedByUI => !isCameraInRightPosition.Value || !CanSelect();

    /// <summary>
    /// Same condition as IsMouseBlockedByUI, used on the touch paths.
    /// </summary>
    private bool IsOutsideOfAllowedMobileInputArea => !isCameraInRightPosition.Value || !CanSelect();

    private void Update()
    {
        // The drag flags are computed first because CheckMouseInput and IsAdditiveClick read them
        // in the same frame.
        SetIsRightMouseDrag();
        SetIsLeftMouseDragged();

        CheckMouseInput(isRightClickDragged, IsMouseBlockedByUI);

        ToggleSelectionPopup();

        CheckHotKeys();

        SyncImmersiveRoom();
    }

    #region Sync Immersive Room

    /// <summary>
    /// With a 0.05 s tick, transforms are compared at most 20 times per second.
    /// </summary>
    private float lastSyncTime;
    private const float syncTickTime = 0.05f;

    /// <summary>
    /// Synchronize the locations of the clickedItems at constant intervals which works on mobile
    /// </summary>
    private void SyncImmersiveRoom()
    {
        // Immersive-room guests skip the sync entirely.
        if (isImmersiveRoomOpen.Value && isHostInImmersiveRoom.Value == false)
        {
            return;
        }
        if (Time.time - lastSyncTime < syncTickTime)
        {
            return;
        }
        lastSyncTime = Time.time;
        SyncLocations();
    }

    private List<InteractableObjectHolder> changedItems = new List<InteractableObjectHolder>();

    /// <summary>
    /// Calls SyncTransform(false) for each tracked holder whose position, rotation or scale differs
    /// from its snapshot, then records the new values. The snapshots are written after the loop, so
    /// the dictionary is not changed while it is being enumerated.
    /// </summary>
    private void SyncLocations()
    {
        changedItems.Clear();
        
        foreach (var kvp in interactableObjectsToSync)
        {
            // Entries whose game object is gone are skipped and keep their old snapshot.
            if (!kvp.Key.GameObjectRef.IsNull())
            {
                if (kvp.Key.GameObjectRef.transform.position != kvp.Value.Item1 || 
                    kvp.Key.GameObjectRef.transform.eulerAngles != kvp.Value.Item2 || 
                    kvp.Key.GameObjectRef.transform.localScale != kvp.Value.Item3)
                {
                    kvp.Key.interactable.SyncTransform(false);
                    changedItems.Add(kvp.Key);
                }
            }
        }

        foreach(var changedItem in changedItems)
        {
            interactableObjectsToSync[changedItem] = (changedItem.GameObjectRef.transform.position,
                changedItem.GameObjectRef.transform.eulerAngles,
                changedItem.GameObjectRef.transform.localScale);
        }
    }

    #endregion

    /// <summary>
    /// The flag is cleared every frame and set only on the release frame. Any movement above
    /// Mathf.Epsilon between press and release counts as a drag.
    /// </summary>
    private void SetIsRightMouseDrag()
    {
        isRightClickDragged = false;
        if (IsRightClick())
        {
            mouseIntiPos = Input.mousePosition;
        }
        else if (IsRightClickUp())
        {
            float diff = Vector2.Distance(mouseIntiPos, Input.mousePosition);
            isRightClickDragged = diff > Mathf.Epsilon;
        }
    }

    /// <summary>
    /// The flag simply mirrors IsMouseDragged for this frame.
    /// </summary>
    private void SetIsLeftMouseDragged()
    {
        if (IsMouseDragged())
        {
            isLeftClickDragged = true;
        }
        else if (!IsMouseDragged())
        {
            isLeftClickDragged = false;
        }
    }

    /// <summary>
    /// A press records the origin, and holding marks a drag once the distance exceeds
    /// dragThreshold. The stored result is reported only on the release frame; every other frame
    /// returns false.
    /// </summary>
    private bool IsMouseDragged()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _initialMousePosition = Input.mousePosition;
            _isDragging = false;
        }
        else if (Input.GetMouseButton(0))
        {
            float distance = Vector3.Distance(Input.mousePosition, _initialMousePosition);
            if (distance > dragThreshold)
            {
                _isDragging = true;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            return _isDragging;
        }

        return false;
    }

    /// <summary>
    /// Ignores input during a procedure (unless its animation is edited) and for guests. Left
    /// clicks count only with a modifier key: the additive key gives an additive click, the toggle
    /// key a non-additive one. A right press starts the no-drag check coroutine.
    /// </summary>
    private void CheckMouseInput(bool _isRightClickDragged, bool mouseBlockedByUI)
    {
        if (isProcedureOpen.Value && !isEditingProcedureAnimation.Value || IsGuestInImmersiveRoom())
        {
            return;
        }

        bool isAdditive = IsAdditiveClick();

        bool isLeftMouseClickStart = isAdditive && IsLeftClick();
        bool isRightMouseClickStart = IsRightClick();
        bool isRightMouseClickEnd = IsRightClickUp();
        bool isLeftMouseClickStartNoneAdditive = IsNoneAdditiveClick && IsLeftClick();


        // A right release passes this filter but leads to no action of its own, because the
        // right-press branch below needs a press.
        if (!isLeftMouseClickStart && !isLeftMouseClickStartNoneAdditive && !isRightMouseClickEnd && !isRightMouseClickStart)
        {
            return;
        }

        if (mouseBlockedByUI)
        {
            return;
        }

        // Left clicks are ignored on the frame a right drag ends.
        if (!_isRightClickDragged)
        {
            if (isLeftMouseClickStart)
            {
                OnMouseClicked(true, isRightMouseClickEnd);
                return;
            }
            else if (isLeftMouseClickStartNoneAdditive)
            {
                OnMouseClicked(false, isRightMouseClickEnd);
                return;
            }
        }

        if (isRightMouseClickStart)
        {
            if (mouseBlockedByUI)
            {
                return;
            }

            if (longPressCheckCoroutine == null)
            {
                longPressCheckCoroutine = StartCoroutine(RightClickNoDragCheck(isAdditive));
            }
        }
    }

    private bool IsGuestInImmersiveRoom()
    {
        return isImmersiveRoomOpen.Value && !isHostInImmersiveRoom.Value;
    }

    private bool CanHighlightHoveredPart()
    {
        return !IsGuestInImmersiveRoom() && !isEditingWaypoint.Value;
    }

    /// <summary>
    /// One touch is handled only inside the allowed input area. Two touches are always checked, and
    /// any other count is ignored.
    /// </summary>
    private void CheckMobileInput(bool isOutsideOfAllowedInputArea)
    {
        switch (Input.touchCount)
        {
            case 1 when !isOutsideOfAllowedInputArea:
                CheckOneFinger();
                break;
            case 2:
                CheckTwoFingers();
                break;
            default:
                return;
        }
    }
    /// <summary>
    /// Which one is shorter, longpress or click, there is ambiguity
    /// Ambiguity is checked manually by set variables accordingly
    ///
    /// For One Figner:
    /// 1. Press Begin
    /// 2. Time is checked
    /// 3. Ambiguity is checked by press end state and time
    /// 4. Short and long press are executed
    ///
    /// For Two Fingers:
    /// Precondition: Valid check on ambiguity, to execute the command once
    /// 1. Press begin
    /// 2. Time is checked
    /// 3. Actions depend on precondition on and time
    /// 4. Short and long press are executed
    /// </summary>
    private void CheckOneFinger()
    {
        // A new touch records its start time and hovered object and resets the accumulated travel.
        if (IsOneFingerTouchScreenBegin)
        {
            isCheckingOneFinger = true;
            oneFingerDownTime = DateTime.Now;
            oneFingerDownOnObject = InteractableObject.currentHoveredObject;
            totalMove = 0f;
        }
        else if (isCheckingOneFinger)
        {
            if (Input.touches[0].phase == TouchPhase.Canceled)
            {
                isCheckingOneFinger = false;
                return;
            }
            var isLongPressReached = (DateTime.Now - oneFingerDownTime).Milliseconds > longPressDuration;
            // The touch resolves on release or when the long-press test passes. Total travel above
            // moveThreshold cancels both the long and the short press.
            if (IsOneFingerTouchScreenEnded || isLongPressReached)
            {
                isCheckingOneFinger = false;
                if (totalMove > moveThreshold)
                {
                    return;
                }
                // The long-press action needs a clickable part. Otherwise a resolved touch falls
                // back to the short press.
                if (isLongPressReached && CanClickOnPart(false))
                {
                    OnMobileScreenLongPress();
                }
                else
                {
                    OnMobileShortPressOneFingers();
                }
            }
            else
            {
                // While the touch continues, travel is summed from the per-frame deltas.
                totalMove += Input.touches[0].deltaPosition.magnitude;
            }
        }
    }

    private void CheckTwoFingers()
    {
        // Cancel twoFingerTouchState tracking if there are no two fingerouch positions
        if (Input.touchCount < 2)
        {
            isCheckingOneFinger = true;
            longPressTriggered = false;
            return;
        }

        // Record start of one or second fingertouch
        if (IsTwoFingersTouchBegin())
        {
            // Recording start positions and time here also ends any one-finger check in progress.
            InitTwoFingerTouchState();
        }
        else
        {
            // Calculate press duration for the multi-touch
            double twoFingersPressDuration = (DateTime.Now - twoFingersDownTime).TotalMilliseconds;

            // Check for long press condition
            if (ShouldTriggerLongPress(twoFingersPressDuration))
            {
                // Calculate distances moved for both touches
                Vector2 currentTouchPosition1 = Input.touches[0].position;
                Vector2 currentTouchPosition2 = Input.touches[1].position;
                float distanceMoved1 = Vector2.Distance(initialTouchPosition1, currentTouchPosition1);
                float distanceMoved2 = Vector2.Distance(initialTouchPosition2, currentTouchPosition2);

                // Check if touches are static enough to be considered a long press
                if (AreTouchesStatic(distanceMoved1, distanceMoved2, GetMovementThreshold()))
                {
                    OnMobileLongPressTwoFingers();
                    longPressTriggered = true;
                }
            }

            // Handle touch end
            if (IsAnyTouchEnded())
            {
                // A long press fires after 300 ms if both fingers stayed still, so a short press
                // happens only for a release before 300 ms, or before 500 ms after too much
                // movement. A still release at 450 ms gives nothing, because the long press
                // already fired.
                if (!longPressTriggered && twoFingersPressDuration <= twoFingersClickTime)
                {
                    OnMobileShortPressTwoFingers();
                }
                longPressTriggered = false;
            }
        }
    }

    /// <summary>
    /// For a 1920×1080 screen the diagonal is about 2203 px, so each finger may move about 22 px.
    /// </summary>
    private float GetMovementThreshold()
    {
        return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) * movementThresholdPercentage;
    }

    private bool IsAnyTouchEnded()
    {
        return Input.touches[0].phase == TouchPhase.Ended || Input.touches[1].phase == TouchPhase.Ended;
    }

    private bool AreTouchesStatic(float distanceMoved1, float distanceMoved2, float threshold)
    {
        return distanceMoved1 <= threshold && distanceMoved2 <= threshold;
    }

    private bool ShouldTriggerLongPress(double twoFingersPressDuration)
    {
        return twoFingersPressDuration >= longPressTime && !longPressTriggered;
    }

    private void InitTwoFingerTouchState()
    {
        isCheckingOneFinger = false;
        twoFingersDownTime = DateTime.Now;
        longPressTriggered = false;
        initialTouchPosition1 = Input.touches[0].position;
        initialTouchPosition2 = Input.touches[1].position;
    }

    /// <summary>
    /// Also true during a one-finger check. InitTwoFingerTouchState then clears that flag, so the
    /// restart happens once.
    /// </summary>
    private bool IsTwoFingersTouchBegin()
    {
        return Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began ||
               isCheckingOneFinger;
    }

    /// <summary>
    /// Two-finger short and long presses both open the menu without changing the selection.
    /// </summary>
    private void OnMobileShortPressTwoFingers()
    {
        OnUserInput(false, true, false);
    }

    private void OnMobileLongPressTwoFingers()
    {
        OnUserInput(false, true, false);
    }

    /// <summary>
    /// The tap selects only when something is already selected and never opens the menu.
    /// </summary>
    private void OnMobileShortPressOneFingers()
    {
        OnUserInput(false, false, clickedItems.Count > 0);
    }

    /// <summary>
    /// An additive selection without the menu.
    /// </summary>
    private void OnMobileScreenLongPress()
    {
        OnUserInput(true, false);
    }

    IEnumerator CheckLongPressNoDragMobile()
    {
        // Returns at once when input is outside the allowed area. Otherwise it waits one frame,
        // then follows a single continuous touch for up to 0.6 s.
        if (IsOutsideOfAllowedMobileInputArea)
        {
            yield break;
        }

        float timeThreshold = 0.6f;
        float moveThreshold = 3f;

        float totalMove = 0f;
        float t = 0;

        yield return null;

        while (t < timeThreshold
               && Input.touchCount == 1
               && Input.touches[0].phase != TouchPhase.Ended
              )
        {
            isMobileLongPressNoDrag = false;

            totalMove += Input.touches[0].deltaPosition.magnitude;
            t += Time.deltaTime;
            yield return null;
        }

        // A long press needs the touch held for the full 0.6 s with at most 3 px of total travel,
        // plus a clickable part.
        if (t >= timeThreshold && totalMove <= moveThreshold)
        {
            isMobileLongPressNoDrag = true;

            if (CanClickOnPart(false))
            {
                OnMobileScreenLongPress();
            }
        }

        longPressCheckCoroutine = null;
    }

    IEnumerator RightClickNoDragCheck(bool isAdditive)
    {
        // Sums mouse travel over about 0.2 s of frames. With a threshold of 0, any movement at all
        // cancels the click, for example a 1 px nudge while opening the menu.
        float timeThreshold = 0.2f;
        float mouseMoveThreshold = 0;

        Vector2 prevMousePos = Input.mousePosition;
        float totalMouseMove = 0;

        for (float t = 0; t < timeThreshold; t += Time.deltaTime)
        {
            yield return null;

            Vector2 mousePos = Input.mousePosition;
            totalMouseMove += (mousePos - prevMousePos).magnitude;
            prevMousePos = mousePos;
        }

        if (totalMouseMove <= mouseMoveThreshold)
        {
            // A still right click selects with the additive state captured at the press, then
            // opens the menu.
            OnMouseClicked(isAdditive, true);
        }

        longPressCheckCoroutine = null;
    }

    public void UnselectAllParts()
    {
        DoUnselectAllParts();
    }

    /// <summary>
    /// Clears through UnselectAllPartsCommand and then pushes the now-empty selection to the gizmo
    /// tools.
    /// </summary>
    void DoUnselectAllParts()
    {
        new UnselectAllPartsCommand().Execute();

        UpdateGizmosToolsSelection();
    }

    public void SelectPart(bool isRightClick, bool isAdditive)
    {
        CheckPartsClickedAndSelectIt(isRightClick, isAdditive);
    }

    private void CheckPartsClickedAndSelectIt(bool isRightClick, bool isAdditive)
    {
        // Item1 is the hit holder and Item2 tells whether it came from a parts-list row.
        var clickInfo = GetNewClickedPart();

        SelectNewPart(isRightClick, isAdditive, clickInfo);
    }

    /// <summary>
    /// A plain left click with no modifier key is ignored. A right click on an already selected
    /// part keeps the selection for the menu, and a left click on empty space clears it. Without a
    /// modifier, a list-row hit is ignored. With the toggle key held, a scene hit is made
    /// non-additive.
    /// </summary>
    private void SelectNewPart(bool isRightClick, bool isAdditive, (InteractableObjectHolder, bool) clickInfo)
    {
        if (isLeftClickDragged)
            return;

        if (!isAdditive && !IsNoneAdditiveClick && !isRightClick)
        {
            return;
        }

        if (isRightClick && clickedItems.Contains(clickInfo.Item1))
            return;
        
        // Clearing does not end the method: the command below may still run with a null part when
        // CanClickOnPart allows it.
        if (clickInfo.Item1 == null && !isRightClick)
        {
            UnselectAllParts();
        }

        if (!isAdditive && !IsNoneAdditiveClick)
        {
            if (clickInfo.Item2)
            {
                return;
            }
        }

        if (!clickInfo.Item2 && IsNoneAdditiveClick)
        {
            isAdditive = false;
        }
        if (CanClickOnPart(isRightClick))
        {
            new PartClickedCommand(clickInfo.Item1, isAdditive, clickInfo.Item2, IsShiftClicked()).Execute();
        }
    }


    /// <summary>
    /// Mouse clicks take the same path as touch input.
    /// </summary>
    private void OnMouseClicked(bool isAdditive, bool openContextMenu)
    {
        OnUserInput(isAdditive, openContextMenu);
    }


    /// <summary>
    /// Groups actions that are triggered by user's input on clicks. 
    /// </summary>
    /// <param name="isAdditive"></param>
    /// <param name="openMenu"></param>
    /// <param name="checkSelectPart"></param>
    private void OnUserInput(bool isAdditive, bool openMenu, bool checkSelectPart = true)
    {
        // Outside the allowed area, right-button press and release frames are dropped.
        if (IsOutsideOfAllowedMobileInputArea)
        {
            if (IsRightClick() || IsRightClickUp())
            {
                return;
            }
        }
        if (IsGuestInImmersiveRoom() || (isProcedureOpen.Value && !isEditingProcedureAnimation.Value))
        {
            return;
        }

        // Selection happens only on mobile or while a modifier key is held. A plain right click
        // only opens the menu for the existing selection.
        if (checkSelectPart && CanRightClickSelectPart())
        {
            SelectPart(openMenu, isAdditive);
        }

        if (openMenu)
        {
            // The menu opens through CallInXFrames, with 3 passed when nothing is selected and 1
            // otherwise, so it opens after the selection change above.
            Functions.instance.CallInXFrames(OpenMenu, NoClickedItems ? 3 : 1);
        }
    }
    

    /// <summary>
    /// Tests if the user's input is the relevant input for multiple part selection
    /// </summary>
    /// <returns></returns>
    private bool CanRightClickSelectPart()
    {
        return ApplicationConfig.IsMobile() || IsAdditiveClick() || IsNoneAdditiveClick;
    }

    #region Hot Keys

    /// <summary>
    /// Navigation, visibility, delete, duplicate and copy-paste hotkeys run only with a selection.
    /// Without one, the isolate modifier plus the visibility key shows everything. Locate runs in
    /// both cases: with no selection, LocateSelection receives an empty list and frames the main
    /// model.
    /// </summary>
    private void CheckHotKeys()
    {
        if (clickedItems?.Count > 0)
        {
            HandleSelectParentKey();
            HandleSelectChildrenKey();
            HandleSelectPreviousSiblingKey();
            HandleSelectSiblingKey();

            HandleVisibilityHotKeys();

            HandleLocatePartInListHotkey();

            HandleDeleteHotkey();

            HandleDuplicateHotkey();

            HandleCopyPasteHotkeys();
        }
        else if (HotkeyManager.IsKey(HotKey.IsolateAdditiveToggle) &&
                 HotkeyManager.IsKeyDown(HotKey.ToggleVisibility))
        {
            ShowAllPartsStored();
        }

        if (!CustomInteractionEditor.IsAnimationBuilderRunning &&
            HotkeyManager.IsKeyDown(HotKey.LocateSelection))
        {
            LocateSelection(clickedItems);
        }
    }

    private void HandleCopyPasteHotkeys()
    {
        // Copy, cut and paste need the digital twin editor open, a twin that is not legacy and
        // creation support. Paste also needs at most one selected part.
        if (!isDigitalTwinEditorOpen.Value || IsLegacyDigitalTwin || !supportDigitalTwinCreation.Value)
        {
            return;
        }

        if (HotkeyManager.IsKey(HotKey.DigitalTwinEditorAdditive))
        {
            if (HotkeyManager.IsKeyDown(HotKey.CopyClippingVolume))
            {
                copySelectionEvent.Invoke();
            }
            else if (HotkeyManager.IsKeyDown(HotKey.CutClippingVolume))
            {
                cutSelectionEvent.Invoke();
            }

            if (clickedItems.Count <= 1 && HotkeyManager.IsKeyDown(HotKey.PasteClippingVolume))
            {
                pasteCopiedPartsEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Duplicate needs the editor modifier key, the duplicate key and the same digital twin
    /// conditions as copy-paste.
    /// </summary>
    private void HandleDuplicateHotkey()
    {
        if (HotkeyManager.IsKey(HotKey.DigitalTwinEditorAdditive) &&
            HotkeyManager.IsKeyDown(HotKey.DuplicatePart) && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin &&
            supportDigitalTwinCreation.Value)
        {
            duplicatePartsEvent.Invoke();
        }
    }

    private void HandleDeleteHotkey()
    {
        if (HotkeyManager.IsKeyDown(HotKey.Delete) && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin && supportDigitalTwinCreation.Value)
        {
            deletePartsEvent.Invoke();
        }
    }

    private void HandleSelectParentKey()
    {
        if (IsSelectParentClicked() && CanGoToParent)
        {
            new GoToParentCommand().Execute();
        }
    }

    /// <summary>
    /// Uses the same key as camera locate. When the parts list is focused, one press both moves the
    /// camera and reveals the selection in the list.
    /// </summary>
    private void HandleLocatePartInListHotkey()
    {
        if (CustomInteractionEditor.IsAnimationBuilderRunning)
        {
            return;
        }

        if (!HotkeyManager.IsKeyDown(HotKey.LocateSelection))
        {
            return;
        }

        if (clickedItems.Count > 0 && isPartsListOpen && isFocusedOnPartsList.Value)
        {
            ShowSelectedInPartsList();
        }
    }

    private void HandleSelectChildrenKey()
    {
        if (IsSelectChildrenClick() && CanGoToChildren)
        {
            new GoToChildCommand().Execute();
        }
    }

    private void HandleSelectPreviousSiblingKey()
    {
        // Shift plus the sibling key selects the previous sibling; HandleSelectSiblingKey skips
        // the next sibling while Shift is held.
        if (IsSelectPreviousSiblingClick())
        {
            new GoToSiblingCommand(true).Execute();
        }
    }

    /// <summary>
    /// Shift turns the same key into previous-sibling, so the next-sibling command is skipped while
    /// it is held.
    /// </summary>
    private void HandleSelectSiblingKey()
    {
        if (IsSelectSiblingClick() && !IsShiftClicked())
        {
            new GoToSiblingCommand().Execute();
        }
    }

    private void HandleVisibilityHotKeys()
    {
        if (!HotkeyManager.IsKeyDown(HotKey.ToggleVisibility))
        {
            return;
        }

        if (HotkeyManager.IsKey(HotKey.IsolateAdditiveToggle))
        {
            OnIsolatePartsHotkey();
        }
        else
        {
            OnToggleVisibilityHotkey();
        }
    }

    /// <summary>
    /// Acts as a toggle: with isolated parts, everything is shown again; otherwise the menu's
    /// isolate action runs.
    /// </summary>
    private void OnIsolatePartsHotkey()
    {
        if (currentlyIsolatedParts.Count > 0)
        {
            ShowAllPartsStored();
        }
        else
        {
            rightClickMenu.OnIsolateButtonClicked();
        }
    }

    private void OnToggleVisibilityHotkey()
    {
        // If any selected part is hidden, all selected parts are shown. Only when all are visible
        // does the key hide them.
        if (clickedItems.Any(item => !item.IsVisible))
        {
            new ShowPartsCommand(clickedItems, false).Execute();
        }
        else
        {
            new HidePartsCommand(clickedItems, false).Execute();
        }
    }

    bool IsSelectSiblingClick()
    {
        return HotkeyManager.IsKeyDown(HotKey.SelectNextSibling);
    }

    bool IsSelectPreviousSiblingClick()
    {
        return IsSelectSiblingClick() && IsShiftClicked();
    }

    bool IsSelectChildrenClick()
    {
        return HotkeyManager.IsKeyDown(HotKey.SelectPartChild);
    }

    bool IsSelectParentClicked()
    {
        return HotkeyManager.IsKeyDown(HotKey.SelectPartParent);
    }

    bool IsShiftClicked()
    {
        Debug.Log(HotkeyManager.IsKey(HotKey.SelectAdditiveToTopLevel));
        return HotkeyManager.IsKey(HotKey.SelectAdditiveToTopLevel);
    }
    #endregion

    bool IsRightClick()
    {
        return Input.GetMouseButtonDown(1);
    }

    bool IsOneFingerTouchScreenEnded
    {
        get
        {
            return Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended;
        }
    }

    private bool IsOneFingerTouchScreenBegin

    {
        get
        {
            return Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began;
        }
    }

    bool IsRightClickUp()
    {
        return Input.GetMouseButtonUp(1);
    }

    bool IsLeftClick()
    {
        return Input.GetMouseButtonDown(0);
    }

    (InteractableObjectHolder, bool) GetNewClickedPart()
    {
        // Without a list manager nothing can be resolved. A hovered list row wins and is flagged
        // as coming from the list. A scene hit is resolved to its nearest registered ancestor and
        // flagged false.
        if (SceneObjectsListManager.Instance == null)
        {
            return (null, false);
        }

        if (SceneObjectListItem.CurrentHoveredItem != null && SceneObjectListItem.CurrentHoveredItem.InteractableObjectHolderRef != null)
        {
            return (SceneObjectListItem.CurrentHoveredItem.InteractableObjectHolderRef, true);
        }

        if (InteractableObject.currentHoveredObject != null)
        {

            GameObject clickedPart;
            if (TryToGetFirstParentOfClickPartInPartsCatalog(out clickedPart))
            {
                return (SceneObjectsListManager.Instance.holders[clickedPart], false);
            }
        }

        return (null, false);
    }

    /// <summary>
    /// Climbs from the hovered object until a game object registered in the list manager's holders
    /// is found, stopping at the hierarchy root. Only a registered object counts as success.
    /// </summary>
    bool TryToGetFirstParentOfClickPartInPartsCatalog(out GameObject clickedPart)
    {
        clickedPart = InteractableObject.currentHoveredObject.gameObject;
        while (clickedPart != null && clickedPart.transform.parent != null && !SceneObjectsListManager.Instance.holders.ContainsKey(clickedPart))
        {
            clickedPart = clickedPart.transform.parent.gameObject;
        }
        return clickedPart != null && SceneObjectsListManager.Instance.holders.ContainsKey(clickedPart);
    }

    bool MultiplePartsSelected => clickedItems.Count > 1;

    #endregion

    #region Context menu

    /// <summary>
    /// Built once in Awake. The text, visibility and disabled callbacks are lambdas, so they read
    /// the state each time the menu opens.
    /// </summary>
    private ContextMenuItemData[] contextMenuItems;

    public void OpenMenu()
    {
        // The menu is never opened while AR placement is active.
        if (isPlacingAr.Value)
        {
            return;
        }


        FrontlineContextMenuManager.OpenContextMenu(contextMenuItems);
    }

    private void InitContextMenuItems()
    {
        contextMenuItems = new[]
        {
            #region DigitalTwinManagment

            new ContextMenuItemData
            {
                // Cut, copy, duplicate and delete need a selection, an open digital twin editor, a
                // twin that is not legacy and creation support. Paste needs at most one selected
                // part instead of a selection.
                Text = () => "Cut",
                Callback = () => cutSelectionEvent.Invoke(),
                IsVisible = () => !NoClickedItems && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin &&
                                  supportDigitalTwinCreation.Value
            },
            new ContextMenuItemData
            {
                Text = () => "Copy",
                Callback = () => copySelectionEvent.Invoke(),
                IsVisible = () => !NoClickedItems && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin &&
                                  supportDigitalTwinCreation.Value
            },
            new ContextMenuItemData
            {
                Text = () => "Paste",
                Callback = () => pasteCopiedPartsEvent.Invoke(),
                IsVisible = () => clickedItems.Count <= 1 && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin &&
                                  supportDigitalTwinCreation.Value
            },

            #endregion
            

            new ContextMenuItemData
            {
                Text = () => "Hide",
                Callback = rightClickMenu.OnHideObjectClicked,
                IsVisible = () => !NoClickedItems,
                Icon = AppIcons.Type.Hide
            },
            new ContextMenuItemData
            {
                Text = () => "Isolate",
                Callback = rightClickMenu.OnIsolateButtonClicked,
                IsVisible = () => !NoClickedItems
            },
            new()
            {
                Text = () => "Show all",
                Callback = ShowAllPartsStored,
                IsDisabled = () => currentlyHiddenHolders.Count == 0 && currentlyIsolatedParts.Count == 0
            },
            new() { Text = () => "" },

            new ContextMenuItemData
            {
                Text = () => "Duplicate",
                Callback = () => duplicatePartsEvent.Invoke(),
                IsVisible = () => !NoClickedItems && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin &&
                                  supportDigitalTwinCreation.Value
            },
            new ContextMenuItemData
            {
                Text = () => "Delete",
                Callback = () => deletePartsEvent.Invoke(),
                IsVisible = () => !NoClickedItems && isDigitalTwinEditorOpen.Value && !IsLegacyDigitalTwin &&
                                  supportDigitalTwinCreation.Value
            },

            new ContextMenuItemData
            {
                Text = () => "Export selected",
                Callback = () => exportPartsEvent.Invoke(),
                IsVisible = () => !NoClickedItems && isDigitalTwinEditorOpen.Value && supportDigitalTwinCreation.Value
            },
            new() { Text = () => "" },

            new ContextMenuItemData
            {
                Text = () => "X-Ray selected parts",
                Callback = rightClickMenu.XRaySelectedClicked,
                IsVisible = () => !NoClickedItems,
                Icon = AppIcons.Type.Xray
            },
            new()
            {
                Text = () => "Make all solid",
                Callback = UnxrayAllPartStored,
                IsDisabled = () => XrayedObjects.Count == 0
            },
            new() { Text = () => "" },

            new ContextMenuItemData
            {
                Text = () => "Show in parts catalog",
                Callback = rightClickMenu.OnShowInPartsCatalogBtnClicked,
                IsVisible = () => !IsPartslistOpen() && supportPartsListVariable.Value && !NoClickedItems,
                Icon = AppIcons.Type.PartsCatalog
            },

            new ContextMenuItemData
            {
                Text = () => "Copy name",
                Callback = () =>
                {
                    // Shown only for exactly one selected part, so index 0 exists.
                    ClipboardExtension.CopyToClipboard(clickedItems[0].GetDisplayName());
                    ToastManager.ShowInstantly("Name copied to clipboard", 2);
                },
                IsVisible = () => !MultiplePartsSelected && !NoClickedItems,
                Icon = AppIcons.Type.Copy
            },
            new ContextMenuItemData
            {
                Text = () => "Copy names",
                Callback = () =>
                {
                    // Names are joined with a comma and a space, for example two parts named Bolt
                    // and Nut give "Bolt, Nut".
                    ClipboardExtension.CopyToClipboard(string.Join(", ",clickedItems.Select(holder=> holder.GetDisplayName())));
                    ToastManager.ShowInstantly("Names copied to clipboard", 2);
                },
                IsVisible = () => MultiplePartsSelected && !NoClickedItems,
                Icon = AppIcons.Type.Copy
            },
            new ContextMenuItemData
            {
                Text = () => "Metadata",
                Callback = rightClickMenu.OnShowMetaDataClicked,
                IsDisabled = () => clickedItems.Count != 1,
                IsVisible = () => !MultiplePartsSelected && supportPartsListVariable.Value && !NoClickedItems
            },

            new ContextMenuItemData
            {
                Text = () => "Go to parent",
                Callback = rightClickMenu.OnGoToParentClicked,
                IsVisible = () => CanGoToParent && !NoClickedItems
            },

            new ContextMenuItemData
            {
                Text = () => "Explode Selected Parts",
                Callback = ExplodeParts,
                IsVisible = CanExplodeParts
            },

            new ContextMenuItemData
            {
                Text = () => "Find By Similarity",
                Callback = findPartsBySimilarityEvent.Invoke,
                IsVisible = ()=> !NoClickedItems
            },

            new() { Text = () => "" },

            new ContextMenuItemData
            {
                Text = () => ApplicationConfig.IsMobile() ? $"Undo" : "Undo (Ctrl+Z)",
                Callback = () =>
                {
                    // Undo and redo go through the menu controller, which raises OnUndo and OnRedo
                    // as wired in Awake.
                    rightClickMenu.UndoClicked();
                },
                IsDisabled = () => !UndoRedoManager.Instance.CanUndo,
                Icon = AppIcons.Type.Undo
            },
            new ContextMenuItemData
            {
                Text = () => ApplicationConfig.IsMobile() ? $"Redo" : "Redo (Ctrl+Y)",
                Callback = () =>
                {
                    rightClickMenu.RedoClicked();
                },
                IsDisabled = () => !UndoRedoManager.Instance.CanRedo
            }
        };
    }

    /// <summary>
    /// A twin counts as legacy only if it is unmodified and has no WELSANIA data; editing commands are
    /// hidden for it. This requires activeDigitalTwin to hold a value.
    /// </summary>
    private bool IsLegacyDigitalTwin => !wasDigitalTwinModified.Value && activeDigitalTwin.Value.WELSANIA == null;
    
    #endregion

    #region Methods

    /// <summary>
    /// Only clears the selection. The dontOpenPartsList value is passed on, and
    /// activateResetSceneButton is not read here.
    /// </summary>
    public void CloseUI(bool activateResetSceneButton = true, bool dontOpenPartsList = false)
    {
        ClearSelectedParts(dontOpenPartsList);
    }

    /// <summary>
    /// Skips parts that are already selected or x-rayed. Each remaining part goes through the full
    /// additive OnPartClicked path, so UI and highlight updates run once per part.
    /// </summary>
    public void AddPartsToSelection(List<InteractableObjectHolder> partsToAdd)
    {
        foreach (InteractableObjectHolder part in partsToAdd.Where(part => !clickedItems.Contains(part)))
        {
            if (!XrayedObjects.Contains(part))
            {
                OnPartClicked(part, true);
            }
        }
    }

    /// <summary>
    /// X-rayed parts are left untouched, so they keep their x-ray component and stay selected.
    /// Other parts lose every XRHighlight before leaving the selection.
    /// </summary>
    public void RemovePartsFromSelection(List<InteractableObjectHolder> partsToClear)
    {
        foreach (InteractableObjectHolder part in partsToClear)
        {
            if (!XrayedObjects.Contains(part))
            {
                while (part.GameObjectRef.TryGetComponent(out XRHighlight component))
                {
                    // DestroyImmediate removes the component at once. With a deferred Destroy,
                    // TryGetComponent would keep finding the same component and the loop would
                    // never end.
                    DestroyImmediate(component);
                }
                if (clickedItems.Contains(part))
                {
                    RemoveClickedItemToList(part);
                }
            }
        }
        if (SceneObjectsListManager.Instance)
        {
            SceneObjectsListManager.Instance.Refresh(false, false);
        }
        UpdateGizmosToolsSelection();
    }

    public void ClearSelectedParts(bool dontOpenPartsList = false)
    {
        // Passing true unhighlights the selected parts too, which the default filter would
        // otherwise skip because they are still in the lookup set.
        UnHighlight(clickedItems, true);
        ClearClickedItems();

        if (SceneObjectsListManager.Instance)
        {
            SceneObjectsListManager.Instance.UnselectAll();
            SceneObjectsListManager.Instance.RetrieveDataAndUpdate();
        }

        UpdateGizmosToolsSelection();
    }

    /// <summary>
    /// Does no duplicate check, so callers test membership before adding.
    /// </summary>
    private void AddClickedItem(InteractableObjectHolder item)
    {
        clickedItems.Add(item);
        clickedItemsSet.Add(item);
    }
    

    /// <summary>
    /// Bypasses the property setter. The tracked transforms are cleared as well, and the
    /// tools-panel flag updates on the next read of clickedItems.
    /// </summary>
    public void ClearClickedItems()
    {
        clickedItems.Clear();
        interactableObjectsToSync.Clear();
        clickedItemsSet.Clear();
    }
    
    public void SelectPartFromPartsCatalog(InteractableObjectHolder interactableObjectHolderRef)
    {
        // Marks the click as coming from the parts list and takes the additive and top-level
        // modifier states from the keys held now.
        new PartClickedCommand(interactableObjectHolderRef, IsAdditiveClick(), true, IsShiftClicked()).Execute();
    }

    public void UpdateGizmosToolsSelection(bool additive = false)
    {
        // Without a runtime editor base there is no gizmo selection to update.
        if (!SceneRefs.instance.RteBase)
            return;

        RuntimeSelectionInput input = FindObjectOfType<RuntimeSelectionInput>();
        // Turns off unselecting through the runtime selection input, then replaces the gizmo
        // selection with the selected game objects.
        if (input)
            input.AllowUnselect = false;

        GameObject[] selection = clickedItems.Select(item => item.GameObjectRef).ToArray();

        SceneRefs.instance.RteBase.Selection.Select(default, selection as Object[], default(GameObject[]));
    }

    /// <summary>
    /// Checks only strict ancestors, so a holder is never its own parent.
    /// </summary>
    bool IsParentOf(InteractableObjectHolder potentialParent, InteractableObjectHolder item)
    {
        for (InteractableObjectHolder parent = item.parent; parent != null; parent = parent.parent)
        {
            if (parent == potentialParent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the transform snapshot from the full selection, then drops every part that has a
    /// selected ancestor, so a part moving with its selected parent is not synced twice. With Frame
    /// and Bolt selected and Bolt under Frame, only Frame stays. ToDictionary throws if the
    /// selection contains the same holder twice.
    /// </summary>
    void OnClickedItemsSets()
    {
        // Create a dictionary mapping each InteractableObject in clickedItems to its current position
        interactableObjectsToSync = clickedItems.ToDictionary(io => io, io => (io.GameObjectRef.transform.position,
            io.GameObjectRef.transform.eulerAngles,
            io.GameObjectRef.transform.localScale));

        // Loop through each item in clickedItems
        foreach (InteractableObjectHolder item in clickedItems)
        {
            // Start from the parent of the current item
            for (InteractableObjectHolder parent = item.parent; parent != null; parent = parent.parent)
            {
                // If the parent is in the dictionary
                if (interactableObjectsToSync.ContainsKey(parent))
                {
                    // Remove the current item from the dictionary
                    interactableObjectsToSync.Remove(item);
                    break;
                }
            }
        }
    }



    /// <summary>
    /// A part added under an already selected ancestor joins the selection but is not tracked,
    /// since that ancestor's sync covers it. Otherwise its current transform becomes its snapshot.
    /// </summary>
    void AddClickedItemToList(InteractableObjectHolder newItem)
    {
        foreach (InteractableObjectHolder item in clickedItems)
        {
            if (IsParentOf(item, newItem))
            {
                AddClickedItem(newItem);
                return;
            }
        }
        interactableObjectsToSync[newItem] = (newItem.GameObjectRef.transform.position,
            newItem.GameObjectRef.transform.eulerAngles,
            newItem.GameObjectRef.transform.localScale);

        AddClickedItem(newItem);
    }

    /// <summary>
    /// Removes the part from the list, the lookup set and the transform snapshot together.
    /// </summary>
    void RemoveClickedItemToList(InteractableObjectHolder itemToRemove)
    {
        interactableObjectsToSync.Remove(itemToRemove);
        clickedItems.Remove(itemToRemove);
        clickedItemsSet.Remove(itemToRemove);
    }
    #endregion
}
