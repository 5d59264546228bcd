/*
 * Builds and drives a virtualized, indented list of the scene's interactable parts, and exports
 * those parts to a spreadsheet. FetchMoreItemsFromDataSourceAndUpdate is the central rebuild. It
 * walks every root holder in RuntimeSceneManager and fills ItemsToShow through either the
 * hierarchy walk (AddInteractableObjects) or the flat search walk
 * (AddInteractableObjectsForSearch), then updates the counts and hands the list to the OSA data
 * helper, which calls UpdateViewsHolder for each visible row. Scriptable variables and events
 * connected in Start trigger these rebuilds, selection lives in SelectedHolderRef and ActiveGO,
 * and highlight state is mirrored from HighlightManager. The static Instance is assigned on the
 * first RetrieveDataAndUpdate, and the static export and child-walk helpers read it, so that call
 * must come before them.
 */
namespace SELVEVIK.Lists.SceneObjects
{
    using ContextMenu;
    using FunctionalPatterns;
    using SELVEVIK.Data;
    using SELVEVIK.Lists.SceneObjects;
    using SELVEVIK.Managers;
    using SELVEVIK.RuntimeManagment.Extract;
    using SELVEVIK.RuntimeManagment.Managers;
    using SELVEVIK.Static;
    using SELVEVIK.Tools;
    using Frontline.ScriptableData.Utils;
    using SELVEVIK_Battlehub.Dispatcher;
    using SELVEVIK_Battlehub.RTCommon;
    using MaterialUI;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Com.TheFallenGames.OSA.Core;
    using Com.TheFallenGames.OSA.CustomParams;
    using Com.TheFallenGames.OSA.DataHelpers;
    using UnityEngine;
    using UnityEngine.UI;
    using Debug = UnityEngine.Debug;


    /// <summary> OSA implementation of the scene objects list </summary>
    public class SceneObjectsListManager : OSA<BaseParamsWithPrefab, ScenebjectDataHolder>
    {
        /// <summary>
        /// When true, the hierarchy walk lists a holder only if its HasPartName flag is set; when
        /// false every holder passes that test.
        /// </summary>
        public bool ForcePartNumberOnly;
        [SerializeField] private TMPro.TMP_InputField SearchField;
        [SerializeField] private FrontlineButton clearSearchButton;
        public GameObject SearchContainer;
        /// <summary>
        /// GameObjects of the currently selected holders, kept alongside SelectedHolderRef by
        /// AddItem and SelectItem; a Contains check keeps duplicates out.
        /// </summary>
        public List<GameObject> ActiveGO;
        /// <summary>
        /// Set on the first RetrieveDataAndUpdate call and cleared in OnDestroy; static helpers in
        /// this class dereference it, so they need it to be set.
        /// </summary>
        public static SceneObjectsListManager Instance;

        /// <summary>
        /// Backing OSA data for the visible rows, created lazily in Refresh; its item order is the
        /// order of ItemsToShow at the last rebuild, which GetRange relies on.
        /// </summary>
        public SimpleDataHelper<InteractableObjectHolder> Data { get; private set; }
        public int TotalCount
        {
            get; private set;
        }
        public static Action<string, bool> OnIsolateSceneObject = null;
        /// <summary>
        /// Indent padding for portrait on small mobile; bigIndent is used in landscape and on every
        /// other device.
        /// </summary>
        private const int smallIndent = 5;
        private const int bigIndent = 10;
        /// <summary>
        /// Stays zero on small mobile until the first orientation change event calls
        /// ToggleIndentBasedOnOrientation.
        /// </summary>
        private int indentPadding;
        public bool IsEditingPartsCatalog
        {
            get
            {
                return isEditingPartsCatalog.Value;
            }
            private set
            {
                isEditingPartsCatalog.Value = value;
            }
        }
        /// <summary>
        /// Static name used for the default export file name; ExportAllPartsFound or
        /// ExportSelectedParts sets it just before each export.
        /// </summary>
        private static string activeDigitalTwinName;

        /// <summary>
        /// Equality for this set comes from InteractableObjectsComparer, so Add returns false for a
        /// holder the comparer treats as already selected.
        /// </summary>
        public HashSet<InteractableObjectHolder> SelectedHolderRef = new HashSet<InteractableObjectHolder>(new InteractableObjectsComparer());
        /// <summary>
        /// Guards SetDoneButton so its callback is attached once; Start resets it to false.
        /// </summary>
        public static bool isButtonSet { get; private set; } = false;
        [SerializeField] private FrontlineButton moreOptionsButton;
        [Header("UI")]
        [SerializeField] private bool autoHideScrollbar = true;

        [SerializeField] private FrontlineText showCountText;
        [SerializeField] private FrontlineText showSelectedCountText;

        [SerializeField] private FrontlineText vertexCountText;
        [SerializeField] private GameObject vertexCountHolder;

        [SerializeField] private TMPro.TextMeshProUGUI animationBuilderSelectionInfo;
        [SerializeField] private FrontlineButton AnimationBuilderDoneButton;

        [Header("Events")]
        [SerializeField] public Frontline.ScriptableData.Events.ScriptableEventInvoker OnImportClickedEvent;
        [SerializeField] public Frontline.ScriptableData.Events.ScriptableEventInvoker OnExportImportPanelOpenedEvent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener OnExportAllParts;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener OnExportSelectedParts;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener OnImportData;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<Frontline.ScriptableData.LoadingToastRequestData> OnLoadingRequestEvent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<ToolsCreationData> animationBuilderToolAddedEvent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<ToolsCreationData> animationBuilderToolRemovedEvent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventListener<bool> showOnlySparePartsEvent;
        [SerializeField] Frontline.ScriptableData.Events.ScriptableEventListener<GameObject> locateObjectInPartsCatalogEvent;

        [Header("Data")]
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isEditingPartsCatalog;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isShowingSpareParts;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isPartsListPanelOpen;

        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isXrayPaused;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isSlicerOn;

        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<SearchSettingsData> currentSearchSettingsData;

        /// <summary>
        /// During a search, filled with the GUIDs of parts that did not match and have no matching
        /// ancestor; it is cleared at the start of each rebuild and notified after it.
        /// </summary>
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<HashSet<string>> unfilteredPartsIDList;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<int> selectedPartsPolyCount;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isDigitalTwinEditorOpen;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<Dictionary<string, GameObject>> selectedPartsGameObject;
        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<SELVEVIK.Data.Procedure> activeDigitalTwin;
        [SerializeField] private Frontline.ScriptableData.Services.InteractableObjectsIntegrationService interactableObjectsIntegrationService;

        private Action importCallback;

        /// <summary>
        /// Column titles of the export sheet. AddInteractableObjectsToPrint fills row slots 0 to 7
        /// in this same order, so the two must change together.
        /// </summary>
        public static readonly string[] PartListExcelHeader =
        {
            "Hierarchy", 
            "Name",
            "Catalog Id",
            "Is it spare part",
            "additional info",
            "Is Grouped",
            "Visibility",
            "Part Id",

        };

        /// <summary>
        /// Raised when RetrieveDataAndUpdate first registers the Instance; cleared in OnDestroy.
        /// </summary>
        public static event Action onInit;

        /// <summary>
        /// Receives the holder's GameObject and true when it is being hidden.
        /// </summary>
        public static event Action<GameObject, bool> onHideSingleHolderEvent;
        /// <summary>
        /// Static so that the worker task and the cancellation callback can reset it. It is false
        /// while an export runs, and ExportInteractableObjects refuses new requests until it is
        /// true again.
        /// </summary>
        private static bool doneExporting = true;
        private RTEBase rteBase;
        private CanvasGroup scrollbarCanvasGroup;
        private ContextMenuItemData[] moreOptions;

        public SceneObjectsLoader SceneObjectsLoader;

        public event Action OnSearchCleared;

