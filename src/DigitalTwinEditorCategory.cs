/*
 * Ties one editor category's toggle button to its content panel and keeps a shared variable naming
 * the active category in step. The button is assigned from outside before Start subscribes to it.
 * SetSupport hides or shows the button, and when it hides the active category it also closes that
 * category's panel and clears the variable.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class DigitalTwinEditorCategory : MonoBehaviour
{
    [HideInInspector] public FrontlineButton categoryButton;

    [SerializeField] private ScriptableVariable<DigitalTwinEditorCategory> activeDigitalTwinEditorCategory;
    [SerializeField] private GameObject categoryPanel;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        categoryButton.onValueChanged += TogglePanel;
        TogglePanel(activeDigitalTwinEditorCategory.Value == this);
    }

    public void TogglePanel(bool state)
    {
        // The check stops a loop, since setting isOn can raise onValueChanged, which calls back
        // into this method.
        if (categoryButton.isOn != state)
        {
            categoryButton.isOn = state;
        }

        if (state && activeDigitalTwinEditorCategory.Value != this)
        {
            activeDigitalTwinEditorCategory.Value = this;
        }

        categoryPanel.SetActive(state);
    }

    public void SetSupport(bool state)
    {
        if (!state && activeDigitalTwinEditorCategory.Value != null && activeDigitalTwinEditorCategory.Value == this)
        {
            TogglePanel(false);
            activeDigitalTwinEditorCategory.Value = null;
        }

        ToggleButtonVisibility(state);
    }

    private void ToggleButtonVisibility(bool state)
    {
        categoryButton.gameObject.SetActive(state);
    }
}
