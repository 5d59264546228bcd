/*
 * Shows or hides the main button bar and its AR toggle from shared boolean variables, and turns
 * button clicks into events or variable changes. Start keeps a static reference to the first
 * instance and destroys the game object of any later one. It then subscribes to the variables and
 * applies their current values once, so the UI is correct before any change is reported. OnDestroy
 * removes those handlers and clears the static reference.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;

public class DigitalTwinMainButtonsViewer : Viewer<NoData, NoEvents>
{
    /// <summary>
    /// Set by the first instance whose Start runs; reset to null by that same instance in
    /// OnDestroy.
    /// </summary>
    public static DigitalTwinMainButtonsViewer instance;
    [Header("UI")]
    [SerializeField] private FrontlineButton moreOptionsButton;

    [SerializeField] private FrontlineButton arToggle;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> supportAR;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isVirtualRoomRunning;
    [SerializeField] private ScriptableVariable<bool> isPlacementTutorialActive;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<RectTransform> openMoreOptionsPanelEvent;
    [SerializeField] private ScriptableEventInvoker<RectTransform> openArPanelEvent;

    public override void Draw(NoData data)
    {
    }

    protected override void InitEvents()
    {
    }

    private void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        supportAR.OnValueChanged += SetARToggleVisibility;
        arToggle.clicked += ArButtonClicked;
        
        // Applied at once so the toggle's visibility matches the current value without waiting for
        // a change.
        SetARToggleVisibility(supportAR.Value);


        moreOptionsButton.clicked += MoreOptionsButtonClicked;

        // Sets the bar's initial state before the change handlers are attached.
        ToggleVisibility();
        
        isProcedureOpen.OnValueChanged += ToggleVisibility;

        if (ApplicationConfig.IsSmallMobile())
        {
            isVirtualRoomRunning.OnValueChanged += ToggleVisibility;
        }
    }
    
    private void SetARToggleVisibility(bool state)
    {
        arToggle.gameObject.SetActive(state);
    }

    private void ToggleVisibility()
    {
        ToggleVisibility(IsMainButtonSupported());
    }
    /// <summary>
    /// The bool argument is not used; visibility is recomputed, so this overload fits any bool
    /// change event.
    /// </summary>
    private void ToggleVisibility(bool state)
    {
        gameObject.SetActive(IsMainButtonSupported());
    }

    private bool IsMainButtonSupported()
    {
        // The bar shows only while no procedure is open; isProcedureOpen true gives false, which
        // hides the bar.
        return !(isProcedureOpen.Value);
    }
    
    protected override void OnDestroy()
    {
        isProcedureOpen.OnValueChanged -= ToggleVisibility;
        supportAR.OnValueChanged -= SetARToggleVisibility;

        if (ApplicationConfig.IsMobile())
        {
            isVirtualRoomRunning.OnValueChanged -= ToggleVisibility;

            if (ScreenSizeManager.HasInstance)
            {
                ScreenSizeManager.Instance.onOrientationChanged -= ToggleVisibility;
            }
        }

        // Only the holder clears the reference, so a destroyed duplicate leaves the first instance
        // registered.
        if (instance == this)
        {
            instance = null;
        }
    }

    private void MoreOptionsButtonClicked()
    {
        openMoreOptionsPanelEvent.Invoke(moreOptionsButton.GetComponent<RectTransform>());
    }

    private void ArButtonClicked()
    {
        // The first click with AR closed opens it by setting isAROpen; later clicks raise
        // openArPanelEvent with the toggle's RectTransform.
        if (isAROpen.Value)
        {
            openArPanelEvent.Invoke(arToggle.GetComponent<RectTransform>());
        }
        else
        {
            isAROpen.Value = true;
        }
    }

    public void ClosePanel(GameObject panel)
    {
        // Unity's bool conversion also treats a destroyed object as false.
        if(panel)
        {
            panel.SetActive(false);
        }
    }
}
