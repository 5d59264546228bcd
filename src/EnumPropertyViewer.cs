/*
 * Shows a string property as a set of toggles in one group, one toggle per option that callers add
 * with AddOption. Each option is keyed by its key's string form, and DrawProperty checks the
 * toggle whose key equals the current value. A null value hides every option's on-icon instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class EnumPropertyViewer : PartsCatalogPropertyViewer<string>
{
    [SerializeField] 
    private EnumOptionViewer prefab;
    
    private ToggleGroup group;
    public List<EnumOptionViewer> optionsList;
    
    private void Awake()
    {
        TryGetComponent(out group);
    }

    protected override void DrawProperty(bool isItNull)
    {
        if(!isItNull)
            DrawSelection(value);
        else
            DrawAmbiguous();
    }

    public void AddOption<T>(string name, T key, Action OnOptionChosen)
    {
        EnumOptionViewer opt = Instantiate(prefab, propertyInputTransform);
        optionsList.Add(opt);
        // The default name uses the toggle count before this option is added, so unnamed options
        // are numbered from 0.
        opt.gameObject.name = name == null ? $"Option {toggles.Count}" : name + " Option";
        opt.SetName(name == null ? $"Option {toggles.Count}" : name);
        opt.SetGroup(group);
        // Keys that give the same string overwrite each other here, but both viewers stay in
        // optionsList.
        toggles[key.ToString()] = (opt.Toggle, opt.OnIcon);
        
        opt.OnOptionChosen += OnOptionChosen;
    }

    public void ClearOptions()
    {
        foreach (EnumOptionViewer option in optionsList)
        {
            Destroy(option.gameObject);
        }
        optionsList.Clear();
        toggles.Clear();
    }

    private Dictionary<string, (Toggle, GameObject)> toggles = new Dictionary<string, (Toggle, GameObject)>();

    public void DrawSelection(string key)
    {
        // Shows every on-icon again and checks only the matching toggle, without firing the toggle
        // events.
        foreach (var (k,(t,o)) in toggles)
        {
            o.SetActive(true);
            t.SetIsOnWithoutNotify(k == key);
        }
    }

    public void DrawAmbiguous()
    {
        // Only the icons are hidden; each toggle keeps its checked state.
        foreach (var (_,(_,o)) in toggles)
        {
            o.SetActive(false);
        }
    }
}
