/*
 * Builds the settings panel around seven pages and the shared activeSettingsCategory. It gives
 * each page its toggle button, chooses the desktop or mobile layout, and turns many shared flags
 * (digital twin, captions, immersive room, lobby) into a change of the active page. Every change
 * of that variable reaches OnCategoryChanged, which opens the page or falls back to general when
 * it is cleared. Desktop always has a page selected, with general as the default. Mobile starts on
 * a category list, switches to a content view with a return button when a page turns on, and hides
 * the devices and appearance pages.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanelViewer : MonoBehaviour
{
    [Header("Categories Buttons")]
    [SerializeField] private FrontlineButton generalButton;
    [SerializeField] private FrontlineButton threeDButton;
    [SerializeField] private FrontlineButton appearanceButton;
    [SerializeField] private FrontlineButton devicesButton;
    [SerializeField] private FrontlineButton captionsButton;
    [SerializeField] private FrontlineButton accountButton;
    [SerializeField] private FrontlineButton immersiveRoomButton;

    [Header("Categories")]
    [SerializeField] private SettingsCategory generalCategory;
    [SerializeField] private SettingsCategory threeDCategory;
    [SerializeField] private SettingsCategory appearanceCategory;
    [SerializeField] private SettingsCategory devicesCategory;
    [SerializeField] private SettingsCategory captionsCategory;
    [SerializeField] private SettingsCategory accountCategory;
    [SerializeField] private SettingsCategory immersiveRoomCategory;

    [Header("General")]
    [SerializeField] private FrontlineButton closeButton;
    [SerializeField] private FrontlineButton panelBackground;
    [SerializeField] private FrontlineButton reportAnIssueButton;
    [SerializeField] private FrontlineButton returnButton;
    [SerializeField] private LayoutElement categoriesLayoutElement;
    [SerializeField] private LayoutElement contentLayoutElement;
    [SerializeField] private VerticalLayoutGroup contentVerticalLayoutGroup;
    [SerializeField] private GameObject settingsHolder;
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private GameObject settingsTitle;
    [SerializeField] private FrontlineText returnButtonTitleText;
    [SerializeField] private ToggleGroup categoriesToggleGroup;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isReportAnIssuePanelOpen;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isCaptionsOn;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    [SerializeField] private ScriptableVariable<bool> supportExternalLinks;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<GameObject> requestIgnoreUIElementEvent;
    [SerializeField] private ScriptableEventListener onAccountSettingsClicked;
    
    [SerializeField] private ScriptableVariable<SettingsCategory> activeSettingsCategory;
    
    /// <summary>
    /// The same seven pages as in InitializeCategories; used only to attach SetContentView to every
    /// page button on mobile.
    /// </summary>
    private List<SettingsCategory> categories;

    /// <summary>
    /// Order matters here. Pages are activated and given their buttons before ToggleMobileView,
    /// which calls SetSupport and subscribes to those buttons, and before the pages' Start reads
    /// categoryButton. The panel starts hidden, and TogglePanelVisibility(false) also writes false
    /// to isSettingsPanelOpen if it differed.
    /// </summary>
    private void Awake()
    {
        EnableAllContent();
        InitializeCategories();
        ToggleMobileView();
        
        returnButton.clicked += OnReturnClicked;
        panelBackground.clicked += () => TogglePanelVisibility(false);
        closeButton.clicked += () => TogglePanelVisibility(false);
        reportAnIssueButton.onValueChanged += OnReportAnIssueClicked;

        InitEvents();
        // The current values are applied directly here, in addition to the subscriptions made in
        // InitEvents.
        SetReportAnIssueButtonVisibility(supportExternalLinks.Value);
        ToggleImmersiveRoomCategory(isImmersiveRoomOpen.Value && isHostInImmersiveRoom.Value);
        TogglePanelVisibility(false);
    }

    private void OnEnable()
    {
        // Hands this object to requestIgnoreUIElementEvent every time it becomes enabled.
        requestIgnoreUIElementEvent.Invoke(gameObject);
    }

    private void InitEvents()
    {
        // isImmersiveRoomOpen drives two handlers: one selects the immersive room page, the other
        // shows or hides its button and page.
        isSettingsPanelOpen.Connect(this, TogglePanelVisibility);
        isReportAnIssuePanelOpen.Connect(this, ToggleReportAnIssueButtonState);
        activeSettingsCategory.Connect(this, OnCategoryChanged);
        onAccountSettingsClicked.Connect(this, OnAccountSettingsClicked);
        isDigitalTwinOpen.Connect(this, OnDigitalTwinOpenChanged);
        isCaptionsOn.Connect(this, SetCaptionsActiveCategory);
        isImmersiveRoomLobbyOpen.Connect(this, SetDevicesActiveCategory);
        isImmersiveRoomOpen.Connect(this, SetImmersiveRoomActiveCategory);
        isImmersiveRoomOpen.Connect(this, ToggleImmersiveRoomCategory);
        wasLoggedInAsGuest.Connect(this, SetReportAnIssueButton);
        supportExternalLinks.Connect(this, SetReportAnIssueButtonVisibility);
    }

    private void SetReportAnIssueButton(bool isLoggedAsGuest)
    {
        // Guests see "Contact Us" and everyone else sees "Send Feedback"; OnReportAnIssueClicked
        // still keeps guests from opening the report panel.
        reportAnIssueButton.textRef.text = isLoggedAsGuest ? "Contact Us" : "Send Feedback";
    }

    private void SetReportAnIssueButtonVisibility(bool isVisible)
    {
        reportAnIssueButton.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// A cleared selection, for example after SetSupport(false) on the active page, falls back to
    /// the general page. Any other page is opened and, on mobile, switched to the content view.
    /// </summary>
    private void OnCategoryChanged(SettingsCategory settingsCategory)
    {
        if (settingsCategory == null)
        {
            SetDefaultCategory();
            
            return;
        }
        
        settingsCategory.TogglePanel(true);
        SetContentView(true);
    }

    private void SetDefaultCategory()
    {
        activeSettingsCategory.Value = generalCategory;
    }

    /// <summary>
    /// Only the true edge acts. Turning the old button off closes the old page, because each page
    /// listens to its own button from SettingsCategory.Start; then the 3D page is selected.
    /// </summary>
    private void OnDigitalTwinOpenChanged(bool state)
    {
        if (!state)
        {
            return;
        }
        
        SetCurrentCategoryOff();
        activeSettingsCategory.Value = threeDCategory;
    }

    /// <summary>
    /// Turning captions on selects the captions page; turning them off leaves the selection as it
    /// is.
    /// </summary>
    private void SetCaptionsActiveCategory(bool state)
    {
        if (!state)
        {
            return;
        }
        
        activeSettingsCategory.Value = captionsCategory;
    }

    /// <summary>
    /// The devices page is hidden on mobile by ToggleMobileView, so opening the lobby does not
    /// select it there.
    /// </summary>
    private void SetDevicesActiveCategory(bool state)
    {
        if (ApplicationConfig.IsMobile())
        {
            return;
        }
        
        if (!state)
        {
            return;
        }
        
        activeSettingsCategory.Value = devicesCategory;
    }

    /// <summary>
    /// Same pattern as the digital twin: close the current page, then select the immersive room
    /// page.
    /// </summary>
    private void SetImmersiveRoomActiveCategory(bool state)
    {
        if (!state)
        {
            return;
        }

        SetCurrentCategoryOff();
        activeSettingsCategory.Value = immersiveRoomCategory;
    }

    /// <summary>
    /// isSettingsPanelOpen is written only when it differs, so a call coming from that variable's
    /// own subscription does not set it again.
    /// </summary>
    private void TogglePanelVisibility(bool state)
    {
        settingsHolder.SetActive(state);

        if (isSettingsPanelOpen.Value != state)
        {
            isSettingsPanelOpen.Value = state;
        }

        if (state && activeSettingsCategory.Value)
        {
            // On desktop the default is set in Awake before this can run with true; on mobile the
            // active category may still be empty, and then the category list is shown.
            activeSettingsCategory.Value.TogglePanel(true);
        }
    }

    /// <summary>
    /// Buttons are handed to the pages here because SettingsCategory.categoryButton is hidden in
    /// the Inspector.
    /// </summary>
    private void InitializeCategories()
    {
        categories = new List<SettingsCategory>
        {
            generalCategory,
            threeDCategory,
            appearanceCategory,
            devicesCategory,
            captionsCategory,
            accountCategory,
            immersiveRoomCategory
        };

        generalCategory.categoryButton = generalButton;
        threeDCategory.categoryButton = threeDButton;
        appearanceCategory.categoryButton = appearanceButton;
        devicesCategory.categoryButton = devicesButton;
        captionsCategory.categoryButton = captionsButton;
        accountCategory.categoryButton = accountButton;
        immersiveRoomCategory.categoryButton = immersiveRoomButton;
    }

    private void OnAccountSettingsClicked()
    {
        // On mobile the account page is selected before the panel opens; on desktop the panel
        // opens on whatever page was already active.
        if (ApplicationConfig.IsMobile())
        {
            SetCurrentCategoryOff();
            activeSettingsCategory.Value = accountCategory;
            isSettingsPanelOpen.Value = true;
            
            return;
        }
        
        isSettingsPanelOpen.Value = true;
    }

    private void SetCurrentCategoryOff()
    {
        // With no active page, which can happen on mobile, there is nothing to turn off.
        if (!activeSettingsCategory.Value)
        {
            return;
        }
        
        activeSettingsCategory.Value.categoryButton.isOn = false;
    }

    /// <summary>
    /// Mobile list view: shows the category list and hides the content and the return button.
    /// Turning the active button off closes its page but leaves activeSettingsCategory set;
    /// allowSwitchOff is true on mobile, so the toggle is allowed to go off.
    /// </summary>
    private void SetCategoriesView()
    {
        categoriesLayoutElement.gameObject.SetActive(true);
        contentLayoutElement.gameObject.SetActive(false);
        returnButton.gameObject.SetActive(false);

        if (!activeSettingsCategory.Value)
        {
            return;
        }
        
        activeSettingsCategory.Value.categoryButton.isOn = false;
    }

    /// <summary>
    /// On mobile this listens to every page button, and only a button turning on switches to the
    /// content view; desktop returns at once. The return-button title copies the active page's
    /// button label.
    /// </summary>
    private void SetContentView(bool state)
    {
        if (!ApplicationConfig.IsMobile() || !state)
        {
            return;
        }
        
        categoriesLayoutElement.gameObject.SetActive(false);
        contentLayoutElement.gameObject.SetActive(true);
        returnButton.gameObject.SetActive(true);

        if (activeSettingsCategory.Value)
        {
            SetCategoryTitle(activeSettingsCategory.Value.categoryButton.textRef.text);
        }
    }

    /// <summary>
    /// The immersive room page is left out; ToggleImmersiveRoomCategory sets its active state.
    /// </summary>
    private void EnableAllContent()
    {
        generalCategory.gameObject.SetActive(true);
        threeDCategory.gameObject.SetActive(true);
        appearanceCategory.gameObject.SetActive(true);
        devicesCategory.gameObject.SetActive(true);
        captionsCategory.gameObject.SetActive(true);
        accountCategory.gameObject.SetActive(true);
    }

    /// <summary>
    /// Non-hosts never see the immersive room page. Example: room open but not host forces state to
    /// false, and if that page was active the selection moves to general. Host with the room open
    /// shows both the button and the page.
    /// </summary>
    private void ToggleImmersiveRoomCategory(bool state)
    {
        if (!isHostInImmersiveRoom.Value)
        {
            state = false;
        }
        
        if (!state && activeSettingsCategory.Value == immersiveRoomCategory)
        {
            SetCurrentCategoryOff();
            activeSettingsCategory.Value = generalCategory;
        }

        immersiveRoomButton.gameObject.SetActive(isHostInImmersiveRoom.Value && state);
        immersiveRoomCategory.gameObject.SetActive(isHostInImmersiveRoom.Value && state);
    }

    private void SetCategoryTitle(string title)
    {
        returnButtonTitleText.text = title;
    }

    private void OnReturnClicked()
    {
        SetCategoriesView();
    }

    private void OnReportAnIssueClicked(bool state)
    {
        // Example: a guest turning the button on still writes false, so the report panel stays
        // closed.
        isReportAnIssuePanelOpen.Value = state && !wasLoggedInAsGuest.Value;
    }

    private void ToggleReportAnIssueButtonState(bool state)
    {
        reportAnIssueButton.SetIsOnWithoutNotify(state);
    }

    /// <summary>
    /// Called only from ToggleMobileView, with false.
    /// </summary>
    private void ToggleAppearanceCategory(bool state)
    {
        appearanceCategory.SetSupport(state);
    }
    
    private void ToggleDevicesCategory(bool state)
    {
        devicesCategory.SetSupport(state);
    }
    
    private void ToggleMobileView()
    {
        bool isMobile = ApplicationConfig.IsMobile();
        returnButton.gameObject.SetActive(isMobile);
        // On desktop a page is always selected (allowSwitchOff false) and general is the default.
        // On mobile every toggle may be off, which the list view relies on.
        categoriesToggleGroup.allowSwitchOff = isMobile;

        if (!isMobile)
        {
            SetDefaultCategory();
            
            return;
        }
        
        // The devices and appearance pages are hidden on mobile; SetSupport also closes and clears
        // either one if it was active.
        ToggleDevicesCategory(false);
        ToggleAppearanceCategory(false);
        
        // Full-screen look on mobile: small padding, square corners and an expanded panel rect.
        contentVerticalLayoutGroup.padding = new RectOffset(5, 5, 5, 5);
		settingsPanel.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
		Functions.ExpandRectTransform(settingsPanel.GetComponent<RectTransform>(), false);
        
        settingsTitle.gameObject.SetActive(false);
        // The button label is hidden and its current text becomes the tooltip instead.
        reportAnIssueButton.textRef.gameObject.SetActive(false);
        reportAnIssueButton.SetTooltipOnAndOff(reportAnIssueButton.textRef.text);

        foreach (SettingsCategory settingsCategory in categories)
        {
            settingsCategory.categoryButton.onValueChanged += SetContentView;
        }
        
        // Mobile starts on the category list.
        SetCategoriesView();
    }
}
