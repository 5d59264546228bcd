/*
 * Drives the procedure settings buttons: a model visibility toggle, a text-to-speech toggle and an
 * AR placement button. The toggles mirror isHidingMesh and isTTSActive without notifying. User
 * clicks write TTS back to its variable and raise requestHideModelEvent for the model. The model
 * and AR buttons are shown only in digital twin mode, re-checked whenever the active procedure or
 * isAROpen changes. Awake wires the buttons and listeners and then syncs the interface to the
 * current values.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;

public class XRProcedureSettingsViewer : MonoBehaviour
{
    [Header("Basic Node UI")]
    [SerializeField] private FrontlineButton        showModelButton;
    [SerializeField] private FrontlineButton        toggleTextToSpeechButton;
    [SerializeField] private FrontlineButton        PlaceArButton;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool>                   isTTSActive;
    [SerializeField] private ScriptableVariable<bool>                   isHidingMesh;
    [SerializeField] private ScriptableVariable<bool>                   isPlacingAr;
    
    [SerializeField] private ScriptableEventInvoker                     setPlacementEvent;

    [SerializeField] private ScriptableVariable<bool>           isAROpen;
    [SerializeField] private ScriptableVariable<Procedure>      activeProcedure;
    [SerializeField] private ScriptableVariable<bool>           isDigitalTwinOpen;
    
    [SerializeField] private ScriptableEventInvoker<bool>               requestHideModelEvent;
    
    public bool IsInDTMode => isDigitalTwinOpen.Value;


    private void Awake()
    {
        InitButtons();
        InitEvents();
        InitInterface();
    }

    private void InitInterface()
    {
        // Pushes the current values into the buttons once at start.
        OnHidingMeshChanged(isHidingMesh.Value);
        OnTtsActiveChanged(isTTSActive.Value);
        OnActiveProcedureChanged(activeProcedure.Value);
    }

    private void InitEvents()
    {
        isTTSActive.OnValueChanged += OnTtsActiveChanged;
        isHidingMesh.OnValueChanged += OnHidingMeshChanged;
        activeProcedure.OnValueChanged += OnActiveProcedureChanged;
        
        isAROpen.Connect(this, b =>
        {
            OnActiveProcedureChanged(activeProcedure.Value);
        });
    }

    private void OnActiveProcedureChanged(Procedure data)
    {
        // The procedure argument is ignored. Example: in digital twin mode with separated meshes,
        // Place AR is shown and the model toggle is hidden.
        if (IsInDTMode)
        {
            PlaceArButton.gameObject.SetActive(true);
            showModelButton.gameObject.SetActive(!ApplicationConfig.IsSeperatedMeshes);
        }
        else
        {
            showModelButton.gameObject.SetActive(false);
            PlaceArButton.gameObject.SetActive(false);
        }
    }


    private void OnDestroy()
    {
        // Removes the three += handlers; the isAROpen connection is made with Connect and this as
        // owner, and is not removed here.
        isTTSActive.OnValueChanged -= OnTtsActiveChanged;
        isHidingMesh.OnValueChanged -= OnHidingMeshChanged;
        activeProcedure.OnValueChanged -= OnActiveProcedureChanged;
    }

    private void InitButtons()
    {
        showModelButton.onValueChanged += OnShowModelButtonClicked;
        toggleTextToSpeechButton.onValueChanged += OnToggleTextToSpeechButtonClicked;
        PlaceArButton.clicked += OnPlaceArButtonClicked;
    }

   
    private void OnPlaceArButtonClicked()
    {
        // Clicks while a placement is already under way are ignored.
        if (isPlacingAr.Value) return;
        setPlacementEvent.Invoke();
    }

    
    private void OnToggleTextToSpeechButtonClicked(bool state)
    {
        isTTSActive.Value = state;
    }


    private void OnShowModelButtonClicked(bool state)
    {
        // The toggle means show, so on requests hide false and off requests hide true.
        requestHideModelEvent.Invoke(!state);
    }
    
    private void OnHidingMeshChanged(bool state)
    {
        // Example: isHidingMesh true leaves the show toggle off without raising
        // requestHideModelEvent.
        showModelButton.SetIsOnWithoutNotify(!state);
    }

    private void OnTtsActiveChanged(bool state)
    {
        toggleTextToSpeechButton.SetIsOnWithoutNotify(state);
    }
}
