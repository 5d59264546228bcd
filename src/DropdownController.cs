/*
 * Shows and hides entries of a MaterialDropdown on the same GameObject while keeping their first
 * order. Awake appends a Close Procedure entry wired to closeProcedureEvent, then copies the
 * option list into origOptions. ShowOption removes entries or reinserts them by their place in
 * that copy, and the by-name methods look options up there, so hidden entries can still be found.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropdownController : MonoBehaviour
{
    private MaterialDropdown dropdown;
    private List<OptionData> origOptions;

    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;

    private void Awake()
    {
        dropdown = GetComponent<MaterialDropdown>();
        AddOption("Close Procedure", closeProcedureEvent.Invoke);
        // Copied after the added entry so it is part of the reference order; later edits to the
        // live list do not change this copy.
        origOptions = new List<OptionData>(dropdown.optionDataList.options);
    }

    private OptionData AddOption(string label, Action action)
    {
        OptionData opt = new OptionData(label, new ImageData((Sprite)null), action);
        dropdown.optionDataList.options.Add(opt);
        return opt;
    }

    public void ShowOption(OptionData option, bool show)
    {
        if (!show)
        {
            if (dropdown.optionDataList.options.Contains(option))
            {
                dropdown.optionDataList.options.Remove(option);
            }
            else
            {
                Debug.Log("option " + option.text + " does not exist");
            }
        }
        else
        {
            if (!dropdown.optionDataList.options.Contains(option))
            {
                // Inserts before the first shown option whose original index is greater: with
                // origOptions A, B, C and only A, C shown, B gets index 1.
                int orig_index = origOptions.IndexOf(option);
                int new_index = -1;
                for (int i = 0; i < dropdown.optionDataList.options.Count; i++)
                {
                    if (origOptions.IndexOf(dropdown.optionDataList.options[i]) > orig_index)
                    {
                        new_index = i;
                        break;
                    }
                }

                // No later option is shown, so it goes to the end.
                if (new_index == -1)
                {
                    new_index = dropdown.optionDataList.options.Count;
                }

                dropdown.optionDataList.options.Insert(new_index, option);
            }
            else
            {
                Debug.Log("option " + option.text + " already exist");
            }
        }
    }

    /// <summary>
    /// Returns the first match by text from origOptions, or null after a warning.
    /// </summary>
    public OptionData GetOptionByName(string optionName)
    {
        if (origOptions != null)
        {
            foreach (var option in origOptions)
            {
                if (option != null)
                {
                    if (option.text == optionName)
                    {
                        return option;
                    }
                }
                else
                {
                    Debug.LogWarning("Option null");
                }
            }
        }
        else
        {
            Debug.LogWarning("OrigOptions null");
        }

        Debug.LogWarning("no option was found with name " + optionName);
        return null;
    }

    public void ShowOptionByName(string optionName, bool state)
    {
        var option = GetOptionByName(optionName);
        if (option != null)
        {
            ShowOption(option, state);
        }
    }
}
