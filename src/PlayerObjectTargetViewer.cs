/*
 * Mirrors a shared list of object target items into a dropdown and keeps its selection in step
 * with a shared active item. Picking an entry does not set the active item itself; it raises a
 * request event, and a later change of the active item moves the dropdown without notifying.
 * Listeners stay off while editor mode is on, and the options are rebuilt on leaving it.
 */
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.ObjectTarget;
using TMPro;
using UnityEngine;

public class PlayerObjectTargetViewer : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] private TMP_Dropdown objectTargetListDropdown;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;
    [SerializeField] private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;

    [SerializeField] private ScriptableVariable<bool> isEditorMode;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;

    [Header("Scriptable Events")]
    [Header("Scriptable Events Invokers")]
    [SerializeField]
    private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestSelectObjectTargetItemEvent;

    private void Awake()
    {
        InitData();
        InitEvents();

        // Clearing the active item before the first rebuild makes the dropdown start on the
        // placeholder at index 0.
        activeObjectTargetItem.Value = null;
        OnObjectTargetItemsChanged(objectTargetItemList.Value);

        InitEditorEvents();
    }

    private void InitData()
    {
        if (isProcedureOpen == null)
        {
            // Only when no variable was assigned in the inspector is it looked up by name, and
            // InitEvents subscribes to whichever one results.
            GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);
        }
    }

    private void InitEvents()
    {
        objectTargetListDropdown.onValueChanged.AddListener(OnDropdownSelected);
        objectTargetItemList.OnValueChanged += OnObjectTargetItemsChanged;
        activeObjectTargetItem.OnValueChanged += SetSelectedItem;
        isProcedureOpen.OnValueChanged += ToggleVisibility;
    }

    private void DeInitEvents()
    {
        objectTargetListDropdown.onValueChanged.RemoveListener(OnDropdownSelected);
        objectTargetItemList.OnValueChanged -= OnObjectTargetItemsChanged;
        activeObjectTargetItem.OnValueChanged -= SetSelectedItem;
        isProcedureOpen.OnValueChanged -= ToggleVisibility;
    }

    private void ToggleVisibility(bool state)
    {
        // The dropdown is hidden while a procedure is open and shown otherwise.
        objectTargetListDropdown.gameObject.SetActive(!state);
    }

    private void OnDropdownSelected(int index)
    {
        var data = new ObjectTargetItemPropertyChangeData();
        // Option 0 is the placeholder, so option i maps to item i - 1: choosing option 3 requests
        // list item 2, and choosing the placeholder requests null.
        data.DataToChange = index == 0 ? null : objectTargetItemList.Value[index - 1];
        requestSelectObjectTargetItemEvent.Invoke(data);
    }


    //  ------------------ Editor Event Logic ------------------- //
    private void OnEditorModeChanged(bool onIsEditorMode)
    {
        if (onIsEditorMode)
        {
            // Only the editor-mode listener stays attached, so list, selection and procedure
            // changes are ignored until editor mode ends.
            DeInitEvents();
            return;
        }

        OnObjectTargetItemsChanged(objectTargetItemList.Value);
        InitEvents();
    }

    private void InitEditorEvents()
    {
        isEditorMode.OnValueChanged += OnEditorModeChanged;
    }

    private void DeInitEditorEvents()
    {
        isEditorMode.OnValueChanged -= OnEditorModeChanged;
    }
    //  ------------------ Editor Event Logic ------------------- //

    private void SetSelectedItem(ObjectTargetItem item = null)
    {
        if (item == null)
        {
            Debug.LogWarning("Object Target Item is null!");
            return;
        }

        // Matching is by display name, so the first option with that name wins; First throws if no
        // option has the name.
        var optionToFind =
            objectTargetListDropdown.options.First(option =>
                option.text == item.ObjectTargetName);
        int index = objectTargetListDropdown.options.IndexOf(optionToFind);

        // Setting the value without notifying keeps this update from raising another selection
        // request.
        objectTargetListDropdown.SetValueWithoutNotify(index);
        objectTargetListDropdown.RefreshShownValue();
    }

    private void OnObjectTargetItemsChanged(List<ObjectTargetItem> items)
    {
        objectTargetListDropdown.options.Clear();
        // A null or empty list leaves the dropdown with no options at all, not even the
        // placeholder.
        if (items == null || items.Count == 0) return;


        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>
        {
            new TMP_Dropdown.OptionData("Select Object Target")
        };

        options.AddRange(items.Select(item => new TMP_Dropdown.OptionData(item.ObjectTargetName)));
        objectTargetListDropdown.options = options;

        if (activeObjectTargetItem.Value != null)
        {
            // The +1 skips the placeholder, and an active item missing from the list gives -1 + 1
            // = 0, the placeholder.
            int selectedIndex = items.IndexOf(activeObjectTargetItem.Value) + 1;
            objectTargetListDropdown.value = selectedIndex;
        }
        else
        {
            objectTargetListDropdown.value = 0;
        }

        objectTargetListDropdown.RefreshShownValue();
    }

    private void OnDestroy()
    {
        DeInitEvents();
        DeInitEditorEvents();
    }
}