        /// <summary>
        /// Records that the panel was opened, so that closing it clears the search only once per
        /// close.
        /// </summary>
        private bool wasPartListOpen;
        public bool IsSearching;
        /// <summary>
        /// Set when a search starts and cleared by the first rebuild after the search ends.
        /// </summary>
        private bool wasSearching;
        /// <summary>
        /// True only while a search has switched the slicer off, so the slicer is restored in that
        /// case alone.
        /// </summary>
        private bool isPausingSlicer;

        private SparePartsCommand sparePartsCommand;

        /// <summary>
        /// Lookup from a part's GUID to its InteractableObject, built from every ZeroStateManager
        /// by InitializeGuidToIntaractableObject and patched when animation-builder tools are added
        /// or removed.
        /// </summary>
        private Dictionary<string, InteractableObject> guidToInteractableObject;

        private int sparePartsCount;

        /// <summary>
        /// Holders whose Name contains this text are left out of the hierarchy list, though their
        /// children are still walked.
        /// </summary>
        private string excludeKeyword = "$AssimpFbx$";

        public List<InteractableObjectHolder> ItemsToShow = new List<InteractableObjectHolder>();

        /// <summary>
        /// Maps a part's GameObject to its holder; used to mirror highlight changes, to count total
        /// parts and by GetHolderFromGameObject.
        /// </summary>
        public Dictionary<GameObject, InteractableObjectHolder> holders = new Dictionary<GameObject, InteractableObjectHolder>();

        #region Methods

        public int IndentPadding()
        {
            return indentPadding;
        }

        /// <summary>
        /// True for grouped children while the catalog is not being edited, and for parts whose
        /// ShowOnPartsList is off. Both list walks skip such a holder together with its whole
        /// subtree.
        /// </summary>
        private bool DontNeedToDrawPart(InteractableObjectHolder holder)
        {
            return (!IsEditingPartsCatalog && holder.HasGroupParent) || !holder.interactable.ShowOnPartsList;
        }

        /// <summary>
        /// Undoes the static and event wiring made in Start and RetrieveDataAndUpdate, so a
        /// destroyed list stops receiving callbacks and is no longer reachable through Instance.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Instance = null;
            SelectedHolderRef = new HashSet<InteractableObjectHolder>();
            ActiveGO = new List<GameObject>();
            onInit = null;
            onHideSingleHolderEvent = null;
            OnIsolateSceneObject = null;
            // Removal with the same method group works because delegates with the same target and
            // method compare equal.
            OnExportAllParts -= ExportAllPartsFound;
            if (ApplicationConfig.IsSmallMobile() && ScreenSizeManager.HasInstance)
            {
                ScreenSizeManager.Instance.onOrientationChanged -= ToggleIndentBasedOnOrientation;
            }
            OnExportSelectedParts -= ExportSelectedParts;
            OnImportData -= OnImportClickedEvent.Invoke;
            animationBuilderToolAddedEvent -= OnAnimationBuilderToolAdded;
            animationBuilderToolRemovedEvent -= OnAnimationBuilderToolRemoved;
            SELVEVIK.Managers.HighlightManager.Instance.OnHighlight -= OnHighlight;
            RuntimeSceneManager.Instance.onVisibilityChanged -= OnVisibilityChanged;
        }

