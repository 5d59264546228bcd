/*
 * Base for each settings page. It ties a toggle button, a content panel and the shared
 * activeSettingsCategory together, so opening a page turns its button on, records it as active and
 * shows its panel. Subclasses extend Awake and Start and can react through OnCategoryOpen.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class SettingsCategory : MonoBehaviour
{
    /// <summary>
    /// Assigned by SettingsPanelViewer rather than in the Inspector; TogglePanel and SetSupport
    /// need it set.
    /// </summary>
    [HideInInspector] public FrontlineButton categoryButton;

    [SerializeField] private ScriptableVariable<SettingsCategory> activeSettingsCategory;
    [SerializeField] private GameObject categoryPanel;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        // Checked in Start, which runs after every Awake at scene load, so an assignment made in
        // another object's Awake is already in place.
        if (!categoryButton)
        {
            return;
        }
        
        categoryButton.onValueChanged += TogglePanel;

        TogglePanel(activeSettingsCategory.Value == this);
    }

    protected virtual void OnCategoryOpen()
    {
    }

    public void TogglePanel(bool state)
    {
        if (categoryButton.isOn != state)
        {
            categoryButton.isOn = state;
        }

        // Only replaces a different existing choice; while the shared value is null, opening a
        // page leaves it null.
        if (state && activeSettingsCategory.Value != null && activeSettingsCategory.Value != this)
        {
            activeSettingsCategory.Value = this;
        }

        if (state)
        {
            OnCategoryOpen();
        }

        if (!categoryPanel)
        {
            return;
        }

        categoryPanel.SetActive(state);
    }

    public void SetSupport(bool state)
    {
        // Hiding the active page closes it and clears the shared choice.
        if (!state && activeSettingsCategory.Value != null && activeSettingsCategory.Value == this)
        {
            TogglePanel(false);
            activeSettingsCategory.Value = null;
        }
        
        ToggleButtonVisibility(state);
    }
    
    private void ToggleButtonVisibility(bool state)
    {
        categoryButton.gameObject.SetActive(state);
    }
}
