/*
 * Builds the custom buttons for whichever device becomes active, reusing existing child viewers
 * and creating more when needed. A local toggle change updates the button's state, fires its
 * toggle events and raises an event carrying the device index, button index and state. Remote
 * changes arrive by button index and redraw without raising that event again. A set of the toggles
 * that are on drives a shared flag that is true while any operation is on. The panel's visibility
 * and its height, capped at 400, follow shared variables and the layout.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment;
using static SELVEVIK.RuntimeManagment.InteractionModule;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;

public class OperationsPanelViewer : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<Device> activeDevice;
    [SerializeField] private ScriptableVariable<List<Device>> allDevices;
    [SerializeField] private Viewer<CustomButton, OperationsCustomButtonEvents> customButtonPrefab;

    [SerializeField] private RectTransform contentTransform;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isOperationsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isOperationOn;

    [Header("Event Invokers")] [SerializeField]
    private ScriptableEventInvoker<int, int, bool> onCustomButtonPressedEvent;

    [Header("Event Listeners")] [SerializeField]
    private ScriptableEventListener<int, bool> onCustomButtonPressedServerEvent;

    private const float maxHeight = 400f;
    private bool initialized;
    /// <summary>
    /// A set, so repeated on-events for one button count only once.
    /// </summary>
    private HashSet<CustomButton> activeOperations = new();
    /// <summary>
    /// Holds the device's buttons followed by its interaction module's operation buttons. A
    /// button's position in this list is its id for the content children and for network messages.
    /// It is null until the first populate.
    /// </summary>
    private List<CustomButton> customButtons;

    private void Awake()
    {
        isOperationsPanelOpen.OnValueChanged += OnOperationsPanelVisibilityChanged;
        // Applies the closed state at start, before any value change arrives.
        OnOperationsPanelVisibilityChanged(false);
        activeDevice.OnValueChanged += OnActiveDeviceChanged;
        onCustomButtonPressedServerEvent += OnCustomToggleChangeStateRemotely;
    }

    private void OnEnable()
    {
        // Measures the content two frames later, giving the layout time to size it from its
        // children.
        Functions.instance.CallInXFrames(ChangeHeight, 2);
    }

    private void OnDestroy()
    {
        isOperationsPanelOpen.OnValueChanged -= OnOperationsPanelVisibilityChanged;
        activeDevice.OnValueChanged -= OnActiveDeviceChanged;
        onCustomButtonPressedServerEvent -= OnCustomToggleChangeStateRemotely;
    }

    private void OnOperationsPanelVisibilityChanged(bool isOpen)
    {
        // On larger screens the panel is switched on or off. On small mobile it stays active and
        // the context-menu layout opens or closes it.
        if (!ApplicationConfig.IsSmallMobile())
        {
            gameObject.SetActive(isOpen);
            return;
        }

        if (isOpen)
        {
            Functions.instance.SetMobileContextMenuLayout(GetComponent<RectTransform>(), false);
        }
        else
        {
            Functions.instance.CloseMobileContextMenuLayout(GetComponent<RectTransform>());
        }
    }

    private void OnActiveDeviceChanged(Device device)
    {
        // When the active device is cleared, the current buttons stay in place.
        if (device == null)
        {
            return;
        }

        PopulateCustomButtons(device);
    }

    private void OnCustomToggleChangeStateRemotely(int customButtonId, bool state)
    {
        // The id indexes both customButtons and the content children, which match one to one after
        // PopulateCustomButtons.
        var customButton = customButtons[customButtonId];
        customButton.IsOn = state;
        HandleActiveOperations(customButton, state);
        // Draw shows the new state without notifying, so the remote change does not run
        // OnCustomToggleChangeState and is not sent again.
        contentTransform.transform.GetChild(customButtonId).GetComponent<Viewer<CustomButton, OperationsCustomButtonEvents>>()
            .Draw(customButton);
        if (state)
        {
            customButton.ToggleEvents.OnToggleOn.Invoke();
        }
        else
        {
            customButton.ToggleEvents.OnToggleOff.Invoke();
        }
    }

    private void OnCustomToggleChangeState(CustomButton customButton, bool state, int id)
    {
        customButton.IsOn = state;
        HandleActiveOperations(customButton, state);
        // The device index is the active device's position in allDevices, or -1 if it is not in
        // the list.
        onCustomButtonPressedEvent.Invoke(allDevices.Value.IndexOf(activeDevice.Value), id, state);
        if (state)
        {
            customButton.ToggleEvents.OnToggleOn.Invoke();
        }
        else
        {
            customButton.ToggleEvents.OnToggleOff.Invoke();
        }
    }

    private void HandleActiveOperations(CustomButton customButton, bool state)
    {
        if (state)
        {
            activeOperations.Add(customButton);
        }
        else
        {
            activeOperations.Remove(customButton);
        }

        // Example: two toggles on and then one off leaves a count of 1, so the flag stays true.
        isOperationOn.Value = activeOperations.Count > 0;
    }

    private void PopulateCustomButtons(Device activatedDevice)
    {
        if (activeDevice == null || activeDevice.Value == null || customButtonPrefab == null)
        {
            return;
        }

        // On the first call Init returns the placeholder count. Destroy waits until the end of the
        // frame, so those children are still in childCount and must be subtracted.
        var poolingCount = Init();
        // Example: a first call with 3 placeholders gives 3 - 3 = 0 reusable viewers, so every
        // viewer is generated. Later, 5 children and 3 buttons reuse children 0 to 2 and hide 3
        // and 4.
        var viewerCount = contentTransform.transform.childCount - poolingCount;
        var bp = Mathf.Min(viewerCount, activatedDevice.CustomButtons.Length);
        // ToList makes a new list, so adding operation buttons leaves the device's array
        // unchanged.
        customButtons = activatedDevice.CustomButtons.ToList();
        if (activatedDevice.InteractionModule != null && activatedDevice.InteractionModule.OperationButtons is { Length: > 0 })
        {
            customButtons.AddRange(activatedDevice.InteractionModule.OperationButtons);
        }

        bp = Mathf.Min(viewerCount, customButtons.Count);
        ReuseCustomButtonsViewers(customButtons, bp);
        // Only one branch applies: more buttons than viewers needs new viewers, and fewer leaves
        // spare ones to hide.
        if (bp < customButtons.Count)
        {
            GenerateCustomButtonsViewers(customButtons, bp);
        }
        else
        {
            HideUnusedViewers(customButtons);
        }
    }

    private int Init()
    {
        // clear the contentTransform from the default custom buttons 
        var poolingCount = 0;
        // Only the first call clears. Later calls return 0, so every child counts as reusable.
        if (!initialized)
        {
            poolingCount = contentTransform.transform.childCount;
            ClearChildren();
            initialized = true;
        }

        return poolingCount;
    }

    private void ReuseCustomButtonsViewers(List<CustomButton> customButtons, int poolingCount)
    {
        for (var i = 0; i < poolingCount; i++)
        {
            ReuseButtonViewer(customButtons, i);
        }
    }

    private void ReuseButtonViewer(List<CustomButton> customButtons, int i)
    {
        var customButton = customButtons[i];
        var viewer = contentTransform.transform.GetChild(i).GetComponent<Viewer<CustomButton, OperationsCustomButtonEvents>>();
        var events = viewer.GetEvents();
        if (customButton.IsToggle)
        {
            // Assigning replaces any handler left from the previous device. The lambda captures
            // the parameter i, not a loop variable, so each handler keeps its own index.
            events.OnCustomToggleStateChanged = state => OnCustomToggleChangeState(customButton, state, i);
            // Default-on toggles are switched on and broadcast unless a procedure is open. This
            // runs before Draw, so the viewer shows them as on.
            if (customButton.DefaultOn && !isProcedureOpen.Value)
            {
                OnCustomToggleChangeState(customButton, true, i);
            }
        }
        else
        {
            // A plain click only calls the button's own event and is not sent over the network.
            events.OnCustomButtonClicked = customButton.ButtonEvent.OnPressed.Invoke;
        }

        // Draw also reactivates viewers hidden while a device with fewer buttons was shown.
        viewer.Draw(customButton);
    }

    private void GenerateCustomButtonsViewers(List<CustomButton> customButtons, int poolingCount)
    {
        for (var i = poolingCount; i < customButtons.Count; i++)
        {
            GenerateButtonViewer(customButtons, i);
        }
    }

    private void GenerateButtonViewer(List<CustomButton> customButtons, int i)
    {
        var customButton = customButtons[i];
        var viewer = Instantiate(customButtonPrefab, contentTransform.transform);
        // Sets unit scale and zero depth so the new viewer lies flat in the content like the
        // others.
        viewer.transform.localScale = Vector3.one;
        viewer.transform.localPosition = new Vector3(viewer.transform.localPosition.x, viewer.transform.localPosition.y, 0);
        var events = viewer.GetEvents();
        if (customButton.IsToggle)
        {
            // Wired the same way as in ReuseButtonViewer, here on a fresh instance.
            events.OnCustomToggleStateChanged = state => OnCustomToggleChangeState(customButton, state, i);
            if (customButton.DefaultOn && !isProcedureOpen.Value)
            {
                OnCustomToggleChangeState(customButton, true, i);
            }
        }
        else
        {
            events.OnCustomButtonClicked = customButton.ButtonEvent.OnPressed.Invoke;
        }

        viewer.Draw(customButton);
    }

    private void HideUnusedViewers(List<CustomButton> customButtons)
    {
        for (var i = customButtons.Count; i < contentTransform.transform.childCount; i++)
        {
            // Spare viewers stay as children so a later device with more buttons can reuse them.
            contentTransform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void ClearChildren()
    {
        foreach (Transform child in contentTransform.transform)
        {
            // Removes the placeholder children that are present before any device is shown.
            Destroy(child.gameObject);
        }
    }

    private void ChangeHeight()
    {
        var rectTransform = GetComponent<RectTransform>();
        var currentHeight = contentTransform.rect.height;
        // Example: content 650 tall gives a panel 400 tall, and content 250 tall gives 250.
        var newHeight = currentHeight > maxHeight ? maxHeight : currentHeight;
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
    }
}
