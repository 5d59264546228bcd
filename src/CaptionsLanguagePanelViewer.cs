/*
 * Lets the user pick a captions language from a dropdown or close the panel, and forwards both
 * through its events. Draw hands the dropdown the default language, the language map and a
 * convertor from string to Language.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Static;
using static MultiLanguage;
using UnityEngine;
using UnityEngine.UI;

public class CaptionsLanguagePanelData
{
    public string defaultLanguage;
    public Dictionary<string, string> Languages;
    public Func<string, Language> Convertor;
}

public class CaptionsLanguagePanelEvents
{
    public Action<string> OnLanguageChanged;
    public Action OnClose;
}

public class CaptionsLanguagePanelViewer : Viewer<CaptionsLanguagePanelData, CaptionsLanguagePanelEvents>
{
    [SerializeField] private LanguageDropdownFlagController languageDropdown;
    [SerializeField] private FrontlineButton closeButton;

    private void Start()
    {
        // On small mobile screens the panel's size is fixed once at Start rather than fitted to
        // its content.
        if (ApplicationConfig.IsSmallMobile())
        {
            HandleMobileLayout();
        }
    }

    private void HandleMobileLayout()
    {
        if (gameObject.TryGetComponent(out ContentSizeFitter fitter))
        {
            fitter.enabled = false;
        }

        if (gameObject.TryGetComponent(out RectTransform rectTransform))
        {
            // Zero offsets make the rect's edges match its anchors, so the panel fills the area
            // its anchors span.
            rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        }
    }

    public override void Draw(CaptionsLanguagePanelData data)
    {
        closeButton.gameObject.SetActive(true);
        languageDropdown.SetCustomDropdown(data.defaultLanguage, data.Languages, data.Convertor);
    }

    protected override void InitEvents()
    {
        languageDropdown.OnCustomLanguageChosen += language => { events.OnLanguageChanged?.Invoke(language); };
        closeButton.clicked += () => { events.OnClose?.Invoke(); };
    }
}
