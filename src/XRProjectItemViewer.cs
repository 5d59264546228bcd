/*
 * Draws one project entry as a toggle button with the project name and an optional description.
 * The host joins it to a ToggleGroup, sets whether it is selected without raising an event, and
 * hears later changes through OnProjectSelectionChanged.
 */
using System;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.UI;

public class XRProjectItemViewer : MonoBehaviour
{
    [SerializeField] private FrontlineButton projectButton;
    [SerializeField] private FrontlineText projectDescriptionText;
    
    #region Events

    public event Action<bool> OnProjectSelectionChanged;
    
    #endregion
    
    private void Awake()
    {
        projectButton.onValueChanged += (bool val) => OnProjectSelectionChanged?.Invoke(val);
    }

    public void Draw(Project project, ToggleGroup group, bool isSelected)
    {
        // Also renames the GameObject after the project.
        name = project.ProjectName;
        
        projectButton.textRef.text = project.ProjectName;

        projectButton.group = group;

        projectDescriptionText.text = project.ProjectDescription;
        // The description line is hidden when the text is empty.
        projectDescriptionText.gameObject.SetActive(projectDescriptionText.text != string.Empty);
        
        // Setting the selection without notify keeps a redraw from firing
        // OnProjectSelectionChanged.
        projectButton.SetIsOnWithoutNotify(isSelected);
    }

    public void SetOnProjectClicked(Action<bool> action)
    {
        // Assignment replaces any earlier subscribers.
        OnProjectSelectionChanged = action;
    }
}
