/*
 * Drives the immersive-room media panel. Its visibility follows the isMediaPanelOpen and
 * isAddMediaAllowed scriptable variables through a CanvasGroup. The three buttons either open the
 * media library or create new text or measurement scene objects in the current room and hand them
 * to edit events. Handlers on the two variables are added in Awake and removed in OnDestroy.
 */
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using ImmersiveRoom = Teldazo.Data.ImmersiveRoom;
using SELVEVIK.Static;
using UnityEngine;

public class ImmersiveMediaPanelViewer : MonoBehaviour
{
    #region Buttons

    [Header("Buttons")]
    [SerializeField] private FrontlineButton measureButton;
    [SerializeField] private FrontlineButton addMediaButton;
    [SerializeField] private FrontlineButton addTextButton;

    #endregion
    
    #region Scriptable Variables

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isMediaLibraryPanelOpen;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<ImmersiveRoom.SceneObjectData> selectedSceneObject;
    [SerializeField] private ScriptableVariable<bool> isAddMediaAllowed;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;

    #endregion
    
    #region Scriptable Events

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<ImmersiveRoom.TextSceneObjectData> editTextSceneObjectEvent;
    [SerializeField] private ScriptableEventInvoker<MeasureSceneObjectData> editMeasureSceneObjectEvent;

    #endregion
    private CanvasGroup canvasGroup;
    
    private void Awake()
    {
        // The CanvasGroup is expected on the same object, since ToggleMediaPanel uses it right
        // away.
        TryGetComponent(out canvasGroup);
        
        // Starts hidden and also resets isMediaPanelOpen to false without raising its change
        // event.
        ToggleMediaPanel(false);
        
        addMediaButton.clicked += AddNewMedia;
        addTextButton.clicked += AddText;
        measureButton.clicked += ToggleMeasure;
        
        isMediaPanelOpen.OnValueChanged += ToggleMediaPanel;
        isAddMediaAllowed.OnValueChanged += OnAddMediaAllowedChanged;
    }

    private void OnAddMediaAllowedChanged(bool isAllowed)
    {
        // Because | binds tighter than &&, this shows the panel only when isMediaPanelOpen is true
        // and either the host is in the room or adding media is allowed.
        ToggleMediaPanel(isMediaPanelOpen.Value && isHostInImmersiveRoom.Value | isAllowed);
    }

    private void OnDestroy()
    {
        isMediaPanelOpen.OnValueChanged -= ToggleMediaPanel;
        isAddMediaAllowed.OnValueChanged -= OnAddMediaAllowedChanged;
    }

    private void AddText()
    {
        // New text objects start at font size 40 in the current room and are flagged as created
        // locally before the edit event receives them.
        var sceneObject = new ImmersiveRoom.TextSceneObjectData()
        {
            ImmersiveRoomId = currentImmersiveRoomProperties.Value.RoomId,
            FontSize = 40,
            WasLocallyCreated = true,
        };
        editTextSceneObjectEvent.Invoke(sceneObject);
    }

    private void AddNewMedia()
    {
        // Opening the library goes through the shared variable rather than a direct call.
        isMediaLibraryPanelOpen.Value = true;
    }
    
    private void ToggleMeasure()
    {
        var measurement = new MeasureSceneObjectData()
        {
            ImmersiveRoomId = currentImmersiveRoomProperties.Value.RoomId,
        };
	    // Sync runs before the object is flagged as locally created and passed to the edit event.
	    measurement.Sync();
	    measurement.WasLocallyCreated = true;
        editMeasureSceneObjectEvent.Invoke(measurement);
    }

    private void ToggleMediaPanel(bool state)
    {
        canvasGroup.alpha = state ? 1 : 0;
        canvasGroup.interactable = state;
        canvasGroup.blocksRaycasts = state;
        // SetWithoutNotify records the state without firing OnValueChanged, which would otherwise
        // call this method again.
        isMediaPanelOpen.SetWithoutNotify(state);
    }
}
