/*
 * Renders a knowledge-base page as the model library panel. Procedures are split into two lists:
 * VirtualClassRoom entries go to the digital twins list, and all others go to the
 * items-and-folders list. Draw has two modes. A projects page resets the panel to the items list
 * and hides navigation. A folder page fills both lists by reusing existing row viewers and hiding
 * leftovers. The whole panel shows or hides with a shared bool variable through a CanvasGroup. Row
 * clicks, back buttons and search edits are forwarded to the events object from the Viewer base.
 */
using System.Linq;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static AppIcons;

namespace SELVEVIK.Scripts.VirtualMeetingRoom.Managers
{
    [RequireComponent(typeof(CanvasGroup))]
    public class DigitalTwinsLibraryViewer : Viewer<KnowledgeBasePageData, KnowledgeBaseItemEvents>
    {
        [SerializeField] private FrontlineInputField search;
        [SerializeField] private FrontlineIcon searchMagnifyingGlass;
        [SerializeField] private FrontlineButton clearSearchButton;
        [SerializeField] private GameObject searchHolder;
        [SerializeField] private GameObject previousFolderButtonHolder;
        [SerializeField] private FrontlineButton previousFolderButton;
        [SerializeField] private FrontlineButton returnToProjectsButton;

        [SerializeField] private GameObject togglesHolder;
        [SerializeField] private FrontlineButton itemsAndFoldersToggle;
        [SerializeField] private GameObject itemsAndFoldersContentHolder;
        [SerializeField] private RectTransform itemsAndFoldersContent;
        [SerializeField] private GameObject digitalTwinsContentHolder;
        [SerializeField] private RectTransform digitalTwinsContent;
        [SerializeField] private FrontlineText folderName;

        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isModelLibraryOpen;
        private CanvasGroup canvasGroup;
        private bool hasPreviousFolder;

        void Start()
        {
            TryGetComponent<CanvasGroup>(out canvasGroup);
            // canvasGroup must be fetched before this call, since TogglePanel uses it without a
            // null check. The current value is applied before subscribing, so the panel starts in
            // the right state.
            TogglePanel(isModelLibraryOpen.Value);

            isModelLibraryOpen.OnValueChanged += TogglePanel;
            previousFolderButtonHolder.SetActive(false);

            // Only switching the toggle on has an effect. Showing the items list swaps the
            // return-to-projects button for the previous-folder button.
            itemsAndFoldersToggle.onValueChanged += (value) =>
            {
                if (value)
                {
                    digitalTwinsContentHolder.SetActive(false);
                    itemsAndFoldersContentHolder.SetActive(true);
                    SetPreviousButtonsState(false);
                }
            };

            searchHolder.gameObject.SetActive(false);

            // An empty search shows the magnifying glass; any text shows the clear button instead.
            search.onValueChanged += (value) =>
            {
                bool isNullOrEmpty = string.IsNullOrEmpty(value);

                searchMagnifyingGlass.gameObject.SetActive(isNullOrEmpty);
                clearSearchButton.gameObject.SetActive(!isNullOrEmpty);
            };

            clearSearchButton.clicked += () =>
            {
                // Clears through the text property, not SetTextWithoutNotify as Draw does.
                search.text = "";
            };

            clearSearchButton.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            // The base cleanup runs before the variable subscription is removed.
            base.OnDestroy();
            isModelLibraryOpen.OnValueChanged -= TogglePanel;
        }

        private void TogglePanel(bool state)
        {
            canvasGroup.alpha = state ? 1 : 0;
            canvasGroup.blocksRaycasts = state;
            canvasGroup.interactable = state;
        }

        private void SetPreviousButtonsState(bool isDigitalTwinsList)
        {
            previousFolderButton.gameObject.SetActive(!isDigitalTwinsList);
            returnToProjectsButton.gameObject.SetActive(isDigitalTwinsList);
        }

