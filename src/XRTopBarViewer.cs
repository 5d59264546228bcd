/*
 * Renders the XR top bar from whichever XRTopBarData is broadcast, and keeps its toggles in step
 * with the shared flags for lock, settings and home. Awake subscribes to those flags and events.
 * Each Draw replaces the previous handlers of the back, home, close and search controls with ones
 * that call into the newest data. Grabbing the bar locks the main UI and marks the parent menu as
 * manipulated, the whole bar hides while AR placement runs, and the box collider is resized to
 * follow the rect.
 */
#nullable enable
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;

public class XRTopBarViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField]
    private FrontlineText titleText = null!;

    [SerializeField]
    private FrontlineButton pinButton = null!;

    [SerializeField]
    private FrontlineButton backButton = null!;

    [SerializeField]
    private FrontlineButton settingsButton = null!;

    [SerializeField]
    private FrontlineButton homeButton = null!;

    [SerializeField]
    private FrontlineButton closePanelButton = null!;

    [SerializeField]
    private FrontlineInputField searchInputField = null!;
    
    [SerializeField]
    private GameObject userIconHolder = null!;
    
    [SerializeField]
    private GameObject deviceInfoHolder = null!;

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isXrMainUiLocked = null!;

    [SerializeField]
    private ScriptableVariable<bool> isSettingsPanelOpen = null!;
    
    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinOpen = null!;
    
    [SerializeField]
    private ScriptableVariable<bool> isMainMenuVisible = null!;
    
    [SerializeField]
    private ScriptableVariable<bool> isXrMainUiVisible = null!;

    [SerializeField]
    private ScriptableVariable<bool> isPlacingAr = null!;
    
    [SerializeField]
    private ScriptableVariable<bool> isTopBarWithBackOn = null!;
    
    [SerializeField]
    private Page lobbyPage = null!;
    
    [Header("Scriptable Events")]
    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventListener<XRTopBarData> drawXRTopBarEvent = null!;
    
    [SerializeField]
    private Frontline.ScriptableData.Events.ScriptableEventListener topBarBackEvent = null!;
    
    [SerializeField]
    private ObjectManipulator objectManipulator = null!;
    
    [SerializeField]
    private BoxCollider collider = null!;
    
    [SerializeField] 
    private PageGroup pageGroup;

    private RectTransform rectTransform = null!;

    /// <summary>
    /// May be null when no parent has a MainMenuControl; callers use the null-conditional operator.
    /// </summary>
    private MainMenuControl ActiveMainMenuControl;
    
    private void Awake()
    {
        InitObjectManipulator();
        InitButtons();

        InitEvents();

        // Writes false to the shared settings flag, so the panel starts closed whenever this bar
        // wakes.
        OnSettingsButtonClicked(false);
        rectTransform = GetComponent<RectTransform>();
        ActiveMainMenuControl = GetComponentInParent<MainMenuControl>();
    }

    private void InitEvents()
    {
        isXrMainUiLocked.OnValueChanged += OnLockChanged;
        isSettingsPanelOpen.OnValueChanged += SetSettingsButtonState;
        isXrMainUiVisible.OnValueChanged += SetHomeButtonState;
        isMainMenuVisible.OnValueChanged += SetHomeButtonState;
        
        drawXRTopBarEvent += Draw;
        
        // Hides the entire bar while AR placement is in progress and shows it again afterwards.
        isPlacingAr.Connect(this, state => gameObject.SetActive(!state));
        
        topBarBackEvent.Connect(this, ClickOnButtonIfActive);
    }

    private void OnDestroy()
    {
        isXrMainUiLocked.OnValueChanged -= OnLockChanged;
        isSettingsPanelOpen.OnValueChanged -= SetSettingsButtonState;
        isXrMainUiVisible.OnValueChanged -= SetHomeButtonState;
        isMainMenuVisible.OnValueChanged -= SetHomeButtonState;

        drawXRTopBarEvent -= Draw;

        // Releases the lock so the main UI is not left pinned after this bar is gone.
        isXrMainUiLocked.Value = false;
    }

    private void InitButtons()
    {
        pinButton.onValueChanged += OnPinButtonClicked;
        settingsButton.onValueChanged += OnSettingsButtonClicked;
    }

    private void ClickOnButtonIfActive()
    {
        if (backButton.gameObject.activeSelf)
        {
            backButton.Click();
        }
    }

    private void InitObjectManipulator()
    {
        objectManipulator.OnManipulationStarted.AddListener(StartManipulation);
        objectManipulator.OnManipulationEnded.AddListener(EndManipulation);
    }

    private void StartManipulation(ManipulationEventData eventData)
    {
        ActiveMainMenuControl?.SetIsManipulatedState(true, true);
        // Grabbing the bar also pins it. EndManipulation does not unpin, so the lock stays until
        // the pin button is toggled off or this bar is destroyed.
        isXrMainUiLocked.Value = true;
    }

    private void EndManipulation(ManipulationEventData eventData)
    {
        ActiveMainMenuControl?.SetIsManipulatedState(false);
    }

    private void OnLockChanged(bool state)
    {
        // Mirrors the lock on the pin toggle; the without-notify setter keeps OnPinButtonClicked
        // from writing the value back.
        pinButton.SetIsOnWithoutNotify(state);
    }

    private void Draw(XRTopBarData data)
    {
        isTopBarWithBackOn.Value = data.ShowBack;
        
        titleText.text = data.Title;
        userIconHolder.SetActive(data.ShowUserIcon);
        deviceInfoHolder.SetActive(data.ShowDeviceInfo);
        
        settingsButton.gameObject.SetActive(data.ShowSettings);
        settingsButton.SetIsOnWithoutNotify(isSettingsPanelOpen.Value);
            
        pinButton.gameObject.SetActive(data.ShowPin);
        pinButton.SetIsOnWithoutNotify(isXrMainUiLocked.Value);
        
        backButton.gameObject.SetActive(data.ShowBack);
        
        closePanelButton.gameObject.SetActive(data.ShowClose);
        
        searchInputField.gameObject.SetActive(data.ShowSearch);
        homeButton.gameObject.SetActive(data.ShowHome);
        
        // Old handlers are cleared first. Each new lambda captures this draw's data, so only the
        // latest data receives clicks and submits.
        searchInputField.ClearEvents();
        searchInputField.onSubmit.AddListener(value => data.OnSearchSubmit?.Invoke(value));
        
        backButton.ResetEvents();
        backButton.clicked += () => data.OnReturnClicked?.Invoke();
        
        homeButton.ResetEvents();
        homeButton.clicked += () => Frontline.PagesSystem.PagesService.SwitchPage(lobbyPage);
        
        // The home toggle both switches to the lobby page and forwards its new value to the data's
        // optional callback.
        homeButton.onValueChanged += val => data.OnHomeClicked?.Invoke(val);
        
        closePanelButton.ResetEvents();
        closePanelButton.clicked += () => data.OnCloseClicked?.Invoke();
        
        SetHomeButtonState(true);
    }

    private void SetSettingsButtonState(bool state)
    {
        settingsButton.SetIsOnWithoutNotify(state);
    }

    private void OnSettingsButtonClicked(bool state)
    {
        isSettingsPanelOpen.Value = state;
    }

    private void OnPinButtonClicked(bool state)
    {
        isXrMainUiLocked.Value = state;
    }

    private void OnRectTransformDimensionsChange()
    {
        // Returns while rectTransform is not yet assigned in Awake or no collider is set.
        if (rectTransform == null || collider == null)
            return;

        // Matches the collider's width and height to the rect and keeps its depth.
        collider.size = new Vector3(rectTransform.rect.width, rectTransform.rect.height, collider.size.z);
    }
    
    private void SetHomeButtonState(bool a)
    {
        // Ignores its argument. With the digital twin open, the home toggle shows main menu
        // visibility; otherwise it shows XR main UI visibility. For example, twin open with the
        // main menu hidden turns the toggle off.
        homeButton.SetIsOnWithoutNotify(isDigitalTwinOpen.Value ? isMainMenuVisible.Value : isXrMainUiVisible.Value);
    }
}
