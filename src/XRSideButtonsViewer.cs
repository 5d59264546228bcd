/*
 * Drives the XR side buttons. The show-model toggle mirrors isHidingMesh, and a user change
 * requests hiding through requestHideModelEvent instead of writing the variable. The placement
 * button only raises startARPlacementEvent. Subscriptions are made in Awake and the first state is
 * applied in Start.
 */
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Static;
using UnityEngine;

public class XRSideButtonsViewer : MonoBehaviour
{

    [SerializeField] private FrontlineButton   showModelButton;
    [SerializeField] private FrontlineButton   placementButton;

    [SerializeField] private ScriptableEventInvoker<bool> requestHideModelEvent;
    
    [SerializeField] private ScriptableVariable<bool>   isHidingMesh;
    [SerializeField] private ScriptableVariable<bool>   OnARMode;
    

    [SerializeField] private ScriptableEventInvoker startARPlacementEvent;
    

    private void Awake()
    {
        InitEvents();
    }

    private void Start()
    {
        SetShowModelButtonState(isHidingMesh.Value);
        UpdateButtons();
    }

    void InitEvents()
    {
        showModelButton.onValueChanged += OnHidingMeshChanged;
        placementButton.clicked += PlacementButtonOnClicked;
        
        
        isHidingMesh.Connect(this,SetShowModelButtonState);
        OnARMode.Connect(this, b => UpdateButtons());
    }

    private void PlacementButtonOnClicked()
    {
        startARPlacementEvent.Invoke();
    }

    void SetShowModelButtonState(bool state)
    {
        // Setting the toggle without notify stops a variable change from being sent back out as a
        // new hide request.
        showModelButton.SetIsOnWithoutNotify(state);
    }
    public void UpdateButtons()
    {
        // The Unity object check skips this when the button is missing or destroyed; the toggle is
        // hidden for separated meshes or heavy models.
        if(showModelButton)
            showModelButton.gameObject.SetActive(!ApplicationConfig.IsSeperatedMeshes && !ApplicationConfig.IsHeavyModel);
    }

    void OnHidingMeshChanged(bool state)
    {
        requestHideModelEvent.Invoke( state );
    }
}