        /// <summary>
        /// Resets isButtonSet, lets OSA initialize, registers the built-in search query and then
        /// connects every input that can change the list.
        /// </summary>
        protected override void Start()
        {
            isButtonSet = false;
            base.Start();
            InitQueries();
            showOnlySparePartsEvent.Connect(this, OnSparePartsOnly);
            SearchField.onValueChanged.AddListener(s => OnSearch());
            currentSearchSettingsData.Connect(this, OnCurrentSearchSettingsDataChanged);
            isDigitalTwinEditorOpen.Connect(this, SetVertexCountVisibility);

            // A search with contextual filtering keeps the slicer off: if the slicer is switched
            // on during such a search, this listener switches it straight back off.
            isSlicerOn.Connect(this, (bool val) =>
            {
                if (!val)
                {
                    return;
                }

                if (IsSearching && currentSearchSettingsData.Value.IsContextualFilteringEnabled)
                {
                    isSlicerOn.Value = false;
                }
            });

            isPartsListPanelOpen.Connect(this, OnPartListPanelChange);
            locateObjectInPartsCatalogEvent.Connect(this, LocateObjectInPartsCatalog);

            // Desktop and larger screens get the wide indent once; small mobile instead follows
            // orientation events.
            if (ApplicationConfig.IsSmallMobile() == false)
            {
                indentPadding = bigIndent;
            }
            else
            {
                ScreenSizeManager.Instance.onOrientationChanged += ToggleIndentBasedOnOrientation;
            }

            moreOptions = new ContextMenuItemData[]
            {
                new ContextMenuItemData()
                { Text = () => "Open data exchanger", Callback = OpenExportImportPanel }
            };

            OnExportAllParts += ExportAllPartsFound;
            OnExportSelectedParts += ExportSelectedParts;
            OnImportData += OnImportClickedEvent.Invoke;

            // The more-options menu is hidden on mobile and WebGL; elsewhere its button opens a
            // context menu holding the data-exchanger entry.
            if (ApplicationConfig.IsMobile() || ApplicationConfig.IsWebGl())
            {
                if (moreOptionsButton != null)
                {
                    moreOptionsButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (moreOptionsButton != null)
                {
                    moreOptionsButton.clicked += OpenContextMenu;
                }
            }

            // This handler is registered before any callback added by SetDoneButton, so it runs
            // first when the button is clicked.
            AnimationBuilderDoneButton.clicked += () =>
            {
                ShowDoneButton(false);
                SceneRefs.instance.PartsCatalogPanel.ClosePanel();
                UndoRedoManager.TryToClear();
            };

            if (SearchField)
            {
                // Keeps the clear button in step with the field: empty text shows the search icon
                // and disables the button, any other text shows the escape icon and enables it.
                // This is a second listener on the field; the first one runs OnSearch.
                SearchField.onValueChanged
                    .AddListener(value =>
                        {
                            bool isEmpty = string.IsNullOrEmpty(value);
                            clearSearchButton.iconRef.Icon = isEmpty ? AppIcons.Type.Search : AppIcons.Type.Escape;
                            clearSearchButton.iconRef.ApplyStyle();
                            clearSearchButton.interactable = !isEmpty;
                        }
                    );
                // Assigning text raises onValueChanged, so clearing also runs OnSearch and the
                // icon listener above.
                clearSearchButton.clicked += () => SearchField.text = "";
            }

            RuntimeSceneManager.Instance.onVisibilityChanged += OnVisibilityChanged;
            this.animationBuilderToolAddedEvent += OnAnimationBuilderToolAdded;
            this.animationBuilderToolRemovedEvent += OnAnimationBuilderToolRemoved;

            // Shows zero before the first selection change arrives.
            OnPolyCountChanged(0);
            selectedPartsPolyCount.Connect<int>(this, OnPolyCountChanged);
            selectedPartsGameObject.Connect<Dictionary<string, GameObject>>(this, OnSelectedPartsChanged);
        }

        /// <summary>
        /// Brings a scene object into view in the list. It opens the panel, marks the holder for a
        /// temporary highlight, expands every ancestor so the row is reached by the hierarchy walk,
        /// and rebuilds. Objects without an InteractableObject component are ignored.
        /// </summary>
        private void LocateObjectInPartsCatalog(GameObject partGameObject)
        {
            if (!partGameObject.TryGetComponent(out SELVEVIK.Tools.InteractableObject interactableObject))
            {
                return;
            }

            isPartsListPanelOpen.Value = true;

            InteractableObjectHolder holder = interactableObject.HolderRef;
            InteractableObjectHolder.HoldersToTemporaryHighlight.Add(holder);
            OpenHierarchyToItem(holder);
            RetrieveDataAndUpdate();

            // The scroll waits one frame so it runs after the rebuilt list has been applied;
            // ScrollToItem finds the row by its index in ItemsToShow.
            this.In(1).Frames().Call(() => 
            {
                ScrollToItem(holder);
                RefreshSoft();
            });
        }

        /// <summary>
        /// Closing the panel after it was open clears the search text and reruns the search, so the
        /// list shows the full hierarchy next time; the flag makes this happen once per close.
        /// </summary>
        private void OnPartListPanelChange(bool isOn)
        {
            if (isOn == false && wasPartListOpen)
            {
                SearchField.text = "";
                OnSearch();
                wasPartListOpen = false;
                isPartsListPanelOpen.Value = false;
            }
            else if(isOn)
            {
                wasPartListOpen = true;
            }
        }

        /// <summary>
        /// Any change to the search settings rebuilds the list, so separator, multi-word and
        /// contextual settings take effect at once.
        /// </summary>
        private void OnCurrentSearchSettingsDataChanged(SearchSettingsData obj)
        {
            FetchMoreItemsFromDataSourceAndUpdate();
        }

        /// <summary>
        /// Registers a newly created tool with the holders map, the GUID lookup and the root holder
        /// set, then rebuilds. The parent holder is added as a root only when it is not already in
        /// the scene list.
        /// </summary>
        private void OnAnimationBuilderToolAdded(ToolsCreationData toolsCreationData)
        {
            holders[toolsCreationData.toolGO] = toolsCreationData.toolHolder;
            InteractableObject.InteractibleObjectData parentData = toolsCreationData.parentHolder.ThisInteractableObject;
            InteractableObject parentInteractibleObject = toolsCreationData.parentHolder.interactable;
            InteractableObject.InteractibleObjectData toolData = toolsCreationData.toolHolder.ThisInteractableObject;
            InteractableObject toolInteractibleObject = toolsCreationData.toolHolder.interactable;

            // With no lookup yet, the helper first builds it from the scene and then adds both
            // entries; otherwise both entries are written directly and overwrite any earlier
            // mapping for those GUIDs.
            if (this.guidToInteractableObject == null)
            {
                TryAddToInteractableDictionary(toolData, toolInteractibleObject, parentData, parentInteractibleObject);
            }
            else
            {
                this.guidToInteractableObject[toolData.GameobjectGUID] = toolInteractibleObject;
                this.guidToInteractableObject[parentData.GameobjectGUID] = parentInteractibleObject;
            }

            if (!RuntimeSceneManager.Instance.allSceneInteractableObjects.Contains(toolsCreationData.parentHolder))
            {
                RuntimeSceneManager.Instance.allSceneInteractableObjects.Add(toolsCreationData.parentHolder);
            }

            RetrieveDataAndUpdate();
        }

        /// <summary>
        /// If building the lookup still leaves it null, nothing is recorded. Indexing with []
        /// rather than Add means a repeated GUID replaces the old entry instead of throwing.
        /// </summary>
        private void TryAddToInteractableDictionary(InteractableObject.InteractibleObjectData interactableObjectData, InteractableObject interactableObject, InteractableObject.InteractibleObjectData parentHolderData, InteractableObject parentInteractableObject)
        {
            InitializeGuidToIntaractableObject();
            if (this.guidToInteractableObject == null)
            {
                return;
            }
            this.guidToInteractableObject[interactableObjectData.GameobjectGUID] = interactableObject;
            this.guidToInteractableObject[parentHolderData.GameobjectGUID] = parentInteractableObject;
        }

        /// <summary>
        /// Reverses OnAnimationBuilderToolAdded for the tool. It detaches the tool holder from its
        /// parent's children when the parent is among the scene's holders, drops the tool's GUID
        /// from the lookup, and rebuilds. The holders dictionary entry stays in place.
        /// </summary>
        private void OnAnimationBuilderToolRemoved(ToolsCreationData toolsCreationData)
        {
            if (toolsCreationData == null)
            {
                return;
            }

            RuntimeSceneManager.Instance.allSceneInteractableObjects.LookUp(interactable => interactable == toolsCreationData.parentHolder).Do(
                parentHolder =>
                {
                    parentHolder.InteractableObjectChildren.Remove(toolsCreationData.toolHolder);
                }
            );
            InteractableObject.InteractibleObjectData toolData = toolsCreationData.toolHolder?.ThisInteractableObject;
            if (toolData != null)
            {
                if (this.guidToInteractableObject != null && guidToInteractableObject.ContainsKey(toolData.GameobjectGUID))
                {
                    this.guidToInteractableObject.Remove(toolData.GameobjectGUID);
                }
            }
            RetrieveDataAndUpdate();
        }

        /// <summary>
        /// Portrait gives the 5-unit indent, landscape the 10-unit one.
        /// </summary>
        private void ToggleIndentBasedOnOrientation()
        {
            indentPadding = ScreenSizeManager.Instance.IsPortrait() ? smallIndent : bigIndent;
        }

        private void OpenContextMenu()
        {
            FrontlineContextMenuManager.OpenContextMenu(null, false, moreOptionsButton.GetComponent<RectTransform>(), false, moreOptions
            );
        }

        /// <summary>
        /// Makes sure the scrollbar has a CanvasGroup, adding one if missing; with auto-hide on,
        /// the scrollbar neither takes input nor blocks raycasts.
        /// </summary>
        private void GetCanvasGroup()
        {
            scrollbarCanvasGroup = Parameters.Scrollbar.gameObject.GetComponent<CanvasGroup>();

            if (scrollbarCanvasGroup == null)
            {
                scrollbarCanvasGroup = Parameters.Scrollbar.gameObject.AddComponent<CanvasGroup>();
            }

            scrollbarCanvasGroup.interactable = !autoHideScrollbar;
            scrollbarCanvasGroup.blocksRaycasts = !autoHideScrollbar;
        }

        /// <summary>
        /// Any non-empty text, even spaces alone, counts as searching. Starting a search with
        /// contextual filtering pauses the slicer and records that in isPausingSlicer, so the
        /// rebuild can restore the slicer once the search ends.
        /// </summary>
        public void OnSearch()
        {
            if (SearchField.text != "")
            {
                IsSearching = true;
                wasSearching = true;
                if (isSlicerOn.Value && currentSearchSettingsData.Value.IsContextualFilteringEnabled)
                {
                    isSlicerOn.Value = false;
                    isPausingSlicer = true;
                }
            }
            else
            {
                IsSearching = false;
                // Listeners are told each time the handler runs with empty text, including when
                // the text was already empty.
                OnSearchCleared?.Invoke();
            }

            RetrieveDataAndUpdate();
        }
        /// <summary>
        /// Not to be called by you. Override only.
        /// Implement to actually return a new <see cref="ScenebjectDataHolder"/> instance.
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        protected override ScenebjectDataHolder CreateViewsHolder(int itemIndex)
        {
            // Each views holder wraps one instance of the item prefab placed under the content
            // transform; OSA recycles these across different indices.
            ScenebjectDataHolder instance = new ScenebjectDataHolder();
            instance.Init(_Params.ItemPrefab, _Params.Content, itemIndex, true, true);

            return instance;
        }
        /// <summary>
        /// Not to be called by you. Override only.
        /// Implement to update the views held by newOrRecycled, based on this._Params.data element at index newOrRecycled.ItemIndex
        /// </summary>
        /// <param name="newOrRecycled"></param>
        protected override void UpdateViewsHolder(ScenebjectDataHolder newOrRecycled)
        {
            // Binds a recycled row to the holder at its current index; the row's
            // SceneObjectListItem reads everything it shows from that holder.
            InteractableObjectHolder info = Data[newOrRecycled.ItemIndex];
            SceneObjectListItem bloc = newOrRecycled.root.gameObject.GetComponent<SceneObjectListItem>();
            bloc.Init(info);
        }

        /// <summary>
        /// This and the two wrappers below change the rows shown but not ItemsToShow, so the next
        /// rebuild replaces whatever they set.
        /// </summary>
        public void AddItemsAt(int index, IList<InteractableObjectHolder> items)
        {
            Data.InsertItems(index, items);
        }

        public void RemoveItemsFrom(int index, int count)
        {
            Data.RemoveItems(index, count);
        }

        public void SetItems(IList<InteractableObjectHolder> items)
        {
            Data.ResetItems(items);
        }

        public void SetSparePartsToggleWithoutNotifying(bool value)
        {
            isShowingSpareParts.SetWithoutNotify(value);
        }

        /// <summary>
        /// Wraps the toggle in a SparePartsCommand whose action stores the value and rebuilds the
        /// list. Turning the filter on first clears the selection in ShowInPartsListManager.
        /// </summary>
        public void OnSparePartsOnly(bool val)
        {
            sparePartsCommand = new SparePartsCommand(val, (bool b) => { isShowingSpareParts.Value = b; FetchMoreItemsFromDataSourceAndUpdate(); });

            if (val)
            {
                ShowInPartsListManager.Instance.UnselectAllParts();
            }

            sparePartsCommand.Execute();
        }

        /// <summary>
        /// Static spare-parts filter read by both the list walk and the export; ResetList turns it
        /// off.
        /// </summary>
        public static bool ForceSpareParts = false;

        /// <summary>
        /// Rebuilds the list on every call. The first call made while Instance is unset also makes
        /// this object the Instance, subscribes to HighlightManager and raises onInit; the handler
        /// is removed before it is added, so it is never attached twice.
        /// </summary>
        public void RetrieveDataAndUpdate()
        {
            FetchMoreItemsFromDataSourceAndUpdate();
            if (Instance)
            {
                return;
            }
            Instance = this;
            SELVEVIK.Managers.HighlightManager.Instance.OnHighlight -= OnHighlight;
            SELVEVIK.Managers.HighlightManager.Instance.OnHighlight += OnHighlight;
            onInit?.Invoke();
        }

        /// <summary>
        /// Returns the displayed holders between two rows, inclusive and in display order,
        /// whichever row comes first. Example: from at index 7 and to at index 3 gives the five
        /// holders at 3 to 7, and a null to gives just [from]. Returns null when from is null or
        /// either holder is not in the current data.
        /// </summary>
        public List<InteractableObjectHolder> GetRange(InteractableObjectHolder from = null, InteractableObjectHolder to = null)
        {
            if (from == null)
            {
                return null;
            }

            if (to == null)
            {
                to = from;
            }

            int lower;
            if (Data.List.TryGetIndexOf(from, out lower) == false)
            {
                return null;
            }

            int higher;
            if (Data.List.TryGetIndexOf(to, out higher) == false)
            {
                return null;
            }

            var holders = new List<InteractableObjectHolder>();
            int start = Mathf.Min(lower, higher);
            int end = Mathf.Max(lower, higher);

            for (int i = start; i <= end; i++)
            {
                holders.Add(this.Data[i]);
            }

            return holders;
        }

        /// <summary>
        /// Re-walks the scene to refresh per-holder state (indent and the interactable, collapsed
        /// and parent-selected flags) without changing which rows are shown. The walk fills a fresh
        /// ItemsToShow that is then thrown away and the saved list restored. Afterwards each active
        /// visible row is told to redraw.
        /// </summary>
        public void RefreshSoft(bool updateAllInteractables = true)
        {
            if (updateAllInteractables)
            {
                List<InteractableObjectHolder> shownItems = ItemsToShow;
                ItemsToShow = new List<InteractableObjectHolder>();
                foreach (InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
                {
                    holder.ThisInteractableObject.HasPartName = true;
                    if (IsSearching)
                    {
                        AddInteractableObjectsForSearch(holder, 0, SearchField.text);
                    }
                    else
                    {
                        AddInteractableObjects(holder, 0);
                    }
                }
                ItemsToShow = shownItems;
            }

            if (_VisibleItems is not null && _VisibleItems.Count > 0)
            {
                foreach (ScenebjectDataHolder dataHolder in _VisibleItems)
                {
                    if (dataHolder.root.gameObject.activeInHierarchy)
                    {
                        SceneObjectListItem item = dataHolder.root.gameObject.GetComponent<SceneObjectListItem>();
                        item.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Creates the data helper on first use and loads a copy of ItemsToShow into it. Nothing is
        /// pushed while this GameObject is inactive, so the rows stay as they were until a rebuild
        /// runs while it is active.
        /// </summary>
        private void Refresh()
        {
            Data ??= new SimpleDataHelper<InteractableObjectHolder>(this, true);

            if (ItemsToShow is not null && gameObject.activeInHierarchy && ItemsToShow.Count >= 0)
            {
                Data.ResetItems(ItemsToShow.ToArray());
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a GameObject that has no entry in holders.
        /// </summary>
        public InteractableObjectHolder GetHolderFromGameObject(GameObject go)
        {
            return holders[go];
        }

        /// <summary>
        /// Full rebuild of ItemsToShow from the scene roots. If OSA is not initialized yet it only
        /// logs a warning and returns, leaving the previous list in place.
        /// </summary>
        private void FetchMoreItemsFromDataSourceAndUpdate()
        {
            if (!base.IsInitialized)
            {
                Debug.LogWarning("OSA Not initialized yet");
                return;
            }

            ItemsToShow = new List<InteractableObjectHolder>();
            if (unfilteredPartsIDList.Value is not null)
            {
                unfilteredPartsIDList.Value.Clear();
            }

            foreach (InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                holder.ThisInteractableObject.HasPartName = true;
                if (IsSearching)
                {
                    AddInteractableObjectsForSearch(holder, 0, SearchField.text);
                }
                else
                {
                    AddInteractableObjects(holder, 0);
                    // The first root holder walked after a search ends runs this block, which also
                    // replays OnItemSelected for every selected holder. wasSearching is false
                    // after that, so later roots skip the block.
                    if (wasSearching)
                    {
                        // The slicer is turned back on only when the search had turned it off.
                        if (isPausingSlicer) isSlicerOn.Value = true;
                        isPausingSlicer = false;
                        wasSearching = false;
                        foreach (InteractableObjectHolder selectedHolder in SelectedHolderRef)
                        {
                            OnItemSelected(selectedHolder, true, true);
                        }
                    }
                }
            }

            // Notified once after the whole walk, not once per added GUID.
            unfilteredPartsIDList.Notify();

            // X-ray stays paused for as long as a contextual-filtering search is active.
            isXrayPaused.Value = IsSearching && currentSearchSettingsData.Value.IsContextualFilteringEnabled;

            // While searching, the count is the number of matches; otherwise it is the total that
            // UpdateTotalParts computes over the holders dictionary.
            if (IsSearching)
            {
                int count = ItemsToShow.Count;
                showCountText.text = count.ToStringNumericFormat() ?? "";
            }
            else
            {
                UpdateTotalParts();
            }

            RefreshSelectedCount();
            Refresh();
        }

        private void OpenExportImportPanel()
        {
            OnExportImportPanelOpenedEvent.Invoke();
        }

        /// <summary>
        /// Exports every root holder with its children and names the file after the active digital
        /// twin.
        /// </summary>
        private void ExportAllPartsFound()
        {
            activeDigitalTwinName = activeDigitalTwin.Value.ProcedureName;
            ExportInteractableObjects(RuntimeSceneManager.Instance.allSceneInteractableObjects, true);
        }

        /// <summary>
        /// Exports only the selected holders, each at depth 0 and without children. The file is
        /// named after the first holder the set yields; an empty selection gives the default name
        /// and a sheet holding only the header.
        /// </summary>
        private void ExportSelectedParts()
        {
            activeDigitalTwinName = SelectedHolderRef.Count == 0 ? null : SelectedHolderRef.First().ThisInteractableObject.Name;
            ExportInteractableObjects(SelectedHolderRef, false);
        }

        /// <returns> data having additional information </returns>
        public static List<string[]> ExportInteractableObjects(IEnumerable<InteractableObjectHolder> interactableObjects, bool includeChildrenParts, string filename = null, bool openFile = true, string exportFolder = null)
        {
            // A second request while one export runs returns null: interactive requests (openFile)
            // get a toast, others a log warning.
            if (doneExporting == false)
            {
                if (openFile)
                {
                    ToastManager.Show("Please wait for the current export to finish");
                }
                else
                {
                    Debug.LogWarning("Exporting already in progress - new export request will not be executed");
                }
                return null;
            }
            doneExporting = false;

            // Rows are built here on the calling thread, including all use of the shared static
            // StringBuilder, before any work moves to the background task.
            List<string[]> data = new List<string[]>
            {
                PartListExcelHeader
            };

            foreach (InteractableObjectHolder holder in interactableObjects)
            {
                // With children, the holder's stored list indent is the starting depth; without
                // children, every row sits at depth 0.
                int indent = includeChildrenParts ? holder.Indent : 0;
                AddInteractableObjectsToPrint(data, holder, indent, includeChildrenParts);
            }

            // The default name is "export", or the twin name plus " CAD List" or " FPC List"
            // passed through MakeValidFileName. Example: twin "Pump" with a CAD list gives "Pump
            // CAD List.xlsx". An explicit filename is used as given.
            if (filename == null)
            {
                filename = "export";
                if (activeDigitalTwinName.IsNullOrEmpty() == false)
                {
                    filename = activeDigitalTwinName + (PartsCatalogLists.IsCADList ? " CAD List" : " FPC List");
                    filename = Functions.MakeValidFileName(filename);
                }
            }

            if (exportFolder == null)
            {
                exportFolder = Functions.GetSavedFilesFolder("Data");
            }

            string exportPath = Path.Combine(exportFolder, filename + ".xlsx");

            CancellationTokenSource source = new CancellationTokenSource();
            // Interactive exports show a loading toast that closes when doneExporting turns true,
            // shows the Excel handler's progress, and cancels the token if the user cancels. This
            // reads Instance, so the list must already be registered.
            if (openFile)
            {
                Instance.OnLoadingRequestEvent.Invoke(
                    new Frontline.ScriptableData.LoadingToastRequestData()
                    {
                        Message = "Exporting...",
                        EndCondition = () => doneExporting,
                        ProgressFunc = PartsListExcelHandler.GetProgress,
                        OnCancel = () =>  source.Cancel()
                    }
                );
            }
            // The write is not awaited, so the returned rows are available at once while the file
            // is still being written.
            ExportDataToExcelAsync(openFile, exportFolder, data, exportPath, source);

            // The returned list holds the header row at index 0.
            return data;
        }

        /// <summary>
        /// Writes the file on a thread-pool task. On failure it shows a toast through the
        /// dispatcher, because UI work must run on the main thread, and clears the busy flag. On
        /// success it clears the flag too, after opening the export folder when openFile is set.
        /// </summary>
        private static void ExportDataToExcelAsync(bool openFile, string exportFolder, List<string[]> data, string exportPath, CancellationTokenSource source)
        {
            Task.Run(() =>
            {
                bool success = PartsListExcelHandler.ExportParts(data, exportPath);

                if (!success)
                {
                    Dispatcher.Current.BeginInvoke(() => ToastManager.Show("Export failed"));
                    doneExporting = true;
                    return;
                }

                // A cancellation that arrives after a successful write throws
                // OperationCanceledException inside the task and skips opening the folder and
                // resetting the flag; the callback registered below resets the flag instead.
                if (source.Token.IsCancellationRequested)
                {
                    source.Token.ThrowIfCancellationRequested();
                }

                if (openFile)
                {
                    // Forward slashes become backslashes so the shell receives a Windows-style
                    // folder path.
                    Process.Start($"{exportFolder.Replace("/", "\\")}");
                }

                doneExporting = true;
            }, source.Token);

            CancellationToken t = source.Token;

            // Cancelling also cancels the Excel handler's own token and frees the busy flag, so a
            // cancelled export does not block the next one. If the token is cancelled before the
            // task starts, Task.Run never runs the delegate.
            t.Register(() =>
            {
                PartsListExcelHandler.ExcelCancellationTokenSource.Cancel();
                doneExporting = true;
            });
        }

        /// <summary>
        /// Shared by AddInteractableObjectsToPrint. The text is copied out with ToString before the
        /// method recurses, so nested calls can reuse the builder.
        /// </summary>
        static StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Adds one row per holder that passes the spare-parts filter, then recurses into active
        /// children one level deeper. Column 0 is the depth followed by one dash per level; for
        /// example, indent 2 gives "2 - - ". Parts without catalog data get no catalog id and
        /// default to not grouped and Displayed. A holder that fails the filter adds no row, but
        /// its children are still visited.
        /// </summary>
        private static void AddInteractableObjectsToPrint(List<string[]> data, InteractableObjectHolder holder, int indent, bool includeChildren = true)
        {
            if (IsSparePartsOnlyConditionMet(holder))
            {
                string[] row = new string[8];
                sb.Clear();
                sb.Append($"{indent} ");

                for (int i = 0; i < indent; i++)
                {
                    sb.Append("- ");
                }

                row[0] = sb.ToString();

                var interactableObjectData = holder.ThisInteractableObject;

                row[1] = interactableObjectData.Name;
                row[3] = interactableObjectData.IsSparePart.ToString();
                row[4] = interactableObjectData.AdditionalInformation;

                if (PartsCatalogLists.DataCollection.TryGetValue(interactableObjectData.GameobjectGUID, out var catalogData))
                {
                    row[2] = catalogData.MetaData.CatalogID;
                    row[5] = catalogData.ViewData.IsGrouped.ToString();
                    row[6] = catalogData.ViewData.Visibility.ToString();
                }
                else
                {
                    row[5] = false.ToString();
                    row[6] = PartsCatalogViewData.VisibilityType.Displayed.ToString();
                }

                row[7] = interactableObjectData.GameobjectGUID;

                data.Add(row);
            }
            // Children come through RunForHolderActiveChildren with no stop condition, so
            // collapsed state does not shorten the export. Inactive GameObjects are still left
            // out, and so are grouped children unless the catalog is being edited.
            if (includeChildren)
            {
                RunForHolderActiveChildren(holder, (childHolder) => AddInteractableObjectsToPrint(data, childHolder, indent + 1, includeChildren));
            }
        }

        /// <summary>
        /// Used as the stop condition when walking children: a true result keeps the holder's
        /// children out of the list. That happens for collapsed holders outside editing mode and
        /// for holders marked not interactable.
        /// </summary>
        private bool ShouldAddChildrenToList(InteractableObjectHolder holder)
        {
            return (holder.IsCollapsed && IsEditingPartsCatalog == false) || (holder.IsInteractable == false);
        }

        /// <summary>
        /// With ForceSpareParts false every holder passes; with it true only spare parts do.
        /// </summary>
        public static bool IsSparePartsOnlyConditionMet(InteractableObjectHolder holder) => !ForceSpareParts || holder.ThisInteractableObject.IsSparePart;

        /// <summary>
        /// Hierarchy walk: adds the holder to ItemsToShow when it passes the part-name,
        /// excluded-name and spare-parts tests, records its depth, and descends into its children.
        /// It also writes interactable, collapsed and parent-selected state onto every holder it
        /// reaches. Example: outside editing, a grouped holder is marked collapsed, its children
        /// are flagged not interactable, and the stop condition keeps them out of the list.
        /// </summary>
        public void AddInteractableObjects(InteractableObjectHolder holder, int indent, bool isActive = true, bool isParentSelected = false)
        {
            if (DontNeedToDrawPart(holder)) return;

            bool isGrouped = PartsCatalogLists.IsPartGrouped(holder.interactable.ObjectData.GameobjectGUID, IsEditingPartsCatalog);
            holder.IsInteractable = isActive;
            holder.IsCollapsed = isGrouped;
            holder.IsParentSelected = isParentSelected;

            bool entryConditionMet = holder.ThisInteractableObject.HasPartName || !ForcePartNumberOnly;
            bool searchFilterCondition = !holder.ThisInteractableObject.Name.Contains(this.excludeKeyword);
            bool sparePartsOnlyConditionMet = IsSparePartsOnlyConditionMet(holder);
            bool isChildActive = !isGrouped || isEditingPartsCatalog;

            if (entryConditionMet && searchFilterCondition && sparePartsOnlyConditionMet)
            {
                ItemsToShow.Add(holder);
                holder.Indent = indent;

                // A listed holder whose IsOpen is false hides its subtree.
                if (!holder.IsOpen) return;

                // A child is treated as parent-selected when this holder or any ancestor is
                // selected.
                RunForHolderActiveChildren(holder, (childHolder) => AddInteractableObjects(childHolder, indent + 1, isChildActive, holder.IsSelected || isParentSelected), ShouldAddChildrenToList);
            }
            else
            {
                // A holder that fails the tests is not listed, but its children are still walked
                // without an IsOpen check. So a non-spare assembly can still show its spare
                // children, one level deeper than the unlisted parent.
                RunForHolderActiveChildren(holder, (childHolder) => AddInteractableObjects(childHolder, indent + 1, isChildActive, holder.IsSelected || isParentSelected), ShouldAddChildrenToList);
            }
        }

        /// <summary>
        /// Calls action for each direct child whose own GameObject is active, skipping grouped
        /// children unless the catalog is being edited. When breakCondition returns true for the
        /// parent, no child is visited. It reads Instance, so the list must be registered first.
        /// </summary>
        private static void RunForHolderActiveChildren(InteractableObjectHolder holder, Action<InteractableObjectHolder> action, Func<InteractableObjectHolder, bool> breakCondition = null)
        {
            if (breakCondition is not null && breakCondition(holder))
                return;

            foreach (InteractableObjectHolder childHolder in holder.InteractableObjectChildren)
            {
                if (!childHolder.interactable.gameObject.activeSelf) continue;
                if (childHolder.HasGroupParent && !Instance.IsEditingPartsCatalog) continue;

                action?.Invoke(childHolder);
            }
        }

        public TMPro.TMP_InputField GetSearchField()
        {
            return SearchField;
        }

        /// <summary>
        /// Null or empty gives an empty string. Otherwise backslashes are doubled, spaces around
        /// commas removed and quotes doubled, and the result is wrapped in quotes. Example: a"b, c
        /// becomes "a""b,c".
        /// </summary>
        static string FixStringForCSV(string s)
        {
            if (s.IsNullOrEmpty())
            {
                return string.Empty;
            }
            s = s.Replace("\\", "\\\\");
            s = '"' + s
                .Replace(", ", ",")
                .Replace(" ,", ",")
                .Replace("\"", "\"\"") + '"'; // `"Odd",6,"""Milk"", duds"
            return s;
        }

        /// <summary>
        /// Named search filters: each key maps to whether the filter is forced on and the test a
        /// holder must pass while the filter applies.
        /// </summary>
        private readonly Dictionary<string, (bool isEnabled, Func<InteractableObjectHolder, bool> query)> filterQueries = new Dictionary<string, (bool isEnabled, Func<InteractableObjectHolder, bool> query)>();

        /// <summary>
        /// Forces a registered filter on or off and keeps its test; unknown keys are ignored.
        /// </summary>
        public void ForceSearchFilterQuery(string query, bool state)
        {
            if(filterQueries.ContainsKey(query))
            {
                filterQueries[query] = new(state, filterQueries[query].query);
            }
        }

        /// <summary>
        /// A filter applies to a word when it is forced on or when the word contains its key. Any
        /// applying filter the holder fails makes the result false, and with no filter applying the
        /// result is true.
        /// </summary>
        private bool CheckQueries(string search, InteractableObjectHolder holder)
        {
            foreach (var filterQuery in filterQueries)
            {
                if (filterQuery.Value.isEnabled || search.Contains(filterQuery.Key))
                {
                    if (!filterQuery.Value.query(holder))
                    {
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// The key includes the double quotes, so only a search word containing the quoted phrase,
        /// quotes included, limits matches to spare parts.
        /// </summary>
        private void InitQueries()
        {
            filterQueries["\"spare part\""] = new(false, (holder) => holder.ThisInteractableObject.IsSparePart);
        }

        /// <summary>
        /// Copies str character by character, drops any character that matches the punctuation
        /// tested below, and keeps the rest in order.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if (!(c == ',' || c == ',' || c == '_' || c == '?'))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Splits on the separator, trims and lowercases each piece, and drops empty pieces.
        /// Example with ',': " Bolt, ,NUT " gives "bolt" and "nut".
        /// </summary>
        IEnumerable<string> GetSearchWords(string searchText, char separator)
        {
            return searchText
            .Split(separator)
            .Select(word => word.Trim().ToLower())
            .Where(word => !string.IsNullOrEmpty(word));
        }

        /// <summary>
        /// Builds the search terms from the settings. By default the whole text, lowercased,
        /// trimmed and passed through MergeMultipleSpaces, is one term; in multiple-word mode each
        /// separated word is its own term.
        /// </summary>
        private void AddInteractableObjectsForSearch(InteractableObjectHolder holder, int indent, string searchText)
        {
            char separator = currentSearchSettingsData.Value.Separator;
            List<string> wordsToSearch = new List<string>() { searchText.ToLower().Trim().MergeMultipleSpaces() };
            if (currentSearchSettingsData.Value.IsSearchMultipleWords) wordsToSearch = GetSearchWords(searchText, separator).ToList();

            AddInteractableObjectsForSearch(holder, indent, wordsToSearch);
        }

        /// <summary>
        /// Flat search walk: every descendant is visited regardless of IsOpen, and matches are
        /// listed at indent 0. A holder is listed when some word is found in its searchField before
        /// any word fails the filters; words are tried in order, and the first decisive word ends
        /// the loop. Example: with words bolt and nut, a holder whose searchField contains "nut"
        /// but not "bolt" is listed.
        /// </summary>
        private void AddInteractableObjectsForSearch(InteractableObjectHolder holder, int indent, List<string> wordsToSearch, bool containChildrenInUnfilteredList = true)
        {
            if (DontNeedToDrawPart(holder)) return;

            bool canAddElement = false;
            if (holder is not null && holder.ThisInteractableObject is not null)
            {
                foreach (string word in wordsToSearch)
                {
                    if (!CheckQueries(word, holder))
                    {
                        canAddElement = false;
                        break;
                    }

                    // string.Contains is an ordinal, case-sensitive test, and the words are
                    // already lower-case.
                    if (holder.ThisInteractableObject.searchField.Contains(word))
                    {
                        canAddElement = true;
                        break;
                    }
                }

                if (canAddElement)
                {
                    ItemsToShow.Add(holder);
                    holder.Indent = indent;
                }
                else if(containChildrenInUnfilteredList)
                {
                    unfilteredPartsIDList.Value.Add(holder.ThisInteractableObject.GameobjectGUID);
                }
            }
            if (holder.InteractableObjectChildren is not null)
            {
                foreach (InteractableObjectHolder childrenHolder in holder.InteractableObjectChildren)
                {
                    // Once a holder matches, the flag passed to its children turns false and stays
                    // false for the remaining siblings, so unmatched descendants of a match are
                    // not recorded as unfiltered. A false flag never turns back to true further
                    // down.
                    if (containChildrenInUnfilteredList)
                    {
                        containChildrenInUnfilteredList = !canAddElement;
                    }
                    // Children also get indent 0, which keeps the results flat.
                    AddInteractableObjectsForSearch(childrenHolder, 0, wordsToSearch, containChildrenInUnfilteredList);
                }
            }
        }

        /// <summary>
        /// Null data gives a null GUID and therefore a null result.
        /// </summary>
        public InteractableObject GetInteractiveObject(InteractableObject.InteractibleObjectData data)
        {
            return GetInteractiveObject(data?.GameobjectGUID);
        }

        /// <summary>
        /// Builds the lookup first if needed, and returns null for a null or unknown GUID instead
        /// of throwing.
        /// </summary>
        public InteractableObject GetInteractiveObject(string gameObjectGuid)
        {
            InitializeGuidToIntaractableObject();
            if (gameObjectGuid != null && this.guidToInteractableObject != null && guidToInteractableObject.ContainsKey(gameObjectGuid))
            {
                return this.guidToInteractableObject[gameObjectGuid];
            }
            return null;
        }

        /// <summary>
        /// Rebuilds whenever the map is missing or empty, so a scene with no parts is rescanned on
        /// every lookup. Null entries are skipped, and a GUID seen twice keeps the last object.
        /// </summary>
        private void InitializeGuidToIntaractableObject()
        {
            if (this.guidToInteractableObject is null || this.guidToInteractableObject.Count == 0)
            {
                this.guidToInteractableObject = new Dictionary<string, InteractableObject>();
                foreach (ZeroStateManager zeroStateManager in ZeroStateManager.allSceneZeroStateManager)
                {
                    foreach (InteractableObject interactableObject in zeroStateManager.AllChildInteractableObject)
                    {
                        if (interactableObject == null)
                        {
                            continue;
                        }
                        this.guidToInteractableObject[interactableObject.ObjectData.GameobjectGUID] = interactableObject;
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides a holder and its descendants, raising onHideSingleHolderEvent and asking
        /// the scene manager to notify all listeners.
        /// </summary>
        public void HideOrShowElement(InteractableObjectHolder holder, bool isVisible)
        {
            IsolateElement(holder, isVisible, true, false, true);
        }

        /// <summary>
        /// onHideSingleHolderEvent receives the hidden state, which is the inverse of isVisible.
        /// dontInvoke suppresses the event while the scene visibility still changes.
        /// </summary>
        public void IsolateElement(InteractableObjectHolder holder, bool isVisible, bool runRecursively = true, bool dontInvoke = false, bool notifyAll = false)
        {
            if (!dontInvoke)
            {
                onHideSingleHolderEvent?.Invoke(holder.GameObjectRef, !isVisible);
            }
            RuntimeSceneManager.Instance.SetObjectVisibility(holder.interactable, isVisible, notifyAll, runRecursively);
        }

        /// <summary>
        /// When false, ResetList leaves scene visibility as it is and does not rebuild the list.
        /// </summary>
        public bool ResetListOnPanelClosed = true;

        /// <summary>
        /// Returns the list to its default view: highlights and search cleared, spare-part forcing
        /// off, each root marked visible and collapsed through RunRecursive. The scene visibility
        /// reset and the rebuild happen only when ResetListOnPanelClosed is set.
        /// </summary>
        public void ResetList()
        {
            ResetHighlight();
            ResetSearch();
            ForceSpareParts = false;
            foreach (InteractableObjectHolder holder in RuntimeSceneManager.Instance.allSceneInteractableObjects)
            {
                holder.IsVisible = true;
                holder.RunRecursive((holder) => holder.IsOpen = false);
            }
            if (ResetListOnPanelClosed)
            {
                RuntimeSceneManager.Instance.ResetObjectsVisibility();
                FetchMoreItemsFromDataSourceAndUpdate();
            }
        }

        public void UnselectAll()
        {
            UnselectAll(true);
        }

        /// <summary>
        /// Clears the selected flags on every selected holder and redraws their catalog rows, then
        /// empties both selection collections and updates the count text.
        /// </summary>
        public void UnselectAll(bool refresh)
        {
            if (SelectedHolderRef is not null)
            {
                foreach (InteractableObjectHolder holderRef in SelectedHolderRef)
                {
                    holderRef.IsSelected = false;
                    holderRef.IsSelectedForShowInPartsList = false;
                    if (holderRef.listItemInPartsCatalog)
                    {
                        holderRef.listItemInPartsCatalog.Refresh();
                    }
                }

                SelectedHolderRef.Clear();
                RefreshSelectedCount();
            }

            ActiveGO?.Clear();
        }

        /// <summary>
        /// Any visibility change in the scene triggers a full rebuild.
        /// </summary>
        private void OnVisibilityChanged()
        {
            RetrieveDataAndUpdate();
        }

        /// <summary>
        /// Adds the holder to the selection; holders without an InteractableObject are ignored. The
        /// count text is updated only when the set actually grew.
        /// </summary>
        private void AddItem(InteractableObjectHolder objToSelect)
        {
            SELVEVIK.Tools.InteractableObject script = objToSelect.interactable;
            if (script == null)
            {
                return;
            }

            if (!ActiveGO.Contains(script.gameObject))
            {
                ActiveGO.Add(script.gameObject);
            }

            if (SelectedHolderRef.Add(objToSelect))
            {
                RefreshSelectedCount();
            }
        }

        private void RefreshSelectedCount()
        {
            showSelectedCountText.text = GetSelectedPartsCount().ToStringNumericFormat();
        }

        /// <summary>
        /// Handles a click on a row. state true replaces the selection with this holder, or adds it
        /// when additive. state false with additive removes only this holder. state false with more
        /// than one holder selected keeps just this holder, still selected. Otherwise the selection
        /// is cleared and this holder stays unselected. Outside a search, OnItemSelected runs
        /// afterwards.
        /// </summary>
        public void SelectItem(InteractableObjectHolder objToSelect, bool state, bool additive = false)
        {
            objToSelect.IsSelected = state;
            // Looked up before the branches because the additive removal needs the GameObject to
            // drop from ActiveGO.
            InteractableObject isInteractiveObject = GetInteractiveObject(objToSelect.ThisInteractableObject);

            if (state)
            {
                if (!additive)
                {
                    UnselectAll();
                }

                AddItem(objToSelect);
                objToSelect.IsSelected = true;
            }
            else if (additive)
            {
                ActiveGO.RemoveAll(o => isInteractiveObject != null && o == isInteractiveObject.gameObject);
                SelectedHolderRef.Remove(objToSelect);
                RefreshSelectedCount();
                objToSelect.IsSelected = false;
            }
            else if (SelectedHolderRef.Count > 1)
            {
                UnselectAll();
                AddItem(objToSelect);
                objToSelect.IsSelected = true;
            }
            else
            {
                UnselectAll(false);
                objToSelect.IsSelected = false;
            }

            if (IsSearching == false)
            {
                OnItemSelected(objToSelect, state, additive);
            }
        }

        /// <summary>
        /// Unhighlights with updateList false, because removing from HighlightedGameObjects inside
        /// List.ForEach would make ForEach throw; the list is then cleared in one step.
        /// </summary>
        private void ResetHighlight()
        {
            HighlightedGameObjects.ForEach(highlightedGameObject =>
            {
                HighlightElement(highlightedGameObject, false, updateList: false);
            });
            HighlightedGameObjects.Clear();

            // Only the rows in the current ItemsToShow have their flag reset.
            ItemsToShow.ForEach(item => item.IsHighlighted = false);
        }

        /// <summary>
        /// Objects highlighted through HighlightElement with updateList on; ResetHighlight undoes
        /// and clears them.
        /// </summary>
        public List<GameObject> HighlightedGameObjects;

        /// <summary>
        /// Handler for HighlightManager. It mirrors the new highlight state onto the holder of that
        /// GameObject, if holders lists it, and redraws rows only when refreshUI is set.
        /// </summary>
        private void OnHighlight(GameObject gameObject, Color color, HighlightOptions options, bool isHighlighted, bool refreshUI = false)
        {
            if (holders != null && holders.TryGetValue(gameObject, out InteractableObjectHolder holder))
            {
                holder.IsHighlighted = isHighlighted;
            }

            if (refreshUI)
            {
                RefreshSoft();
            }
        }

        private void ResetSearch()
        {
            // Setting the text without notifying skips OnSearch, so IsSearching is cleared here.
            SearchField.SetTextWithoutNotify("");
            IsSearching = false;
        }

        /// <summary>
        /// With updateList true, the object is added to or removed from HighlightedGameObjects so
        /// ResetHighlight can undo it later. Highlighting uses the extract manager's active color.
        /// </summary>
        public void HighlightElement(GameObject gameObjectToHighlight, bool state, bool updateList = true)
        {
            if (updateList)
            {
                if (state)
                {
                    HighlightedGameObjects.Add(gameObjectToHighlight);
                }
                else
                {
                    HighlightedGameObjects.Remove(gameObjectToHighlight);
                }
            }

            if (state)
            {
                SELVEVIK.Managers.HighlightManager.Instance.HighlightObject(gameObjectToHighlight, ExtractManager.Instance.ActiveColor, null, 0, true);
            }
            else
            {
                SELVEVIK.Managers.HighlightManager.Instance.UnHighlightObject(gameObjectToHighlight, false);
            }
        }

        /// <summary>
        /// Selecting a single row during a search clears the search; the text change runs OnSearch
        /// through onValueChanged. The row's ancestors are then opened, and the list scrolls to the
        /// row if ItemsToShow contains it.
        /// </summary>
        public void OnItemSelected(InteractableObjectHolder item, bool selected, bool isCtrlPressed)
        {
            if (selected && isCtrlPressed == false)
            {
                if (SearchField.text != "")
                {
                    SearchField.text = "";
                    OpenHierarchyToItem(item);
                    ScrollToItem(item);
                }
            }
        }

        /// <summary>
        /// Does nothing when the holder is not in ItemsToShow; otherwise it scrolls so the row's
        /// index aligns with the start of the viewport.
        /// </summary>
        public void ScrollToItem(InteractableObjectHolder item)
        {
            int index = -1;

            if (ItemsToShow.Contains(item))
            {
                index = ItemsToShow.IndexOf(item);
            }

            if (index >= 0)
            {
                ScrollTo(index, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// Opens every ancestor up to the root but not the item itself, so the item is reached by
        /// the hierarchy walk.
        /// </summary>
        public void OpenHierarchyToItem(InteractableObjectHolder item)
        {
            for (InteractableObjectHolder parent = item.parent; parent != null; parent = parent.parent)
            {
                parent.IsOpen = true;
            }
        }

        /// <summary>
        /// The order follows the set's enumeration.
        /// </summary>
        public List<GameObject> GetSelectedGameobjects()
        {
            List<GameObject> gameObjects = new List<GameObject>();
            foreach (InteractableObjectHolder holder in SelectedHolderRef)
            {
                gameObjects.Add(holder.GameObjectRef);
            }
            return gameObjects;
        }

        /// <summary>
        /// Shows the selection info and the done button, then opens the catalog panel.
        /// </summary>
        public void OpenWithDoneButton()
        {
            ShowDoneButton(true);
            SceneRefs.instance.PartsCatalogPanel.OpenPanel();
        }

        private void ShowDoneButton(bool show)
        {
            animationBuilderSelectionInfo.gameObject.SetActive(show);
            AnimationBuilderDoneButton.transform.parent.gameObject.SetActive(show);
        }

        /// <summary>
        /// Attaches the caller's callback once per Start: clicking Done passes the selected
        /// GameObjects, and closing the panel passes null. Later calls are ignored while
        /// isButtonSet is true, even with a different callback.
        /// </summary>
        public void SetDoneButton(Action<List<GameObject>> cb)
        {
            if (isButtonSet)
            {
                return;
            }

            AnimationBuilderDoneButton.clicked += () =>
            {
                cb?.Invoke(GetSelectedGameobjects());
            };

            SceneRefs.instance.PartsCatalogPanel.OnClose.AddListener(() =>
            {
                cb?.Invoke(null);
            });
            isButtonSet = true;
        }

        public void CloseWithDoneButton()
        {

        }

        public void SetEditingState(bool state)
        {
            IsEditingPartsCatalog = state;
        }

        /// <summary>
        /// The colors are held statically on SceneObjectListItem, so they apply to every row;
        /// ResetColors turns custom colors back off.
        /// </summary>
        public void SetColors(Color selected, Color parentSelected)
        {
            SceneObjectListItem.SetColors(selected, parentSelected);
        }

        public void ResetColors()
        {
            SceneObjectListItem.customColors = false;
        }

        /// <summary>
        /// Counts holders that exist and whose GameObject is active. Spare mode also requires
        /// IsSparePart and always leaves out grouped children; otherwise grouped children count
        /// only while the catalog is being edited. Example: three active holders, one of them a
        /// grouped child, count 2 outside editing and 3 while editing.
        /// </summary>
        public static int CalculateTotalParts(ICollection<InteractableObjectHolder> values, bool sparePartsOnly)
        {
            return values.Count(interactable =>
            {
                if (sparePartsOnly)
                {
                    return interactable != null && interactable.interactable != null
                        && interactable.interactable.gameObject.activeSelf && !interactable.HasGroupParent
                        && interactable.interactable.ObjectData.IsSparePart;
                }

                return interactable != null && interactable.interactable != null && interactable.interactable.gameObject.activeSelf
                    && (!interactable.HasGroupParent || Instance.IsEditingPartsCatalog);
            });
        }

        /// <summary>
        /// Without a collection, it counts every holder in the holders dictionary, not just the
        /// rows shown.
        /// </summary>
        public void UpdateTotalParts(ICollection<InteractableObjectHolder> values = null)
        {
            bool sparePartsOnly = isShowingSpareParts.Value;

            TotalCount = 0;

            if (values is null)
            {
                values = holders.Values;
            }

            TotalCount = CalculateTotalParts(values, sparePartsOnly);

            showCountText.text = TotalCount.ToStringNumericFormat() ?? "";
        }

        /// <summary>
        /// Shows the triangle count of the selected parts
        /// </summary>
        /// <param name="polyCount"></param>
        private void OnPolyCountChanged(int polyCount)
        {
            vertexCountText.text = polyCount.ToStringNumericFormat();
        }

        /// <summary> 
        /// Sets the visibility of the total triangle count in the Scene Objects panel 
        /// </summary>
        /// <param name="state">Whether or not the component is visible</param>
        private void SetVertexCountVisibility(bool state)
        {
            vertexCountHolder.SetActive(state);
        }

        /// <summary>
        /// Recomputes the triangle total whenever the selected parts change; setting the variable
        /// updates the count text through OnPolyCountChanged.
        /// </summary>
        private void OnSelectedPartsChanged(Dictionary<string, GameObject> obj)
        {
            selectedPartsPolyCount.Value = CalculateTotalPolyCount(obj.Values.ToList());
        }

        /// <summary>
        /// triangles lists three vertex indices per triangle, so its length divided by 3 is the
        /// triangle count; for example, 36 indices give 12. Meshes of all child MeshFilters are
        /// summed, and filters without a mesh are skipped.
        /// </summary>
        private int CalculateTotalPolyCount(List<GameObject> objects)
        {
            int total = 0;
            foreach (GameObject obj in objects)
            {
                foreach (MeshFilter filter in obj.GetComponentsInChildren<MeshFilter>())
                {
                    if (filter.sharedMesh != null)
                    {
                        total += filter.sharedMesh.triangles.Length / 3;
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// The count is the size of SelectedHolderRef.
        /// </summary>
        public int GetSelectedPartsCount(bool countOnlySpareParts = false)
        {
            return SelectedHolderRef.Count;
        }
        #endregion
    }

}
