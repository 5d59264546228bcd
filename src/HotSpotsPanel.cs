/*
 * Controls the hotspots panel. Its visibility follows the hotspots-toggled scriptable variable, it
 * is raised while the immersive room is open, and opening a procedure switches hotspots off. The
 * arrow buttons and the list item button forward to whatever LocationsManager has been assigned
 * through currentLocationsManager, and do nothing while none is set. Awake applies the current
 * values of the variables once and then subscribes to their changes; OnDestroy removes those
 * subscriptions.
 */
using SELVEVIK.UI;
using System.Collections.Generic;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using TMPro;

public class HotSpotsPanel : MonoBehaviour
{
    [Header("Hotspots Panel")]
    public RectTransform panelRect;
    public FrontlineText titleText;
    public FrontlineButton showAnnotationsButton;
    public FrontlineButton alwaysShowDescriptionButton;
    public FrontlineButton automaticallyCycleHotspotsButton;
    public FrontlineInputField cycleTimeInputField;

    [Header("Hotspots List")]
    [SerializeField] private FrontlineButton previousArrow;
    [SerializeField] private FrontlineButton nextArrow;
    [SerializeField] private FrontlineButton hotspotTitleButton;
    [SerializeField] private FrontlineButton listCollapseToggle;
    [SerializeField] private FrontlineButton hotSpotsListItemButton;
    [SerializeField] private GameObject listScrollView;
    [SerializeField] private GameObject customCycleTimePanel;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isHotspotsToggledOn;
    [SerializeField] private ScriptableVariable <bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;

    public LocationsManager currentLocationsManager { private get; set; }

    private RectTransform scrollViewRect;
    private Vector2 originalPosition;
    private bool positionAdjusted = false;


    private void Awake()
    {
        // The description toggle always starts off, without firing its change handlers.
        alwaysShowDescriptionButton.SetIsOnWithoutNotify(false);
        ToggleListCollapse(listCollapseToggle.isOn);
        // This may deactivate the panel's own GameObject; the rest of Awake still runs.
        TogglePanelVisibility(isHotspotsToggledOn.Value);

        scrollViewRect = GetComponent<RectTransform>();
        // originalPosition is read from this object's own RectTransform, and TogglePanelPosition
        // writes it back to panelRect on reset.
        originalPosition = scrollViewRect.anchoredPosition;
        TogglePanelPosition(isImmersiveRoomOpen.Value);

        InitButtons();
        InitEvents();
    }



    private void InitEvents()
    {
        isImmersiveRoomOpen.OnValueChanged += TogglePanelPosition;
        isHotspotsToggledOn.OnValueChanged += TogglePanelVisibility;
        isProcedureOpen.OnValueChanged += OnProcedureOpen;
    }

    private void OnDestroy()
    {
        isHotspotsToggledOn.OnValueChanged -= TogglePanelVisibility;
        isImmersiveRoomOpen.OnValueChanged -= TogglePanelPosition;
        isProcedureOpen.OnValueChanged -= OnProcedureOpen;
    }

    private void InitButtons()
    {
        previousArrow.clicked += () => OnArrowClick(false);
        nextArrow.clicked += () => OnArrowClick(true);
        // The id is read when the click happens, not when the handler is added.
        hotSpotsListItemButton.clicked += () => OnLocationClicked(hotSpotsListItemButton.id);

        listCollapseToggle.onValueChanged += ToggleListCollapse;
        // The cycle toggle's state directly shows or hides the custom cycle time panel.
        automaticallyCycleHotspotsButton.onValueChanged += customCycleTimePanel.gameObject.SetActive;
    }

    private void TogglePanelPosition(bool immersiveRoomIsOpen)
    {
        // Adjust the y-axis position of the panel only if the state changes
        if (immersiveRoomIsOpen && !positionAdjusted)
        {
            // positionAdjusted makes the raise happen once: two open notifications in a row still
            // raise the panel by 50, not 100, and a close without a prior raise leaves it where it
            // is.
            panelRect.anchoredPosition += new Vector2(0f, 50f);
            positionAdjusted = true;
        }
        else if (!immersiveRoomIsOpen && positionAdjusted)
        {
            panelRect.anchoredPosition = originalPosition; // Reset to original position
            positionAdjusted = false;
        }
    }

    private void OnProcedureOpen(bool isOpen)
    {
        if (isOpen)
        {
            // Only opening reacts; closing a procedure does not turn hotspots back on. The panel
            // hides through its own subscription to this variable.
            isHotspotsToggledOn.Value = false;
        }
    }

    private void TogglePanelVisibility(bool state)
    {
        gameObject.SetActive(state);
    }

    private void ToggleListCollapse(bool val)
    {
        listScrollView.gameObject.SetActive(val);
    }

    private void OnArrowClick(bool isRight)
    {
        if (!currentLocationsManager) return;

        // Right steps forward by 1 and left steps back by 1.
        currentLocationsManager.MoveNextLocation(isRight ? 1 : -1);
    }

    public void OnLocationClicked (int id)
    {
        if (currentLocationsManager != null)
        {
            currentLocationsManager.OnLocationPressed(id);
        }
    }
}
