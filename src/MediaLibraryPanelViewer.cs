/*
 * Runs the media library panel: category tabs, each bound to a content panel through
 * MediaCategory, filled with thumbnails built from the shared threeDMediaDataList. Whenever that
 * list changes, every thumbnail is destroyed and rebuilt under its category's panel, and any
 * active search is reapplied. Typing in the search field filters thumbnails by title and tags and
 * shows only the categories with hits, while clearing the field returns to the selected category.
 * Visibility follows isMediaLibraryPanelOpen. On mobile the panel switches between a categories
 * list and a content view with a return button, and MediaCategory calls back into the viewer to
 * record the active category and open that view.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MediaLibraryPanelViewer : MonoBehaviour
{
    // Serialized fields.
    [Header("Categories Buttons")]
    [SerializeField] private FrontlineButton       usedToolsButton;
    [SerializeField] private FrontlineButton       indicatorsButton;
    [SerializeField] private FrontlineButton       toolsButton;
    [SerializeField] private FrontlineButton       handGesturesButton;
    [SerializeField] private FrontlineButton       customItemsButton;
    
    [Header("Categories Content Panels")]
    [SerializeField] private GameObject usedToolsContentPanel;
    [SerializeField] private GameObject indicatorsContentPanel;
    [SerializeField] private GameObject toolsContentPanel;
    [SerializeField] private GameObject handGesturesContentPanel;
    [SerializeField] private GameObject customItemsContentPanel;
    
    [Header("General")]
    [SerializeField] private GameObject           panelHolder;
    [SerializeField] private FrontlineButton      rayCastBlockerButton;
    [SerializeField] private FrontlineButton      returnButton;
    [SerializeField] private FrontlineButton      closeButton;
    [SerializeField] private FrontlineButton      uploadButton;
    [SerializeField] private LayoutElement        categoriesLayoutElement;
    [SerializeField] private LayoutElement        contentLayoutElement;
    [SerializeField] private VerticalLayoutGroup  contentVerticalLayoutGroup;
    [SerializeField] private GameObject           mediaLibraryPanel;
    [SerializeField] private GameObject           titleGameObject;
    [SerializeField] private FrontlineText        returnButtonTitleText;
    [SerializeField] private GameObject           thumbnailPrefab;
    [SerializeField] private GameObject           nothingFoundHolder;
    [SerializeField] private FrontlineInputField  searchInputField;
    [SerializeField] private FrontlineButton      cancelSearchButton;
    [SerializeField] private LayoutElement        categoriesPanelLayoutElement;
    [SerializeField] private GameObject           dragResizeHolder;
    
    // Scriptable Variable.
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool>                     isMediaLibraryPanelOpen;
    [SerializeField] private ScriptableVariable<List<ThreeDMediaData>>    threeDMediaDataList;
    [SerializeField] private ScriptableVariable<bool>                     isAddMediaAllowed;
    [SerializeField] private ScriptableVariable<bool>                     isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool>                     allowCustomUploadBoolVariable;
    
    // Private non-serialized fields.
    private readonly List<MediaCategory>            categories            = new List<MediaCategory>();
    private readonly List<MediaThumbnailViewer>     instantiatedThumbnails = new List<MediaThumbnailViewer>();
    private          MediaCategory                  activeCategory;
    private          bool                           isSearchActive;
    private          bool                           foundCustomItems;
    
    // Scriptable Events.
    [Header("Scriptable Event")]
    [SerializeField] private ScriptableEventInvoker                  addNewMediaToImmersiveRoomEvent;
    [SerializeField] private ScriptableEventListener<ThreeDMediaData> onSceneObjectThumbnailClickedEvent;

    private void Awake()
    {
        // Set before InitEvents subscribes SetUploadButtonVisibility, so this assignment does not
        // itself toggle the upload button.
        allowCustomUploadBoolVariable.Value = true;
        // Categories must exist before DisableAllContent, FilterThumbnails and SetActiveCategory,
        // which all iterate them.
        InitializeCategories();
        InitEvents();
        DisableAllContent();
        ToggleMobileView();
        returnButton.clicked                    += OnReturnClicked;
        uploadButton.clicked                    += OnUploadClicked;
        closeButton.clicked                     += ClosePanel;
        rayCastBlockerButton.clicked            += ClosePanel;
        searchInputField.onValueChanged         += FilterThumbnails;
        cancelSearchButton.clicked              += OnSearchReset;
        
        // No thumbnails exist yet, so foundCustomItems is false and the custom items tab starts
        // hidden until InstantiateThumbnails finds one.
        SetCustomItemsButtonVisibility(foundCustomItems);
        ToggleVisibility(false);
        ToggleCancelSearchButton(isSearchActive);
        // With no thumbnails, this call turns the nothing-found message on, so the next line hides
        // it again.
        FilterThumbnails(searchInputField.text);
        nothingFoundHolder.SetActive(false);
        // Indicators is the starting category on every platform. On desktop, ToggleMobileView has
        // already selected it once.
        SetActiveCategory(indicatorsButton);
    }
    
    private void InitEvents()
    {
        isMediaLibraryPanelOpen.OnValueChanged += ToggleVisibility;
        threeDMediaDataList.OnValueChanged += OnThreeDMediaDataListChanged;
        onSceneObjectThumbnailClickedEvent += OnSceneObjectThumbnailClicked;
        isAddMediaAllowed.OnValueChanged += OnAddedMediaAllowedChanged;
        allowCustomUploadBoolVariable.OnValueChanged += SetUploadButtonVisibility;
    }

    private void OnDestroy()
    {
        isMediaLibraryPanelOpen.OnValueChanged -= ToggleVisibility;
        threeDMediaDataList.OnValueChanged -= OnThreeDMediaDataListChanged;
        onSceneObjectThumbnailClickedEvent -= OnSceneObjectThumbnailClicked;
        isAddMediaAllowed.OnValueChanged -= OnAddedMediaAllowedChanged;
        allowCustomUploadBoolVariable.OnValueChanged -= SetUploadButtonVisibility;
    }

    private void OnAddedMediaAllowedChanged(bool isAllowed) { ToggleVisibility(isMediaLibraryPanelOpen.Value && isHostInImmersiveRoom.Value | isAllowed); }

    private void Update()
    {
        // The extract-tool hotkey also closes the panel, but only while it is open.
        if (HotkeyManager.IsKeyDown(HotKey.ExtractTool) && isMediaLibraryPanelOpen.Value)
        {
            ClosePanel();
        }
    }
    
    private void OnEnable()
    {
        // On mobile, each time the panel is enabled it starts from the categories list rather than
        // the last content view.
        if (ApplicationConfig.IsMobile())
        {
            SetCategoriesView();
        }
    }
    
    // Event Handlers.
    private void OnThreeDMediaDataListChanged(List<ThreeDMediaData> obj) => RefreshThumbnails();
    /// <summary>
    /// Old thumbnail objects are destroyed and the list cleared before new ones are made, so
    /// instantiatedThumbnails never keeps entries from an earlier list. The filter is reapplied
    /// only while a query is active.
    /// </summary>
    private void RefreshThumbnails()
    {
        foreach (var thumbnail in instantiatedThumbnails)
        {
            Destroy(thumbnail.gameObject);
        }
        
        instantiatedThumbnails.Clear();
        InstantiateThumbnails();

        if (isSearchActive)
        {
            FilterThumbnails(searchInputField.text);
        }
    }
    private void OnSceneObjectThumbnailClicked(ThreeDMediaData obj)
    {
        // Picking an object on mobile closes the library, while desktop keeps it open.
        if (ApplicationConfig.IsMobile())
        {
            ClosePanel();
        }
    }

    private void InitializeCategories()
    {
        // Each type is added once. FilterThumbnails builds a dictionary keyed by type, which would
        // throw on a duplicate.
        categories.Add(new MediaCategory(indicatorsButton, indicatorsContentPanel, this, MediaCategoryType.Indicators));
        categories.Add(new MediaCategory(toolsButton, toolsContentPanel, this, MediaCategoryType.Tools));
        categories.Add(new MediaCategory(handGesturesButton, handGesturesContentPanel, this, MediaCategoryType.HandGestures));
        categories.Add(new MediaCategory(usedToolsButton, usedToolsContentPanel, this, MediaCategoryType.UsedTools));
        categories.Add(new MediaCategory(customItemsButton, customItemsContentPanel, this, MediaCategoryType.CustomItems));
    }

    private void InstantiateThumbnails()
    {
        // Reset on every rebuild, so the custom items tab hides again if the new list has none.
        foundCustomItems = false;
        foreach (var data in threeDMediaDataList.Value)
        {
            // Used items are moved into Used Tools by overwriting category on the shared data
            // object itself, so the change stays in threeDMediaDataList.
            if(data.isUsed)
                data.category = MediaCategoryType.UsedTools;

            // Items whose category matches no MediaCategory are skipped and get no thumbnail.
            MediaCategory category = categories.FirstOrDefault(c => c.mediaCategoryType == data.category);
            if (category == null)
                continue;
            
            MediaThumbnailViewer thumbnail = Instantiate(thumbnailPrefab, category.CategoryPanel.transform).GetComponent<MediaThumbnailViewer>();
            thumbnail.Initialize(data);
            instantiatedThumbnails.Add(thumbnail);
            if(data.category==MediaCategoryType.CustomItems)
                foundCustomItems = true;
        }
        
        SetCustomItemsButtonVisibility(foundCustomItems);
    }
    
    private void SetCustomItemsButtonVisibility(bool state) { customItemsButton.gameObject.SetActive(state); }
    private void SetUploadButtonVisibility(bool state) { uploadButton.gameObject.SetActive(state); }
    private void ClosePanel()
    {
        // Setting the variable reaches ToggleVisibility when it raises a change. The direct call
        // also hides the panel when no notification is raised.
        isMediaLibraryPanelOpen.Value = false;
        ToggleVisibility(false);
    }

    /// <summary>
    /// Keeps the shared variable equal to the shown state without raising its change event, which
    /// would call this handler again. On open, the search field gets focus except on mobile.
    /// </summary>
    private void ToggleVisibility(bool state)
    {
        if (isMediaLibraryPanelOpen.Value != state)
        {
            isMediaLibraryPanelOpen.SetWithoutNotify(state);
        }

        panelHolder.SetActive(state);
        if (state && !ApplicationConfig.IsMobile())
        {
            searchInputField.Select();
        }
    }
    
    /// <summary>
    /// Turns on the button equal to activeButton and turns every other one off, then records that
    /// category as active. A button not in the list leaves all buttons off and activeCategory
    /// unchanged.
    /// </summary>
    private void SetActiveCategory(FrontlineButton activeButton)
    {
        foreach (var category in categories)
        {
            var isActive = category.CategoryButton == activeButton;
            category.CategoryButton.isOn = isActive;
            if(isActive)
            {
                category.CategoryButton.Click();
                SetActiveCategoryBool(category);
            }
        }
    }

    public void SetActiveCategoryBool(MediaCategory category) { activeCategory = category; }
    private void SetCategoriesView()
    {
        categoriesLayoutElement.gameObject.SetActive(true);
        contentLayoutElement.gameObject.SetActive(false);
        returnButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// The return button's title shows the active category's button label. With no active category,
    /// the title is left as it was.
    /// </summary>
    public void SetContentView()
    {
        categoriesLayoutElement.gameObject.SetActive(false);
        contentLayoutElement.gameObject.SetActive(true);
        returnButton.gameObject.SetActive(true);
        if (activeCategory != null)
            SetCategoryTitle(activeCategory.CategoryButton.textRef.text);
    }

    /// <summary>
    /// Clearing the text without notify avoids a FilterThumbnails call from onValueChanged, and the
    /// explicit call below resets the filter once. The last step reads activeCategory, which Awake
    /// sets through SetActiveCategory(indicatorsButton).
    /// </summary>
    private void OnSearchReset()
    {
        if (isSearchActive)
        {
            searchInputField.SetTextWithoutNotify(string.Empty);
            searchInputField.ApplyStyle();
            searchInputField.DeactivateInputField();
        }
        
        DisableAllContent();
        isSearchActive = false;
        ToggleCancelSearchButton(false);
        FilterThumbnails(string.Empty);
        SetActiveCategory(activeCategory.CategoryButton);
    }
    private void OnUploadClicked()
    {
        addNewMediaToImmersiveRoomEvent.Invoke();
    }
    private void SetCategoryTitle(string title) { returnButtonTitleText.text = title; }
    private void OnReturnClicked() { SetCategoriesView(); }
    /// <summary>
    /// Matching is a case-insensitive substring test. For example, the query "Arr" becomes "arr"
    /// and matches a title "Red Arrow" or a tag "ARROW". An empty query sets isSearchActive to
    /// false, and because every string contains the empty string, every thumbnail matches and is
    /// shown.
    /// </summary>
    private void FilterThumbnails(string searchText)
    {
        searchText             = searchText.ToLower();
        isSearchActive         = !string.IsNullOrEmpty(searchText);
        // The categories column collapses while a query is active and widens again when the query
        // is cleared.
        ToggleCategoryPanelLayout(!isSearchActive);
        ToggleCancelSearchButton(isSearchActive);
        var hasSearchResults = false;
        var categoryMap = categories.ToDictionary(
            c => c.mediaCategoryType,
            c => c
        );
        // Lowercased titles and tags are computed once per call, so the loop below only looks them
        // up.
        var thumbnailNameMap = instantiatedThumbnails.ToDictionary(
            t => t,
            t => t.mediaData.title.ToLower()
        );
        var thumbnailTagMap = instantiatedThumbnails.ToDictionary(
            t => t,
            t => t.mediaData.tags.Select(tag => tag.ToLower())
        );
        var hasFoundAnySearchResults = categories.ToDictionary(
            c => c,
            c => false
        );

        foreach (var thumbnail in instantiatedThumbnails)
        {
            var nameMatch = thumbnailNameMap[thumbnail].Contains(searchText);
            var tagMatch = thumbnailTagMap[thumbnail].Any(tag => tag.Contains(searchText));
            var isMatch = nameMatch || thumbnailTagMap[thumbnail].Any() & tagMatch;
            thumbnail.gameObject.SetActive(isMatch);
            if (isMatch)
            {
                hasSearchResults = true;
                if (categoryMap.TryGetValue(thumbnail.mediaData.category, out MediaCategory category))
                {
                    hasFoundAnySearchResults[category] = true;
                }
            }
        }
        
        foreach (var category in categories)
        {
            // While searching, only categories with a hit are shown. Without a query, only the
            // selected category's panel is shown.
            category.CategoryPanel.SetActive(isSearchActive ? hasFoundAnySearchResults[category] : category.CategoryButton.isOn);
        }
        // The nothing-found message appears whenever no thumbnail matched, including when there
        // are no thumbnails at all.
        nothingFoundHolder.SetActive(!hasSearchResults);
    }
    
    /// <summary>
    /// Tweens the column's minimum width to 130 when shown or to 0 when hidden, over 0.2 s. The
    /// layout is rebuilt on every tween step so neighbouring content follows the animation instead
    /// of jumping at the end.
    /// </summary>
    private void ToggleCategoryPanelLayout(bool state)
    {
        var minWidth = state ? 130 : 0;
        
        DOTween.To(() => categoriesPanelLayoutElement.minWidth, x => categoriesPanelLayoutElement.minWidth = x, minWidth, 0.2f)
               .OnUpdate(() =>
               {
                   LayoutRebuilder.ForceRebuildLayoutImmediate(categoriesPanelLayoutElement.transform as RectTransform);
               });
    }

    private void ToggleCancelSearchButton(bool state) { cancelSearchButton.gameObject.SetActive(state); }

    /// <summary>
    /// Shows each panel only when its button is on, so the selected category's panel stays visible.
    /// </summary>
    private void DisableAllContent()
    {
        foreach (MediaCategory category in categories)
        {
            category.CategoryPanel.SetActive(category.CategoryButton.isOn);
        }
    }
    /// <summary>
    /// On mobile the panel is expanded with no corner radius, 5-unit padding, and no title or
    /// resize handle. On desktop this only preselects Indicators.
    /// </summary>
    private void ToggleMobileView()
    {
        returnButton.gameObject.SetActive(ApplicationConfig.IsMobile());
        if (ApplicationConfig.IsMobile())
        {
            contentVerticalLayoutGroup.padding    = new RectOffset(5, 5, 5, 5);
            mediaLibraryPanel.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
            Functions.ExpandRectTransform(mediaLibraryPanel.GetComponent<RectTransform>(), false);
            titleGameObject.SetActive(false);
            dragResizeHolder.SetActive(false);
        }
        else
        {
            SetActiveCategory(indicatorsButton);
        }
    }
}

/// <summary>
/// Pairs one category button with its content panel and type. The button's onValueChanged drives
/// the panel's visibility and reports a selection back to the viewer.
/// </summary>
public class MediaCategory
{
    private readonly MediaLibraryPanelViewer  mediaLibraryViewer;
    public           FrontlineButton          CategoryButton { get; }
    public           GameObject               CategoryPanel  { get; }
    private          List<ThreeDMediaData>    mediaDataList;
    public           MediaCategoryType        mediaCategoryType;

    public MediaCategory(FrontlineButton button, GameObject panel, MediaLibraryPanelViewer mediaViewer, MediaCategoryType categoryType)
    {
        mediaLibraryViewer           = mediaViewer;
        CategoryButton = button;
        CategoryPanel  = panel;
        CategoryButton.onValueChanged  += ToggleCategory;
        mediaCategoryType              = categoryType;
    }

    private void ToggleCategory(bool isActive)
    {
        // Only the button that turns on becomes the active category.
        if (isActive)
            mediaLibraryViewer.SetActiveCategoryBool(this);
        // On mobile, selecting a category also switches from the categories list to the content
        // view.
        if (isActive && ApplicationConfig.IsMobile())
        {
            mediaLibraryViewer.SetContentView();
        }
        // The panel follows the button in both directions and hides when the button turns off.
        CategoryPanel.SetActive(isActive);
    }
}
