/*
 * Shows one dialog at a time with a message, an OK button, an optional cancel button, checkbox,
 * input field and links. The callbacks receive the checkbox state, and OK also receives the input
 * text. The dialog slides between open and closed anchor objects with iTween. When the close
 * animation ends, the dialog is hidden, PopupDialogManager.IsPopupOpen is cleared and the first
 * queued request is shown. The panel is recentred whenever the screen size changes;
 * PopupDialogQeueItem holds the parameters of a waiting request.
 */
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
using UnityEngine.Events;

public class PopupDialog : MonoBehaviour
{
    public static PopupDialog instance;

    [SerializeField]
    private UnityEngine.UI.Toggle toggle;
    [SerializeField]
    private FrontlineText checkboxText;
    [SerializeField]
    private FrontlineText inputText;
    [SerializeField]
    private FrontlineInputField inputfield;
    [SerializeField]
    private FrontlineText mainText;
    [SerializeField]
    private FrontlineButton okBtn;
    [SerializeField]
    private FrontlineText okBtnText;
    [SerializeField]
    private FrontlineButton cancelBtn;
    [SerializeField]
    private FrontlineText cancelBtnText;

    [SerializeField]
    private GameObject pop;
    [SerializeField]
    private GameObject openedPopPos;
    [SerializeField]
    private GameObject closedPopPos;
    [SerializeField]
    private GameObject bg;

    private UnityAction<bool, string> onOkClickedCb;
    private UnityAction<bool> onCancelClickedCb;

    private Dictionary<string, string> idUrls;

    void Awake()
    {
        instance = this;
        cancelBtn.clicked += OnCancelClick;
        okBtn.clicked += OnOkClick;
        if (RuntimeSceneManager.Instance != null && RuntimeSceneManager.Instance.ActiveCamera != null)
        {
            camera.AddUIElementToIgnore(gameObject, false);
        }

        // The current size is stored first, so the first Update doesn't recentre the panel
        // needlessly.
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    private int lastScreenWidth;
    private int lastScreenHeight;

    private void Update()
    {
        // A change in either dimension since the last frame triggers recentring.
        if (lastScreenWidth == Screen.width && lastScreenHeight == Screen.height)
            return;

        RecenterPop();

        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    private void RecenterPop()
    {
        RectTransform panelRect = pop.GetComponent<RectTransform>();
        // Anchors and pivot go to the centre with zero offset, scale and rotation are reset, and
        // the panel sits in the middle of its parent.
        panelRect.anchorMin = new Vector2(0.5f, 0.5f);
        panelRect.anchorMax = new Vector2(0.5f, 0.5f);
        panelRect.pivot = new Vector2(0.5f, 0.5f);
        panelRect.anchoredPosition = Vector2.zero;
        panelRect.localScale = Vector3.one;
        panelRect.localRotation = Quaternion.identity;
    }

    public void Show(string text, string okBtnText, UnityAction<bool, string> onOkClickedCb, string cancelBtnText, UnityAction<bool> onCancelClickedCb,
        string checkboxText, string inputText, bool isBlocking, bool onlyAlphabet = false, bool dontShowInput = false, params (string name, string url)[] links)
    {
        Open();

        if (onlyAlphabet)
        {
            inputfield.characterValidation = TMPro.TMP_InputField.CharacterValidation.Alphanumeric;
        }
        else
        {
            inputfield.characterValidation = TMPro.TMP_InputField.CharacterValidation.None;
        }

        mainText.text = text;
        this.okBtnText.text = okBtnText;

        this.onOkClickedCb = onOkClickedCb;
        this.onCancelClickedCb = onCancelClickedCb;

        // Cancel is shown only when it has both a callback and a label.
        if (onCancelClickedCb != null && !string.IsNullOrEmpty(cancelBtnText))
        {
            cancelBtn.gameObject.SetActive(true);
            this.cancelBtnText.text = cancelBtnText;
        }
        else
        {
            cancelBtn.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(checkboxText))
        {
            this.checkboxText.text = checkboxText;
            toggle.gameObject.SetActive(true);
        }
        else
            toggle.gameObject.SetActive(false);

        this.inputText.text = inputText;
        // The input label appears whenever inputText is non-empty; the field also needs
        // dontShowInput to be false. For example, "Name" with dontShowInput true shows the label
        // only.
        bool showInput = !string.IsNullOrEmpty(inputText);
        inputfield.gameObject.SetActive(showInput && !dontShowInput);
        this.inputText.gameObject.SetActive(showInput);
        // The background is active only for blocking dialogs.
        bg.SetActive(isBlocking);

        // Links are attached to the input label, and clicking one opens its URL.
        this.inputText.AddLinks(data =>
        {
            Application.OpenURL(data.url);
        }, links);
    }

    private void OnCancelClick()
    {
        // Passes the checkbox state, then starts the close animation.
        onCancelClickedCb(toggle.isOn);
        Close();
    }

    private void OnOkClick()
    {
        onOkClickedCb(toggle.isOn, inputfield.text);
        Close();
    }

    private void Open()
    {
        PopupDialogManager.IsPopupOpen = true;
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;

        // The panel slides to the open position over 0.2 seconds.
        iTween.MoveTo(pop, openedPopPos.transform.position, 0.2f);
    }

    public void Close()
    {
        // After the 0.2-second slide, iTween calls OnCloseAnimFinished by name on this GameObject.
        iTween.MoveTo(pop, iTween.Hash("position", closedPopPos.transform.position, "time", 0.2f, "onComplete", "OnCloseAnimFinished", "onCompleteTarget", gameObject));
    }

    private void OnCloseAnimFinished()
    {
        gameObject.SetActive(false);
        // The next request that waited while this one was open is shown now.
        PopupDialogManager.IsPopupOpen = false;
        // Requests are taken in order from the front of the queue and shown through the manager.
        if (PopupDialogManager.QeueItems.Count > 0)
        {
            PopupDialogQeueItem next = PopupDialogManager.QeueItems[0];
            PopupDialogManager.QeueItems.RemoveAt(0);
            PopupDialogManager.Show(next.text, next.okBtnText, next.onOkClickedCb, next.cancelBtnText, next.onCancelClickedCb, next.checkboxText, next.inputText, next.isBlocking, next.onlyAlphabet);
        }
    }

    private void OnDestroy()
    {
        // A dialog that is gone is no longer open, so later requests are not held back by it.
        if (instance == this)
        {
            PopupDialogManager.IsPopupOpen = false;
        }
    }
}

[System.Serializable]
public class PopupDialogQeueItem
{
    public string text;
    public string okBtnText;
    public UnityAction<bool, string> onOkClickedCb;
    public string cancelBtnText;
    public UnityAction<bool> onCancelClickedCb;
    public string checkboxText;
    public string inputText;
    /// <summary>
    /// Queued requests are blocking unless set otherwise.
    /// </summary>
    public bool isBlocking = true;
    public bool onlyAlphabet = false;
}
