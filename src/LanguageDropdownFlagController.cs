/*
 * Fills a TextMeshPro dropdown with language options, each with a flag sprite, and reports the
 * user's choice through callbacks. Init runs from Awake, or later from AddItemsToDropdown if
 * needed. It finds the dropdown, adds the change listener and maps each language to a sprite
 * assigned in the inspector. AddItemsToDropdown builds the normal list, labelled with
 * MultiLanguage.LanguageToKey keys. It keeps availableLanguages in the same order as the options,
 * so a selected index maps back to a language. SetCustomDropdown instead builds the list from
 * name/value pairs, replaces the change event and reports the chosen string value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TMP_Dropdown))]
public class LanguageDropdownFlagController : MonoBehaviour
{
    // Assigning Sprite
    public Sprite br, de, es, fr, gb, it, mx, pt, us, jp, kr, ch, ch_hk, rs;

    private bool isCustom = false;

    public Action<MultiLanguage.Language> OnLanguageChosen;
    public Action<string> OnCustomLanguageChosen;

    /// <summary>
    /// The caption shows a LanguageToKey key in normal mode. In custom mode it shows a dictionary
    /// key, or the "Select Language" placeholder.
    /// </summary>
    public string SelectedLanguage => languageDropdown.captionText.text;

    private TMP_Dropdown languageDropdown;

    private Dictionary<MultiLanguage.Language, Sprite> Flags { get; } = new Dictionary<MultiLanguage.Language, Sprite>();
    private List<MultiLanguage.Language> availableLanguages = new List<MultiLanguage.Language>();
    private List<string> customLanguages;
    

    /// <summary>
    /// Init always writes all 14 flag entries, even when a sprite is unassigned, so after one Init
    /// this is true as long as the dropdown component exists.
    /// </summary>
    private bool isinitialized => languageDropdown && Flags.Count == 14;

    private List<string> Options()
    {
        return languageDropdown.options.Select(option => option.text).ToList();
    }

    private void Init()
    {
        this.languageDropdown = GetComponent<TMP_Dropdown>();
        
        this.languageDropdown.onValueChanged ??= new TMP_Dropdown.DropdownEvent();
        // The listener maps the option index straight into availableLanguages, so it depends on
        // AddItemsToDropdown keeping both lists the same order and length. SetCustomDropdown
        // replaces onValueChanged, which drops this listener.
        this.languageDropdown.onValueChanged.AddListener(i =>
        {
            this.OnLanguageChosen?.Invoke(availableLanguages[i]);
        });

        Flags[MultiLanguage.Language.ENGLISH_US] = us;
        Flags[MultiLanguage.Language.ENGLISH_GB] = gb;
        Flags[MultiLanguage.Language.FRENCH] = fr;
        Flags[MultiLanguage.Language.ITALIAN] = it;
        Flags[MultiLanguage.Language.GERMAN] = de;
        Flags[MultiLanguage.Language.SPANISH_ES] = es;
        Flags[MultiLanguage.Language.SPANISH_MX] = mx;
        Flags[MultiLanguage.Language.PORTUGUESE_PT] = pt;
        Flags[MultiLanguage.Language.PORTUGUESE_BR] = br;
        Flags[MultiLanguage.Language.JAPANESE] = jp;
        Flags[MultiLanguage.Language.CHINESE_CN] = ch;
        Flags[MultiLanguage.Language.KOREAN] = kr;
        Flags[MultiLanguage.Language.CHINESE_HK] = ch_hk;
        Flags[MultiLanguage.Language.RUSSIAN] =  rs;
 
    }

    private void Awake()
    {
        Init();
    }


    public void SetVal(MultiLanguage.Language language)
    {
        // Setting value raises onValueChanged, so OnLanguageChosen fires. If the language has no
        // key, or its key is not among the current option texts, only a log line is written.
        if (MultiLanguage.LanguageToKey.TryGetValue(language, out string key) && Options().TryGetIndexOf(key, out var index))
        {
            languageDropdown.value = index;
            Debug.Log(languageDropdown.value);
        }
        else
        {
            Debug.Log($"Language dropdown don't contains {language}");
        }
        
    }
    
    public void SetValueWithoutNotify(MultiLanguage.Language language)
    {
        if (MultiLanguage.LanguageToKey.TryGetValue(language, out string key) && Options().TryGetIndexOf(key, out var index))
        {
            // No listener runs here, and RefreshShownValue makes the caption match the new index.
            languageDropdown.SetValueWithoutNotify(index);
            languageDropdown.RefreshShownValue();
        }
        else
        {
            Debug.Log($"Language dropdown don't contains {language}");
        }
        
    }

    public void AddItemsToDropdown(List<MultiLanguage.Language> languages, string defaultLanguage)
    {

        // With fewer than two languages the dropdown keeps whatever options it already had.
        if (languages.Count < 2)
        {
            return;
        }
        
        if (!this.isinitialized)
        {
            this.Init();
        }
        
        this.languageDropdown.ClearOptions();
        availableLanguages.Clear();

        List<TMP_Dropdown.OptionData> list = new List<TMP_Dropdown.OptionData>();
        
        foreach (var language in languages)
        {
            // Both lookups use the indexer, so a language missing from LanguageToKey or Flags
            // throws KeyNotFoundException.
            TMP_Dropdown.OptionData data = new TMP_Dropdown.OptionData(MultiLanguage.LanguageToKey[language], Flags[language]);
            list.Add(data);
            availableLanguages.Add(language);
        }
        
        this.languageDropdown.AddOptions(list);
    }


    public void SetCustomDropdown(string selected, Dictionary<string, string> languages, Func<string, MultiLanguage.Language> languageConvertor)
    {
        List<TMP_Dropdown.OptionData> list = new List<TMP_Dropdown.OptionData>();
        customLanguages = new List<string>();

        // When nothing is selected, a placeholder with no image takes index 0, which shifts every
        // real option one ahead of its customLanguages entry.
        if (selected.IsNullOrEmpty())
        {
            list.Add(new TMP_Dropdown.OptionData("Select Language", null));
        }

        foreach (var language in languages)
        {
            // The dictionary key becomes the visible label. The value is stored for reporting and
            // is converted to a language only to pick its flag.
            TMP_Dropdown.OptionData data =new TMP_Dropdown.OptionData(language.Key, Flags[languageConvertor(language.Value)]);
            list.Add(data);
            customLanguages.Add(language.Value);
        }

        languageDropdown.ClearOptions();
        languageDropdown.AddOptions(list);

        if (selected.IsNullOrEmpty())
        {
            languageDropdown.SetValueWithoutNotify(0);
        }
        else
        {
            // With a selection there is no placeholder, so the position in customLanguages equals
            // the option index.
            var index = customLanguages.IndexOf(selected);
            languageDropdown.SetValueWithoutNotify(index);
        }
        
        languageDropdown.RefreshShownValue();
        isCustom = true;

        
        // A fresh event removes every earlier listener, including the one from Init, so
        // OnLanguageChosen stops firing for this dropdown.
        languageDropdown.onValueChanged = new TMP_Dropdown.DropdownEvent();
        languageDropdown.onValueChanged.AddListener(
            index =>
            {
                // This undoes the placeholder shift. For example, option 1 maps to
                // customLanguages[0], and choosing the placeholder gives -1, which the bounds
                // check below rejects.
                if (selected.IsNullOrEmpty())
                {
                    index--;
                }
                
                if (index >= 0 && index < customLanguages.Count && !customLanguages[index].IsNullOrEmpty())
                {
                    OnCustomLanguageChosen?.Invoke(customLanguages[index]);
                }
                
                
            }
        );



    }
    

    
}
