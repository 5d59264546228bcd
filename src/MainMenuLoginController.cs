/*
 * Shows the main login menu: version text, login method buttons and the Frontline info panel, with
 * the HP info panel hidden. The view is reset in OnAwake and again in Start, and Start also starts
 * a coroutine that speaks the welcome prompt and writes it into the header. OnAwake connects three
 * of the login buttons to their handlers after the first reset. The reset also asks a child object
 * collection to lay out its children again, since buttons may have been shown.
 */
using Microsoft.MixedReality.Toolkit.UI;
using TMPro;
using UnityEngine;

public class MainmenuLoginController : SingletonMonoBehavior<MainmenuLoginController>, IOptionalExistenceLifeCycle
{
    public GameObject HPInfo;
    public GameObject FrontlineInfo;
    public GameObject Loader;
    
    public TMP_Text HeaderText;
    public TMP_Text ErrorText;
    public TMP_Text VersionIdText;

    public Interactable UserPasswordLoginButton;
    public Interactable RemoteLoginButton;
    public Interactable QrPinLoginButton;
    public Interactable UpdateAppButton;

    #region Unity Events

    protected override void OnAwake()
    {
        base.OnAwake();     
        ResetView();
        InitEvent();
    }

    private void Start()
    {
        ResetView();
        SayWelcomeMessage();
    }

    #endregion

    #region Logic
    private void SayWelcomeMessage() {
        StartCoroutine(WelcomeMessage());
    }
    private System.Collections.IEnumerator WelcomeMessage()
    {
        // Waits one frame before speaking and setting the header.
        yield return null;
        string text = 
    "Welcome to Frontline io ," +
    "To continue, please select one of the following login methods ";
             SystemAudioManager.Instance.SayText(text);

             HeaderText.text = text;

    }

    private void ResetView()
    {
        Debug.Log($"ResetView of {this}");
        // Read straight from the auto-version file; shows "noData" when that file cannot be read.
        VersionIdText.text = VersoinUi.ReadCurrVersion();
        RemoteLoginButton.gameObject.SetActive(true);
        QrPinLoginButton.gameObject.SetActive(true);
        UpdateAppButton.gameObject.SetActive(true);
        HPInfo.SetActive(false);
        FrontlineInfo.SetActive(true);
        UserPasswordLoginButton.gameObject.SetActive(true);
        var collection = GetComponentInChildren<Microsoft.MixedReality.Toolkit.Utilities.BaseObjectCollection>();

        // Re-lays the child buttons, since the collection may have laid them out before they were
        // shown; skipped when no collection is found.
        if (collection != null)
        {
            collection.UpdateCollection();
        }
    }

    private void InitEvent()
    {
        RemoteLoginButton.OnClick.AddListener(OnRemoteLoginButtonPressed);
        QrPinLoginButton.OnClick.AddListener(OnQrPinLoginButtonPressed);
        UserPasswordLoginButton.OnClick.AddListener(OnUserPasswordLoginButtonPressed);
    }

    private void OnUserPasswordLoginButtonPressed()
    {
    }
    private void OnQrPinLoginButtonPressed()
    {
    }
    private void OnRemoteLoginButtonPressed()
    {
    }

    public static void OnGoToMainLogin()
    {
    }
    #endregion
}
