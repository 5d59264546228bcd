/*
 * Wires the digital twin editor's menu by handing each category its toggle button, making the
 * settings category the active one and reacting to three shared variables. A change of active
 * category opens that category's panel, and a null category falls back to settings, so some
 * category stays selected. The editor-open flag shows or hides the whole menu, and the
 * object-target flag shows or hides that category and its button.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class DigitalTwinEditorMenuViewer : MonoBehaviour
{
    [Header("UI buttons")]
    [SerializeField] private FrontlineButton digitalTwinSettingsButton;
    [SerializeField] private FrontlineButton materialsButton;
    [SerializeField] private FrontlineButton metadataButton;
    [SerializeField] private FrontlineButton hotspotsButton;
    [SerializeField] private FrontlineButton objectTargetButton;

    [Header("UI Content Panels")]
    [SerializeField] private DigitalTwinEditorCategory settingsCategory;
    [SerializeField] private DigitalTwinEditorCategory materialsCategory;
    [SerializeField] private DigitalTwinEditorCategory metadataCategory;
    [SerializeField] private DigitalTwinEditorCategory hotspotsCategory;
    [SerializeField] private DigitalTwinEditorCategory objectTargetCategory;

    [Header("Scriptable Variables")] 
    [SerializeField] private ScriptableVariable<DigitalTwinEditorCategory> activeDigitalTwinEditorCategory;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
    [SerializeField] private ScriptableVariable<bool> supportNewObjectTargetSystem;
    
    private void Awake()
    {
        EnableAllContent();
        
        // Buttons are assigned here, in Awake, so they are set before each category's Start
        // subscribes to its button.
        InitCategories();
        SetDefaultCategory();
        InitEvents();
        // The default was set before InitEvents connected the listener, so the handler is called
        // directly once to open the settings panel.
        OnCategoryChanged(activeDigitalTwinEditorCategory.Value);
    }

    private void InitEvents()
    {
        activeDigitalTwinEditorCategory.Connect(this, OnCategoryChanged);
        isDigitalTwinEditorOpen.Connect(this, ToggleVisibility);
        supportNewObjectTargetSystem.Connect(this, OnSupportNewObjectTargetSystemChanged);
    }

    private void ToggleVisibility(bool state)
    {
        gameObject.SetActive(state);
    }

    private void InitCategories()
    {
        settingsCategory.categoryButton = digitalTwinSettingsButton;
        materialsCategory.categoryButton = materialsButton;
        metadataCategory.categoryButton = metadataButton;
        hotspotsCategory.categoryButton = hotspotsButton;
        objectTargetCategory.categoryButton = objectTargetButton;
    }

    private void EnableAllContent()
    {
        settingsCategory.gameObject.SetActive(true);
        materialsCategory.gameObject.SetActive(true);
        metadataCategory.gameObject.SetActive(true);
        hotspotsCategory.gameObject.SetActive(true);
        // The object-target category isn't forced on with the others; its visibility, and its
        // button's, follow the support flag.
        OnSupportNewObjectTargetSystemChanged(supportNewObjectTargetSystem.Value);
    }

    private void SetDefaultCategory()
    {
        activeDigitalTwinEditorCategory.Value = settingsCategory;
    }

    private void OnCategoryChanged(DigitalTwinEditorCategory category)
    {
        if (category == null)
        {
            SetDefaultCategory();
            return;
        }
        
        // TogglePanel finds this category already holds the active value, so it only syncs the
        // button and shows the panel.
        category.TogglePanel(true);
    }

    private void OnSupportNewObjectTargetSystemChanged(bool state)
    {
        objectTargetCategory.gameObject.SetActive(state);
        objectTargetButton.gameObject.SetActive(state);
    }
}
