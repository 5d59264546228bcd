/*
 * Drives one material thumbnail card. SetThumbnailInterface binds a LocalUIMaterialData, styles
 * the card by whether it is editable, a selection material or neither, applies the current filter
 * and search state, and only then subscribes to button, input and scriptable events. Clicks,
 * toggles and edits become scriptable events (edit, select, apply, duplicate, rename, reset,
 * context menu), while incoming events refresh the name and sprite or recompute visibility. A card
 * is shown only when it is not filtered out and matches the search, and selection-material cards
 * skip this hiding. SetIstogglable turns the card into a toggle for a selection registry.
 */
namespace SELVEVIK
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.MaterialEditor;
    using FunctionalPatterns;
    using Frontline.ScriptableData.Events;
    using Frontline.ScriptableData.Variables;
    using Modules.MaterialEditor;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Viewer for handling what is being viewed in the MaterialEditor 
    /// </summary>
    public class MaterialItemThumbnailViewer : MonoBehaviour
    {
        #region Variables and Properties

        private const float TimeBetweenDoubleClicks = 0.5f;

        [SerializeField]
        private FrontlineButton optionsButton = default;
        [SerializeField]
        private FrontlineButton thumbnailButton = default;
        [SerializeField]
        private FrontlineButton useMaterialButton = default;
        [SerializeField]
        private FrontlineButton resetToDefaultButton = default;
        [SerializeField]
        private FrontlineInputField nameInputField = default;
        [SerializeField]
        private FrontlineCustomImage thumbnailImage = default;
        [SerializeField]
        private GameObject workspaceMaterialIcon = default;
        [SerializeField]
        private GameObject no3DPartHolder = default;

        [SerializeField]
        private ScriptableEventInvoker<string, string> renameMaterialEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<LocalUIMaterialData> applyMaterialEvent = default;
        
        [SerializeField]
        private ScriptableEventInvoker<LocalUIMaterialData> onRequestMaterialEditEvent = default;
        
        [SerializeField]
        private ScriptableEventInvoker<LocalUIMaterialData, bool> selectMaterialEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<LocalUIMaterialData, RectTransform> openMaterialContextMenuEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<string> onUIOpenWorkspaceWarningEvent = default;
        [SerializeField]
        private ScriptableEventInvoker<Vector3> scrollToLocationEvent = default;
        [SerializeField]
        private ScriptableEventInvoker<bool> openEditableCategoryEvent = default;
        [SerializeField]
        private ScriptableEventInvoker<string> duplicateMaterialEvent = default;

        [SerializeField]
        private ScriptableEventInvoker<LocalUIMaterialData> selectionMaterialResetOverrideEvent = default;

        [SerializeField]
        private ScriptableVariable<string> currentSearchPromptVariable = default;
        [SerializeField]
        private ScriptableVariable<bool> isFilterUsedMaterials = default;
        #region Event Listeners

        [SerializeField]
        private ScriptableEventListener<Dictionary<Material, Texture2D>> onMaterialThumbnailChangedEvent = default;

        [SerializeField]
        private ScriptableEventListener<LocalUIMaterialData> onMaterialThumbnailRefreshEvent = default;
        [SerializeField]
        private ScriptableEventListener<List<string>> onFilterOnlyUsedGuidsEvent = default;
        [SerializeField]
        private ScriptableEventListener<string> onMaterialNameChangedEvent = default;
        [SerializeField]
        private ScriptableEventListener<string> requestMaterialThumbnailsLocation = default;
        #endregion

        private LocalUIMaterialData uiMaterialData;
        private float lastClickTime;
        /// <summary>
        /// Starts true, so a card counts as matching until OnSearchPromptChanged runs inside
        /// SetThumbnailInterface.
        /// </summary>
        private bool isInCurrentSearchPrompt = true;
        /// <summary>
        /// Holds the toggle state from before the latest change. OnThumbnailButtonValueChange reads
        /// it before overwriting it.
        /// </summary>
        private bool isSelected = false;

        /// <summary>
        /// Set by Awake and OnFilterOnlyUsedGuids, and cleared only when the used-materials filter
        /// turns off.
        /// </summary>
        private bool isFilteredOut = false;

        public LocalUIMaterialData UIMaterialData
        {
            get => uiMaterialData;
            private set => uiMaterialData = value;
        }
        #endregion

        #region Unity Methods

        private void Awake()
        {
            // Captures the initial toggle state so the first value change compares against it.
            isSelected = thumbnailButton.isOn;
            // When the filter is already on at creation, the card starts hidden. It stays hidden
            // until the used Guid list includes it or the filter is switched off.
            if (isFilterUsedMaterials.Value)
            {
                isFilteredOut = true;
            }
        }
        private void OnDestroy() => UninitializeEvents();
        #endregion

        #region Events Calls and Logic

        /// <summary>
        /// Every handler dereferences uiMaterialData, so this runs only after SetThumbnailInterface
        /// has stored it. ToggleNo3DPartHolder also calls it, always after UninitializeEvents, so
        /// the delegate subscriptions are not doubled.
        /// </summary>
        private void InitializeEvents()
        {
            thumbnailButton.onHoverOff.AddListener(() => ToggleHoverUI(false));
            thumbnailButton.onHoverOn.AddListener(() => ToggleHoverUI(true));
            optionsButton.onValueChanged += ToggleOptions;
            nameInputField.onEndEdit.AddListener(OnNameInputFieldValueChanged);
            thumbnailButton.onValueChanged += OnThumbnailButtonValueChange;
            thumbnailButton.clicked += OnThumbnailButtonClicked;
            useMaterialButton.clicked += OnUseMaterialClicked;
            resetToDefaultButton.clicked += OnResetToDefaultClicked;
            onMaterialThumbnailChangedEvent += OnMaterialThumbnailChanged;
            onMaterialThumbnailRefreshEvent += OnMaterialThumbnailRefresh;
            onFilterOnlyUsedGuidsEvent += OnFilterOnlyUsedGuids;
            onMaterialNameChangedEvent += onMaterialNameChanged;
           
            isFilterUsedMaterials.OnValueChanged += OnFilterUsedMaterialsChanged;
            currentSearchPromptVariable.OnValueChanged += OnSearchPromptChanged;
            requestMaterialThumbnailsLocation += OnRequestMaterialThumbnailsLocation;
        }

        private void UninitializeEvents()
        {
            optionsButton.onValueChanged -= ToggleOptions;
            nameInputField.onEndEdit.RemoveListener(OnNameInputFieldValueChanged);
            thumbnailButton.onValueChanged -= OnThumbnailButtonValueChange;
            thumbnailButton.clicked -= OnThumbnailButtonClicked;
            useMaterialButton.clicked -= OnUseMaterialClicked;
            resetToDefaultButton.clicked -= OnResetToDefaultClicked;
            onMaterialThumbnailChangedEvent -= OnMaterialThumbnailChanged;
            onMaterialThumbnailRefreshEvent -= OnMaterialThumbnailRefresh;
            onFilterOnlyUsedGuidsEvent -= OnFilterOnlyUsedGuids;
            onMaterialNameChangedEvent -= onMaterialNameChanged;
            isFilterUsedMaterials.OnValueChanged -= OnFilterUsedMaterialsChanged;
            currentSearchPromptVariable.OnValueChanged -= OnSearchPromptChanged;
            requestMaterialThumbnailsLocation -= OnRequestMaterialThumbnailsLocation;
        }

        private void OnThumbnailButtonClicked()
        {
            // A plain click requests editing only while the button is not a toggle. After
            // SetIstogglable, edit requests come from OnThumbnailButtonValueChange instead.
            if (!thumbnailButton.isToggle)
            {
                onRequestMaterialEditEvent.Invoke(uiMaterialData);
            }
        }

        private void OnUseMaterialClicked()
        {
            // Library materials are duplicated, not applied. Workspace or editable materials are
            // applied, and any other kind does nothing. Each branch then rewrites the name field
            // and sprite from the current data.
            if (uiMaterialData.isLibraryMaterial)
            {
                duplicateMaterialEvent.Invoke(uiMaterialData.Guid);
                RefreshThumbnail();
            }
            else if (uiMaterialData.isWorkspace || uiMaterialData.isEditable)
            {
                applyMaterialEvent.Invoke(uiMaterialData);
                RefreshThumbnail();
            }
        }

        private void ToggleHoverUI(bool state)
        {
            // Hovering shows the reset button on selection cards and the use button on all others.
            // Leaving hides both.
            if (state && !uiMaterialData.isSelection)
            {
                useMaterialButton.gameObject.SetActive(true);
            }
            else if (state && uiMaterialData.isSelection)
            {
                resetToDefaultButton.gameObject.SetActive(true);
            }
            else if (!state)
            {
                resetToDefaultButton.gameObject.SetActive(false);
                useMaterialButton.gameObject.SetActive(false);
            }
        }

        private void OnThumbnailButtonValueChange(bool value)
        {
            // The single & evaluates both operands but gives the same bool result as &&. Example:
            // on a toggle card that was already on (isSelected true), a true value sends an edit
            // request and then select(data, true). A false value sends nothing and only clears
            // isSelected.
            if (thumbnailButton.isToggle & value) //isOnValue
            {
                if (uiMaterialData != null)
                {
                    if (isSelected)
                    {
                        onRequestMaterialEditEvent.Invoke(uiMaterialData);
                    }
                    selectMaterialEvent.Invoke(uiMaterialData, value);
                }
            }
            isSelected = value;
        }

        private void OnNameInputFieldValueChanged(string name)
        {
            // Runs when editing ends. A non-editable material or an unchanged name sends nothing.
            // The field text is rewritten only by a later RefreshThumbnail.
            if (uiMaterialData.isEditable && !name.Equals(uiMaterialData.Name))
            {
                renameMaterialEvent.Invoke(uiMaterialData.Guid, name);
            }
        }

        private void ToggleOptions(bool b)
        {
            // Reacts to any change of the options button, whatever b is. Workspace materials raise
            // a warning event with their Guid. All others raise the context-menu event, anchored
            // on the options button's RectTransform.
            if (!uiMaterialData.isWorkspace)
            {
                openMaterialContextMenuEvent.Invoke(uiMaterialData, optionsButton.transform as RectTransform);
            }
            else
            {
                onUIOpenWorkspaceWarningEvent.Invoke(uiMaterialData.Guid);
            }
        }

        private void OnResetToDefaultClicked()
        {
            // Sends the whole data object, so listeners can reach its material and flags, not just
            // the Guid.
            selectionMaterialResetOverrideEvent.Invoke(uiMaterialData);
        }

        private void OnMaterialThumbnailChanged(Dictionary<Material, Texture2D> thumbnailsDictionary)
        {
            // The thumbnail dictionary is keyed by Material. The texture for this card's material
            // is stored on the shared data object, so other holders of the same
            // LocalUIMaterialData see it, and then the sprite is rebuilt.
            thumbnailsDictionary.LookUp(uiMaterialData?.material).Do(spriteTexture =>
            {
                uiMaterialData.texture2D = spriteTexture;
                RefreshThumbnail();
            });
        }

        private void onMaterialNameChanged(string materialGuid)
        {
            // Selection cards refresh on any material's rename, while other cards refresh only for
            // their own Guid.
            if (uiMaterialData.Guid == materialGuid || uiMaterialData.isSelection)
            {
                RefreshThumbnail();
            }
        }

        private void RefreshThumbnail()
        {
            // The name is always rewritten. The sprite is rebuilt only when both a texture and an
            // image exist, so otherwise the previous sprite stays.
            nameInputField.SetTextWithoutNotify(uiMaterialData.Name);
            if (uiMaterialData.texture2D != null && thumbnailImage != null)
            {
                // Builds a new sprite over the whole texture, pivoted at the bottom-left corner
                // with 100 pixels per unit. For example, a 256×256 texture gives Rect(0, 0, 256,
                // 256).
                thumbnailImage.sprite = Sprite.Create(uiMaterialData.texture2D, new Rect(0, 0, uiMaterialData.texture2D.width, uiMaterialData.texture2D.height), new Vector2(0, 0), 100f);
            }
        }

        private void OnMaterialThumbnailRefresh(LocalUIMaterialData materialData)
        {
            // Compares references, so only the card holding this exact data instance refreshes.
            if(uiMaterialData == materialData)
            {
                RefreshThumbnail();
            }
        }
        #endregion

        #region UI

        public void SetThumbnailInterface(LocalUIMaterialData materialData)
        {
            // The data is stored first because every later step and every handler reads it.
            uiMaterialData = materialData;
            useMaterialButton.gameObject.SetActive(false);
            resetToDefaultButton.gameObject.SetActive(false);

            nameInputField.SetTextWithoutNotify(materialData.Name);

            // Cards that are neither editable nor selection cards become read-only. The button
            // reads Import, options are hidden, background colours are neutralised and renaming is
            // disabled.
            if (!uiMaterialData.isEditable && !uiMaterialData.isSelection)
            {
                useMaterialButton.textRef.text = "Import";
                optionsButton.gameObject.SetActive(false);
                thumbnailButton.offStyle.BackgroundColor = ColorPalette.Type.Null;
                thumbnailButton.onStyle.BackgroundColor = ColorPalette.Type.Null;
                nameInputField.interactable = false;
            }

            // SetIstogglable later swaps onStyle and offStyle, so if it runs after this, these two
            // colours trade places.
            if (uiMaterialData.isSelection)
            {
                thumbnailButton.onStyle.BackgroundColor = ColorPalette.Type.WhiteAttention;
                thumbnailButton.offStyle.BackgroundColor = ColorPalette.Type.RedAttention;
                optionsButton.gameObject.SetActive(false);
            }

            // Applies the current filter and search state before subscribing, so the card starts
            // with the right visibility. Either call may already deactivate this GameObject.
            OnFilterUsedMaterialsChanged(isFilterUsedMaterials.Value);
            OnSearchPromptChanged(currentSearchPromptVariable.Value);

            InitializeEvents();
            SetThumbnailIsActive();

            workspaceMaterialIcon.SetActive(uiMaterialData.isWorkspace);
        }

        public void ToggleNo3DPartHolder(bool state)
        {
            // Removing first, then adding again whenever the holder is hidden, means showing the
            // holder leaves the thumbnail deaf to every event until it is hidden again.
            UninitializeEvents();
            // Events are restored only when the holder is hidden. Showing the holder also hides
            // the workspace icon.
            if (!state)
            {
                InitializeEvents();
            }
            no3DPartHolder.SetActive(state);

            if (state)
            {
                workspaceMaterialIcon.SetActive(false);
            }
        }

        // Prepares the thumbnail to be a toggle button in the selection registry
        public void SetIstogglable(bool state, ToggleGroup selectionToggleGroup = null, bool selectOnCreation = false)
        {
            // The style swap means two calls with true restore the original styles. The initial on
            // state is set without notification and copied into isSelected, so the first user
            // toggle compares against it.
            if (state)
            {
                var offStyle = thumbnailButton.offStyle;
                var onStyle = thumbnailButton.onStyle;
                thumbnailButton.onStyle = offStyle;
                thumbnailButton.offStyle = onStyle;
                thumbnailButton.SetToggle();

                thumbnailButton.SetIsOnWithoutNotify(selectOnCreation);
                isSelected = selectOnCreation;

                thumbnailButton.group = selectionToggleGroup;
                nameInputField.interactable = false;
            }
        }

        private void SetThumbnailIsActive()
        {
            // Selection cards are never hidden by filter or search.
            if(uiMaterialData.isSelection)
            {
                return;
            }
            // Example: a card that is not filtered out and matches the search is active. Flipping
            // either flag makes it inactive.
            var state = !isFilteredOut && isInCurrentSearchPrompt;
            gameObject.SetActive(state);
        }

        private void OnFilterUsedMaterialsChanged(bool state)
        {
            // Only switching the filter off clears the flag. Switching it on changes nothing here
            // and waits for OnFilterOnlyUsedGuids to supply the used Guids.
            if(!state)
            {
                isFilteredOut = false;
                SetThumbnailIsActive();
            }
        }

        private void OnFilterOnlyUsedGuids(List<string> guids)
        {
            if(uiMaterialData.isSelection)
            {
                return;
            }
            // Case-sensitive exact Guid match through List.Contains. An empty list hides every
            // non-selection card.
            isFilteredOut = !guids.Contains(uiMaterialData.Guid);
            SetThumbnailIsActive();
        }

        private void OnSearchPromptChanged(string searchPrompt)
        {
            // Case-insensitive substring test. For example, prompt "steel" matches "Brushed Steel"
            // at index 8.
            isInCurrentSearchPrompt = uiMaterialData.Name.IndexOf(searchPrompt,StringComparison.OrdinalIgnoreCase) >= 0;
            SetThumbnailIsActive();
        }
        private void OnRequestMaterialThumbnailsLocation(string materialGuid)
        {
            // Only the editable card with the requested Guid reacts. It selects its button, asks
            // for the matching editable category (workspace or local) to open, and sends the
            // centre of its rect for scrolling.
            if(uiMaterialData.Guid == materialGuid && uiMaterialData.isEditable)
            {
                thumbnailButton.Select();
                openEditableCategoryEvent.Invoke(uiMaterialData.isWorkspace);
                var worldCorners = new Vector3[4];
                GetComponent<RectTransform>().GetWorldCorners(worldCorners);
                // World corners 0 and 2 are bottom-left and top-right, so their halfway point is
                // the rect's centre in world space.
                var middlePoint = Vector3.Lerp(worldCorners[2], worldCorners[0], 0.5f);
                scrollToLocationEvent.Invoke(middlePoint);
            }
        }
        #endregion
    }
}
