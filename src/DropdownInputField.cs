/*
 * Pairs a text input field with a dropdown of suggestions. Each edit or focus on the field opens
 * the list, highlights the option that best matches the typed text and scrolls it into view,
 * without choosing it. Picking an option writes its text back silently and raises
 * OnFinishedEditing and OnSubmit. The input field's own change, submit and end-edit events are
 * re-raised through this component's events. Start copies the dropdown's options into the list
 * used for matching, and SetOptions later replaces both together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DropdownInputField : MonoBehaviour
{
    public string Value
    {
        get
        {
            return inputField.text;
        }
        set
        {
            inputField.text = value;
            // Moving the caret to the end lets further typing append to the assigned text.
            inputField.caretPosition = value.Length;
        }
    }

    [SerializeField] FrontlineInputField inputField;
    [SerializeField] FrontlineDropdown dropdown;

    public event Action<string> OnValueChanged;
    public event Action<string> OnSubmit;
    public event Action<string> OnFinishedEditing;

    List<TMP_Dropdown.OptionData> options;

    int lastClosestIndex;

    /// <summary>
    /// Sets the text without raising the field's change event, so neither UpdateDropdown nor
    /// OnValueChanged runs.
    /// </summary>
    public void SetWithoutNotify(string value)
    {
        inputField.SetTextWithoutNotify(value);
        inputField.caretPosition = value.Length;
    }

    void Start()
    {
        inputField.onFocusSelectAll = false;
        inputField.onValueChanged += UpdateDropdown;
        inputField.onEndEdit.AddListener((str) => OnFinishedEditing?.Invoke(str));
        // Listening to onSelect as well opens the suggestions as soon as the field gains focus,
        // before anything is typed.
        inputField.onSelect.AddListener(UpdateDropdown);
        dropdown.onValueChanged.AddListener(OnDropdownChosen);

        inputField.onValueChanged += (str) => OnValueChanged?.Invoke(str);
        inputField.onSubmit.AddListener((str) => OnSubmit?.Invoke(str));

        options = dropdown.options;
    }

    public void SetOptions(IEnumerable<string> options)
    {
        // The dropdown and the matching code share this one list, so highlighted indices line up
        // with the visible options.
        this.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
        dropdown.options = this.options;
    }

    void OnDropdownChosen(int index)
    {
        // Writing silently keeps the chosen text from re-running UpdateDropdown and reopening the
        // list; OnValueChanged is not raised for it.
        inputField.SetTextWithoutNotify(dropdown.options[index].text);
        OnFinishedEditing?.Invoke(dropdown.options[index].text);
        OnSubmit?.Invoke(dropdown.options[index].text);
        dropdown.Hide();
    }

    void UpdateDropdown(string value)
    {
        dropdown.Show();

        var searchText = value.ToLower();
        int closestOptionIndex = FindClosestOptionIndex(searchText);

        HighlightAndScrollToOption(closestOptionIndex);

        // Gives focus back to the input field after the list opens, so typing continues there.
        inputField.Select();
    }

    /// <summary>
    /// Matches case-insensitively when either string contains the other, and the last match wins.
    /// With options Red, Green and Greenland, "gre" matches 1 and 2 and returns 2. An empty search
    /// matches every option and returns the last. With no match, the previous result is returned.
    /// </summary>
    int FindClosestOptionIndex(string searchText)
    {
        int closestOptionIndex = lastClosestIndex;

        for (int i = 0; i < options.Count; i++)
        {
            if (options[i].text.ToLower().Contains(searchText) || searchText.Contains(options[i].text.ToLower()))
            {
                closestOptionIndex = i;
                lastClosestIndex = closestOptionIndex;
            }
        }

        return closestOptionIndex;
    }

    void HighlightAndScrollToOption(int index)
    {
        // Marks the option without raising the dropdown's change event, so OnDropdownChosen does
        // not fire while typing.
        dropdown.SetValueWithoutNotify(index);
        StartCoroutine(ScrollToHighlightedOption(index));
    }

    IEnumerator ScrollToHighlightedOption(int index)
    {
        // Waits to the end of the frame so the list opened by Show exists and is laid out before
        // its heights are read.
        yield return new WaitForEndOfFrame();

        if (dropdown.transform.childCount > 0)
        {
            var list = dropdown.transform;

            if (list == null || !list.gameObject.activeInHierarchy)
            {
                yield break;
            }

            var supahSrolls = list.GetComponentsInChildren<ScrollRect>();

            foreach (var scroll in supahSrolls)
            {
                if (!scroll.gameObject.activeInHierarchy)
                {
                    continue;
                }

                if (scroll == null)
                {
                    continue;
                }

                // The first item's height stands for every item. With items 30 high, index 4 and
                // content 300 high, the offset is 0.4, so the position becomes 0.6, where 1 is the
                // top.
                var itemHeight = scroll.content.GetChild(0).GetComponent<RectTransform>().rect.height;
                var contentHeight = scroll.content.rect.height;
                var offsetY = Mathf.Clamp(itemHeight * index / contentHeight, 0, 1);
                scroll.verticalNormalizedPosition = 1 - offsetY;
            }
        }
    }
}
