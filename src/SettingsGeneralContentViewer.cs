/*
 * Runs the General settings page. It shows the app version, raises the clear-cache event, and
 * binds the show-unpublished toggle to viewUnpublishedData in both directions, while
 * supportViewUnpublishedItems decides whether the toggle is visible. The version text arrives
 * through a callback from Functions.ReadTextFile, started in Start.
 */
using System.Text;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using SELVEVIK.Static;

public class SettingsGeneralContentViewer : SettingsCategory
{
    [SerializeField] private FrontlineButton showUnpublishedItemsButton;
    [SerializeField] private FrontlineButton clearCacheButton;
    [SerializeField] private FrontlineText versionText;

    [SerializeField] private ScriptableEventInvoker onClearCacheEvent;
    [SerializeField] private ScriptableVariable<bool> supportViewUnpublishedItems;
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;

    protected override void Awake()
    {
        base.Awake();
        
        clearCacheButton.clicked += OnClearCacheClicked;
        
        // Applied once with the current value, then kept up to date by the subscription below.
        SetShowUnpublishedItemsButtonVisibility(supportViewUnpublishedItems.Value);
        
        supportViewUnpublishedItems.OnValueChanged += SetShowUnpublishedItemsButtonVisibility;
        showUnpublishedItemsButton.onValueChanged += ToggleUnpublishedItems;
        viewUnpublishedData.OnValueChanged += SetShowUnpublishedItemsButtonState;
        // Shows the current value without raising onValueChanged, so startup does not write it
        // back into viewUnpublishedData.
        showUnpublishedItemsButton.SetIsOnWithoutNotify(viewUnpublishedData.Value);
    }

    private void OnDestroy()
    {
        supportViewUnpublishedItems.OnValueChanged -= SetShowUnpublishedItemsButtonVisibility;
        viewUnpublishedData.OnValueChanged -= SetShowUnpublishedItemsButtonState;
    }

    protected override void Start()
    {
        base.Start();
        
        GetAppVersionText();
    }

    private void GetAppVersionText()
    {
        Functions.Instance.ReadTextFile(ApplicationConfig.AutoVersionFileName, SetVersionText);
    }

    /// <summary>
    /// Example: file text "512" and MajorVersion 3 on a beta build give "Version 3 (build number
    /// 512-beta)". On an HP build only "Version 3" is shown, so the build number and the beta
    /// suffix are both dropped.
    /// </summary>
    private void SetVersionText(string versionString)
    {
        if (ApplicationConfig.isBetaBuild)
        {
            versionString += "-beta";
        }
        
        StringBuilder versionStringBuilder = new StringBuilder();
        versionStringBuilder.Append("Version ").Append(BuildParameters.Instance.MajorVersion);

        if (!ApplicationConfig.isHPBuild)
        {
            versionStringBuilder.Append(" (build number ").Append(versionString).Append(")");
        }
        
        versionText.text = versionStringBuilder.ToString();
    }

    private void SetShowUnpublishedItemsButtonVisibility(bool state)
    {
        showUnpublishedItemsButton.gameObject.SetActive(state);
    }

    private void SetShowUnpublishedItemsButtonState(bool state)
    {
        // Done without notify, so a change made elsewhere does not loop back through
        // ToggleUnpublishedItems.
        showUnpublishedItemsButton.SetIsOnWithoutNotify(state);
    }

    private void ToggleUnpublishedItems(bool state)
    {
        // A user toggle writes the shared value, and every listener, including
        // SetShowUnpublishedItemsButtonState here, then receives it.
        viewUnpublishedData.Value = state;
    }

    private void OnClearCacheClicked()
    {
        onClearCacheEvent.Invoke();
    }
}
