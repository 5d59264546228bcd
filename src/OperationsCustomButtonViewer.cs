/*
 * Draws one custom button's data onto a button component and passes its input on. Draw sets the
 * label, toggle mode, shown state and color. InitEvents forwards value changes and clicks into the
 * events object, whose delegate fields the owner assigns. A toggle with a nonzero group id joins a
 * ToggleGroup shared by every viewer with that id.
 */
using System.Collections.Generic;
using static SELVEVIK.RuntimeManagment.InteractionModule;
using UnityEngine;
using UnityEngine.UI;

public class OperationsCustomButtonViewer : Viewer<CustomButton, OperationsCustomButtonEvents>
{
    [SerializeField] private FrontlineButton button;

    /// <summary>
    /// Static, so viewers with the same group id share one group. Id 0 is never stored, because it
    /// means no group.
    /// </summary>
    private static readonly Dictionary<int, ToggleGroup> ToggleGroups = new();

    public override void Draw(CustomButton data)
    {
        button.gameObject.SetActive(true); // assume that it can be set to false when pooled
        button.name = data.Name;
        button.isToggle = data.IsToggle;
        button.onValueChanged += _ => SetButtonName(data);
        AssignToToggleGroup(data, button);
        if (data.IsToggle)
        {
            // Without notify, showing the button's state does not fire onValueChanged and so does
            // not re-trigger toggle actions or network sync.
            button.SetIsOnWithoutNotify(data.IsOn);
        }
        SetButtonName(data);

        // Toggles get the brand blue background and plain buttons get medium gray.
        button.onStyle.BackgroundColor = data.IsToggle ? ColorPalette.Type.BrandBlue : ColorPalette.Type.MediumGray;
    }

    private ToggleGroup GetOrCreateToggleGroup(int groupId)
    {
        if (ToggleGroups.TryGetValue(groupId, out var value))
        {
            return value;
        }

        var go = new GameObject($"ToggleGroup_{groupId}");
        var toggleGroup = go.AddComponent<ToggleGroup>();
        // Lets every toggle in a group be off at once, not only switch between members.
        toggleGroup.allowSwitchOff = true;
        ToggleGroups[groupId] = toggleGroup;
        return toggleGroup;
    }

    private void AssignToToggleGroup(CustomButton customButton, FrontlineButton button)
    {
        // Plain buttons and group 0 clear the group, so a reused button drops any group it had
        // before.
        if (!customButton.IsToggle || customButton.ToggleGroup == 0)
        {
            button.group = null;
            return;
        }

        var toggleGroup = GetOrCreateToggleGroup(customButton.ToggleGroup);
        button.group = toggleGroup;
    }

    private void SetButtonName(CustomButton data)
    {
        if (button.isToggle)
        {
            // Example: a toggle that is on shows NameForOn, or Name if NameForOn is empty, and an
            // off toggle always shows Name.
            button.textRef.text = button.isOn ? data.NameForOn.IsNullOrEmpty() ? data.Name : data.NameForOn : data.Name;
            return;
        }

        button.textRef.text = data.Name;
    }

    protected override void InitEvents()
    {
        button.onValueChanged += state => events.OnCustomToggleStateChanged?.Invoke(state);
        button.clicked += () => events.OnCustomButtonClicked?.Invoke();
    }
}
