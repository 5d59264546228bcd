/*
 * Turns clicks on a parts list panel into events that other code handles. Awake wires five
 * serialized buttons: four raise matching events, and close hands off to ShowInPartsListManager.
 * Undo, redo, x-ray, make-all-solid and metadata are raised only through their public click
 * methods, and metadata also through a hotkey in Update. Show and CloseUI only toggle the panel's
 * GameObject.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShowInPartsListUIController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private FrontlineButton showInPartsCatalogButton;
    [SerializeField]
    private FrontlineButton goToParentButton;
    [SerializeField]
    private FrontlineButton hideButton;
    [SerializeField]
    private FrontlineButton isolatePartButton;
    [SerializeField]
    private FrontlineButton closeButton;

    /// <summary>
    /// Each event stays null until something subscribes. Every raiser uses ?.Invoke, so a click
    /// with no listener does nothing.
    /// </summary>
    public event Action onShowInPartsCatalog;
    public event Action onGoToParent;
    public event Action onHide;
    public event Action onIsolate;
    public event Action onXray;
    public event Action onMakeAllSolid;
    public event Action OnShowMetaData;

    public event Action OnUndo;
    public event Action OnRedo;

    /// <summary>
    /// Awake runs once per object, so the handlers are attached a single time even when Show
    /// toggles the panel repeatedly.
    /// </summary>
    void Awake()
    {
        InitButtonCallbacks();
    }

    void InitButtonCallbacks()
    {
        showInPartsCatalogButton.clicked += OnShowInPartsCatalogBtnClicked;
        goToParentButton.clicked += OnGoToParentClicked;
        closeButton.clicked += OnCloseClicked;
        hideButton.clicked += OnHideObjectClicked;
        isolatePartButton.clicked += OnIsolateButtonClicked;
    }

    public void UndoClicked()
    {
        OnUndo?.Invoke();
    }

    public void RedoClicked()
    {
        OnRedo?.Invoke();
    }

    public void MakeAllSolidClicked()
    {
        onMakeAllSolid?.Invoke();
    }

    public void XRaySelectedClicked()
    {
        onXray?.Invoke();
    }

    public void OnIsolateButtonClicked()
    {
        onIsolate?.Invoke();
    }

    public void OnHideObjectClicked()
    {
        onHide?.Invoke();
    }

    public void OnShowInPartsCatalogBtnClicked()
    {
        onShowInPartsCatalog?.Invoke();
    }

    public void OnGoToParentClicked()
    {
        onGoToParent?.Invoke();
    }

    void OnCloseClicked()
    {
        // Closing goes through the manager instead of hiding the panel here; the manager decides
        // what its two flags mean.
        ShowInPartsListManager.Instance.CloseUI(true, false);
    }

    public void CloseUI(bool activateResetViewButton=true)
    {
        // Only hides the panel; activateResetViewButton is not read in this method.
        Show(false);
    }

    public void Show(bool show = true)
    {
        // SetActive(false) also stops Update, so the metadata hotkey works only while the panel is
        // shown.
        gameObject.SetActive(show);
    }

    public void SetTitleText(string text)
    {
        titleText.text = text;
    }

    public void EnableGoToParent(bool enabled)
    {
        // The button stays visible but cannot be clicked while disabled.
        goToParentButton.interactable = enabled;
    }

    public void OnShowMetaDataClicked()
    {
        OnShowMetaData?.Invoke();
    }

    void Update()
    {
        // GetKeyDown fires once per press of W, and only while HotkeyManager reports both Control
        // and Shift held.
        if (Input.GetKeyDown(KeyCode.W) && HotkeyManager.IsKeyDown(HotKey.Control) && HotkeyManager.IsKeyDown(HotKey.Shift))
        {
            OnShowMetaDataClicked();
        }
    }
}