        public override void Draw(KnowledgeBasePageData data)
        {
            // A null ShowSearch leaves the search box as it is.
            if (data.ShowSearch != null)
            {
                if (data.ShowSearch.Value)
                {
                    searchHolder.SetActive(true);
                    search.SetTextWithoutNotify(data.CurrentSearch);
                }
                else
                {
                    searchHolder.SetActive(false);
                }
            }

            // A non-null Projects marks a projects page. Here the search holder always ends up
            // hidden, overriding the ShowSearch handling above.
            if (data.Projects != null)
            {
                hasPreviousFolder = false;
                previousFolderButtonHolder.SetActive(false);
                // Sets the toggle without running its handler, so the button states are not
                // changed from here.
                itemsAndFoldersToggle.SetIsOnWithoutNotify(true);
                togglesHolder.gameObject.SetActive(false);
                digitalTwinsContentHolder.SetActive(false);
                itemsAndFoldersContentHolder.SetActive(true);
                folderName.gameObject.SetActive(false);
                itemsAndFoldersContent.ForceRebuild();
                digitalTwinsContent.ForceRebuild();
                searchHolder.gameObject.SetActive(false);
            }
            else
            {
                hasPreviousFolder = true;
                // The previous-folder button is shown only while the search is empty.
                previousFolderButtonHolder.SetActive(search.text.Length == 0);
                previousFolderButton.textRef.text = data.PreviousFolderName;

                PopulateFoldersAndProcedures(data);
                // If the items list ended up inactive, the digital twins list is showing, so the
                // return-to-projects button is shown instead.
                SetPreviousButtonsState(!itemsAndFoldersContentHolder.gameObject.activeSelf);

                if (string.IsNullOrEmpty(data.CurrentFolderName))
                {
                    folderName.gameObject.SetActive(false);
                }
                else
                {
                    folderName.gameObject.SetActive(true);
                    folderName.text = data.CurrentFolderName;
                }

                itemsAndFoldersContent.ForceRebuild();
                digitalTwinsContent.ForceRebuild();
            }
        }

        /// <summary>
        /// Child counts are taken before population, so viewers added past them are never hidden.
        /// For example, with 5 existing rows and 3 procedures, rows 0 to 2 are reused and rows 3
        /// and 4 are hidden. With 7 procedures, all 5 are reused, 2 are added and none are hidden.
        /// </summary>
        private void PopulateFoldersAndProcedures(KnowledgeBasePageData data)
        {
            var contentCount = itemsAndFoldersContent.childCount;
            var currentIndex = 0;

            SetPanelsVisibility(data);

            PopulateProcedures(data, contentCount, out var digitalTwinsContentCount, out var currentDigitalTwinIndex, ref currentIndex);

            HideExtraObjects(itemsAndFoldersContent, currentIndex, contentCount);
            HideExtraObjects(digitalTwinsContent, currentDigitalTwinIndex, digitalTwinsContentCount);
        }

        /// <summary>
        /// The digital twins list stays visible only if it was already visible and the page has
        /// toggles. A page with no folders and no VirtualClassRoom procedures shows only the items
        /// list, without toggles.
        /// </summary>
        private void SetPanelsVisibility(KnowledgeBasePageData data)
        {
            var wasShowingDigitalTwins = digitalTwinsContentHolder.gameObject.activeSelf;
            var hasToggles = data.Folders.Count > 0 ||
                             data.Procedures.Any(procedure => procedure.ProcedureType == ProcedureTypeEnum.VirtualClassRoom);
            var showDigitalTwinsContent = hasToggles && wasShowingDigitalTwins;

            itemsAndFoldersContentHolder.gameObject.SetActive(!showDigitalTwinsContent);
            togglesHolder.SetActive(hasToggles);
            digitalTwinsContentHolder.gameObject.SetActive(showDigitalTwinsContent);
        }

