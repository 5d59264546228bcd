/*
 * Wires the buttons of an options panel: each action button invokes its scriptable event and then
 * closes both the panel and the context menu. Button visibility and labels follow scriptable
 * flags: VR support and state, virtual-room support and state, reset-scene support, open
 * procedures and parts-catalog editing. The recorder is hidden on mobile. Dev buttons are
 * activated on non-production non-mobile builds and hidden on production builds. Help opens from a
 * button, a hotkey or any write to isHelpPanelOpen. Flag subscriptions are made in Start and
 * removed in OnDestroy.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.ContextMenu;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;

public class MoreOptionsPanelViewer : MonoBehaviour
{
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker openSettingsPanelEvent;
    [SerializeField] private ScriptableEventInvoker resetSceneEvent;
    [SerializeField] private ScriptableEventInvoker createVirtualRoomEvent;
    [SerializeField] private ScriptableEventInvoker<bool> toggleRecorderEvent;
    [SerializeField] private ScriptableEventInvoker openPartsCatalogEditorEvent;
    [SerializeField] private ScriptableEventInvoker openAnimationBuilderEvent;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> supportVR;
    [SerializeField] private ScriptableVariable<bool> isVROpen;
    [SerializeField] private ScriptableVariable<bool> supportResetScene;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> supportVirtualRoom;
    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHelpPanelOpen;
    [SerializeField] private ScriptableVariable<Transform> floatingPanelTransform;

    [Header("UI")]
    [SerializeField] private FrontlineButton settingsButton;
    [SerializeField] private FrontlineButton resetSceneButton;
    [SerializeField] private FrontlineButton createVirtualRoomButton;
    [SerializeField] private FrontlineButton openRecorderButton;
    [SerializeField] private FrontlineButton vrToggle;
    [SerializeField] private FrontlineButton openPartsCatalogEditorButton;
    [SerializeField] private FrontlineButton openAnimationBuilderButton;
    [SerializeField] private FrontlineButton helpButton;
    [SerializeField] private GameObject HelpPanelPrefab;
    
    // Start is called before the first frame update
    private void Start()
    {
        settingsButton.clicked += () =>
        {
            openSettingsPanelEvent.Invoke();
            ClosePanel();
        };
        
        resetSceneButton.clicked += () =>
        {
            resetSceneEvent.Invoke();
            ClosePanel();
        };
        
        createVirtualRoomButton.clicked += () =>
        {
            createVirtualRoomEvent.Invoke();
            ClosePanel();
        };
        
        // On mobile the recorder button is hidden and gets no click handler.
        if (ApplicationConfig.IsMobile() == false)
        {
            openRecorderButton.clicked += () =>
            {
                toggleRecorderEvent.Invoke(true);
                ClosePanel();
            };
        }
        else
        {
            openRecorderButton.gameObject.SetActive(false);
        }

        // Non-production builds attach the dev button handlers on every platform but only activate
        // the buttons on non-mobile; on mobile, their active state is left as set in the scene.
        if (ApplicationConfig.isProdBuild == false)
        {
            if (ApplicationConfig.IsMobile() == false)
            {
                openPartsCatalogEditorButton.gameObject.SetActive(true);
                openAnimationBuilderButton.gameObject.SetActive(true);
            }
            
            openPartsCatalogEditorButton.clicked += () =>
            {
                openPartsCatalogEditorEvent.Invoke();
                ClosePanel();
            };
            
            openAnimationBuilderButton.clicked += () =>
            {
                openAnimationBuilderEvent.Invoke();
                ClosePanel();
            };
        }
        else
        {
            openPartsCatalogEditorButton.gameObject.SetActive(false);
            openAnimationBuilderButton.gameObject.SetActive(false);
        }

        // Toggle changes write isVROpen directly.
        vrToggle.onValueChanged += SetVRState;
        
        helpButton.clicked += () => {
            ToggleHelpPanel(true);
            ClosePanel();
        }; 
        
        // ToggleHelpPanel is both the button action and this change handler; its equality check
        // stops it writing the flag again when called from here.
        isHelpPanelOpen.OnValueChanged += ToggleHelpPanel;

        supportVR.OnValueChanged += SetVRToggleVisibility;
        isVROpen.OnValueChanged += SetVRToggleIsOn;
        supportVirtualRoom.OnValueChanged += SetCreateVirtualRoomVisibility;
        supportResetScene.OnValueChanged += SetResetSceneToggleVisibility;
        // Opening a procedure turns reset-scene support off and closing it turns it back on, which
        // then shows or hides the reset button through its own handler.
        isProcedureOpen.OnValueChanged += ToggleSupportResetScene;
        isEditingPartsCatalog.OnValueChanged += OnEditPartsCatalog;
        isVirtualRoomOpen.OnValueChanged += SetVirtualRoomToggleText;

        // The handlers only fire on later changes, so the current values are applied once here.
        // Reset scene is supported only with no procedure open and no parts-catalog editing.
        supportResetScene.Value = isProcedureOpen.Value == false && isEditingPartsCatalog.Value == false;
        
        OnEditPartsCatalog(isEditingPartsCatalog.Value);
        SetVirtualRoomToggleText(isVirtualRoomOpen.Value);
    }

    /// <summary>
    /// Writes only on a real change. When invoked as the isHelpPanelOpen handler, the value already
    /// equals state, so nothing is written.
    /// </summary>
    public void ToggleHelpPanel(bool state){
        if (isHelpPanelOpen.Value != state)   
            isHelpPanelOpen.Value = state;
    }

    private void SetVirtualRoomToggleText(bool virtualRoomOpen)
    {
        createVirtualRoomButton.textRef.text = virtualRoomOpen ? "Close Virtual Room" : "Create Virtual Room";
    }

    private void OnEditPartsCatalog(bool isEditPartsCatalog)
    {
        // The virtual-room button shows only when virtual rooms are supported and parts-catalog
        // editing is off.
        SetCreateVirtualRoomVisibility(supportVirtualRoom.Value && isEditPartsCatalog == false);
    }

    private void SetResetSceneToggleVisibility(bool state)
    {
        resetSceneButton.gameObject.SetActive(state);
    }

    private void SetCreateVirtualRoomVisibility(bool state)
    {
        createVirtualRoomButton.gameObject.SetActive(state);
    }
    
    private void ToggleSupportResetScene(bool val)
    {
        // Inverted: an open procedure means reset scene isn't supported.
        supportResetScene.Value = !val;
    }
    
    private void OnDestroy()
    {
        supportVR.OnValueChanged -= SetVRToggleVisibility;
        isVROpen.OnValueChanged -= SetVRToggleIsOn;
        isHelpPanelOpen.OnValueChanged -= ToggleHelpPanel;
        supportVirtualRoom.OnValueChanged -= SetCreateVirtualRoomVisibility;
        supportResetScene.OnValueChanged -= SetResetSceneToggleVisibility;
        isProcedureOpen.OnValueChanged -= ToggleSupportResetScene;
        isEditingPartsCatalog.OnValueChanged -= OnEditPartsCatalog;
        isVirtualRoomOpen.OnValueChanged -= SetVirtualRoomToggleText;
    }

    private void Update()
    {
        // Checked every frame; each press flips the help flag, and its listeners open or close the
        // panel.
        if (HotkeyManager.IsKeyDown(HotKey.ToggleHelp3D))
            isHelpPanelOpen.Value = !isHelpPanelOpen.Value;
    }

    private void SetVRToggleVisibility(bool state) => vrToggle.gameObject.SetActive(state);

    /// <summary>
    /// Without notify so that updating the toggle from isVROpen doesn't call SetVRState and write
    /// isVROpen back.
    /// </summary>
    private void SetVRToggleIsOn(bool state) => vrToggle.SetIsOnWithoutNotify(state);

    /// <summary>
    /// Closes the shared context menu, then hides this panel's GameObject. While it is inactive,
    /// Unity doesn't run Update, so the help hotkey isn't polled.
    /// </summary>
    private void ClosePanel()
    {
        FrontlineContextMenuManager.Instance.CloseContextMenu();
        gameObject.SetActive(false);
    }

    private void SetVRState(bool state)
    {
        isVROpen.Value = state;
    }
}
