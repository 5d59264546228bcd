/*
 * Builds a dropdown out of toggles: an open toggle shows or hides the option panel, and each
 * option is a toggle instantiated from a prefab into content and joined to one ToggleGroup.
 * options and toggles grow together, so an option's index is its position in both lists, captured
 * when its toggle is made. Choosing an option stores that index, raises onValueChanged, updates
 * the title and closes the panel. Awake must run before any options are added, because it supplies
 * the group.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



public class VRDropDown : MonoBehaviour
{
    public Transform panel;
    public Transform content;
    public Toggle openToggle;
    public TextMeshProUGUI title;
    public Toggle optionPrefab;
    
    public List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

    private ToggleGroup group;

    private int selected;

    public event Action<int> onValueChanged;
    private List<Toggle> toggles = new List<Toggle>();

    public int value
    {
        get=> selected;
        set
        {
            // Out-of-range indexes are ignored. A valid set only turns the toggle on; selected and
            // the event change through that toggle's listener, and only if the toggle was not
            // already on.
            if ( value >= 0 && value < toggles.Count )
                toggles[value].isOn = true;
        }
    }

    private void Awake()
    {
        group = gameObject.GetOrAddComponent<ToggleGroup>();
    }

    void Start()
    {
        openToggle.onValueChanged.AddListener(SetState);
        openToggle.isOn = false;
    }

    public void AddOption(string text)
    {
        var data = new TMP_Dropdown.OptionData() { text = text, image = null };
        options.Add(data);
        CreateOptionGraphics(data);
    }

    public void AddOption(TMP_Dropdown.OptionData option)
    {
        options.Add(option);
        CreateOptionGraphics(option);
    }

    public void CreateOptionGraphics(TMP_Dropdown.OptionData option)
    {
        var item = GameObject.Instantiate(optionPrefab, content);
        var label = item.GetComponentInChildren<TextMeshProUGUI>();
        label.text = option.text;
        if (option.image != null)
        {
            var image = item.GetComponent<Image>();
            if (image != null)
                image.sprite = option.image;
        }

        item.group = group;
        item.gameObject.name = gameObject.name + " option: " + option;
        // Example: when two toggles already exist, this one captures i = 2, matching the options
        // entry that AddOption has just appended.
        var i = toggles.Count;
        item.onValueChanged.AddListener((v) =>
        {
            if (v==true)
            {
                this.onValueChanged?.Invoke(i);
                selected = i;
                if (title != null)
                {
                    title.text = option.text;
                }
            }

            // Runs for both on and off changes, so switching options, where the group turns the
            // old toggle off, closes the panel either way.
            openToggle.isOn = false;
        });
        
        toggles.Add(item);
        
        // Only the first option is switched on with notification, which makes it the initial
        // selection and fires onValueChanged(0); later options are added switched off without
        // notification.
        if(toggles.Count == 1)
            item.isOn = true;
        else
        {
            item.SetIsOnWithoutNotify(false);
        }

        if (title != null)
        {
            // The title is reset to the first option after every addition, which matches the first
            // option being the one selected.
            title.text = options[0].text;
        }
    }

    public void ClearOptions()
    {
        // Toggles are destroyed from the end of the list. selected keeps its old index until
        // another option is chosen.
        for( int i = toggles.Count-1;i>=0; i--)
        {
            Destroy(toggles[i].gameObject);
        }
        
        toggles.Clear();
        options.Clear();
    }
    
    private void SetState(bool open)
    {
        panel.gameObject.SetActive(open);
    }
}