        private bool PopulateProcedures(KnowledgeBasePageData data, int contentCount, out int digitalTwinsContentCount,
            out int currentDigitalTwinIndex, ref int currentIndex)
        {
            GameObject selectedGameObj = null;
            var isDigitalTwinsCategory = false;

            // Index and count for the digital twins list, reported back so the caller can hide
            // unused rows.
            digitalTwinsContentCount = digitalTwinsContent.childCount;
            currentDigitalTwinIndex = 0;

            foreach (var procedure in data.Procedures)
            {
                if (procedure.ProcedureType == ProcedureTypeEnum.VirtualClassRoom)
                {
                    isDigitalTwinsCategory = true;
                }

                // VirtualClassRoom procedures go to the digital twins list; every other type goes
                // to the items list.
                var viewer = procedure.ProcedureType == ProcedureTypeEnum.VirtualClassRoom ?
                    GetOrAddItem(digitalTwinsContent, ref currentDigitalTwinIndex, digitalTwinsContentCount) :
                    GetOrAddItem(itemsAndFoldersContent, ref currentIndex, contentCount);

                var itemData = new KnowledgeBaseItemData
                {
                    Folder = null,
                    Procedure = procedure,
                    ItemTypeIcon = GetTypeIcon(procedure.ProcedureType),
                };
                viewer.Draw(itemData);

                // Matched by identifier. If several match, the last one is selected after the
                // loop.
                if (procedure.ProcedureIdentifier == data.SelectedItem)
                {
                    selectedGameObj = viewer.gameObject;
                }

                var events = viewer.GetEvents();
                // Plain assignment replaces the handlers on reused viewers, so repeated draws
                // never stack callbacks. If the events object is not set, the call does nothing.
                events.OnItemChosen = (identifier, isFolder, isProject) => this.events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
                events.OnContextMenu = identifier => this.events?.OnContextMenu?.Invoke(identifier);
            }

            if (selectedGameObj != null)
            {
                EventSystem.current.SetSelectedGameObject(selectedGameObj);
            }

            return isDigitalTwinsCategory;
        }

        /// <summary>
        /// Reuses and reactivates the child at startIndex while one exists, advancing the index.
        /// Otherwise it gets a new viewer from ViewersManager for the layout and leaves the index
        /// unchanged.
        /// </summary>
        private MobileKnowledgeBaseItemViewer GetOrAddItem(Transform layout, ref int startIndex, int count)
        {
            MobileKnowledgeBaseItemViewer viewer;
            if (startIndex < count)
            {
                viewer = layout.GetChild(startIndex).GetComponent<MobileKnowledgeBaseItemViewer>();
                viewer.gameObject.SetActive(true);
                startIndex++;
            }
            else
            {
                viewer = ViewersManager.GetViewer<MobileKnowledgeBaseItemViewer>(layout);
            }
            return viewer;
        }

        /// <summary>
        /// Deactivates children from startIndex up to count. It does nothing when startIndex is at
        /// least count.
        /// </summary>
        private void HideExtraObjects(Transform layout, int startIndex, int count)
        {
            for (int i = startIndex; i < count; ++i)
            {
                layout.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Task_Guide and Free_Form_Procedure share one icon. Any unlisted type gets BrokenFile.
        /// </summary>
        private AppIcons.Type GetTypeIcon(ProcedureTypeEnum type)
        {
            switch (type)
            {
                case ProcedureTypeEnum.VirtualClassRoom:
                    return AppIcons.Type.RocketLaunch;
                case ProcedureTypeEnum.Task_Guide:
                    return AppIcons.Type.FreeFormProcedurev2;
                case ProcedureTypeEnum.Book:
                    return AppIcons.Type.Book;
                case ProcedureTypeEnum.Upright_Diagram:
                    return AppIcons.Type.UprightDiagram;
                case ProcedureTypeEnum.Free_Form_Procedure:
                    return AppIcons.Type.FreeFormProcedurev2;
                default:
                    return AppIcons.Type.BrokenFile;
            }
        }

        protected override void InitEvents()
        {
            previousFolderButton.clicked += () => events.OnPreviousFolderClicked?.Invoke();
            returnToProjectsButton.clicked += () => events.OnReturnToProjectsClicked?.Invoke();
            // Every search change, including a clear, is forwarded as a search.
            search.onValueChanged += value => events.OnSearch?.Invoke(value);
        }
    }
}
