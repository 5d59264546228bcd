/*
 * Runs one shared popup canvas for message and input popups, incoming-call popups, date and time
 * pickers, prefab viewers and the notifications panel. Every static method goes through the
 * singleton Instance, so OnAwake must have run first. Openers parent their viewer under the
 * canvas's first child, record it in a field, set canCloseByClickingOutside from forceConfirm, and
 * show the canvas through its CanvasGroup. ClosePopup is the common teardown: it destroys or hides
 * each tracked popup, hides the canvas, resets the cursor and raises OnPopupClosed.
 */
using System;
using Frontline.ScriptableData.Events;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using Teldazo.Data;
using TMPro;
using SELVEVIK.Tools;

public class PopupWindowsManager : SingletonMonoBehavior<PopupWindowsManager>, ISceneExistenceLifeCycle, ISingletonLifeCycle
{
    [SerializeField] private Canvas popupsCanvas;
    [SerializeField] private Button backgroundButton;
    /// <summary>
    /// Read by the background button. Openers set it to !forceConfirm and ClosePopup sets it back
    /// to true, so a forced popup can only be closed by its own buttons.
    /// </summary>
    private bool canCloseByClickingOutside = true;

    /// <summary>
    /// Lets other code open a simple message popup by raising this event; subscribed in OnAwake and
    /// removed in ClearOnDestroy.
    /// </summary>
    [SerializeField] ScriptableEventListener<string, string, System.Action> openMessagePopupEvent;

    private CanvasGroup canvasGroup;

    /// <summary>
    /// The current message or input popup; ClosePopup destroys it and clears the reference.
    /// </summary>
    private Viewer<GeneralMessagePopupData, GeneralMessagePopupEvents> currentPopup;
    private Viewer<bool, NotificationsPanelEvents> notificationsPanelViewer;
    /// <summary>
    /// Non-null while a call popup is shown, which makes OpenIncomingCallPopup ignore further
    /// calls.
    /// </summary>
    private GameObject incomingCallInstance;
    private DialogDatePicker chooseDatePopup;
    private DialogTimePicker chooseTimePopup;

    private Transform content;

    public event Action OnWorkspaceChanged;
    public event Action OnPopupClosed;

    /// <summary>
    /// Set by OpenPrefabViewerInPopupCanvas, which destroys the previous one first, so at most one
    /// such viewer is tracked.
    /// </summary>
    private GameObject currentCustomPopup = null;

    /// <summary>
    /// base.OnAwake is called last, after the canvas is hidden and the listeners are wired.
    /// </summary>
    protected override void OnAwake()
    {
        canvasGroup = popupsCanvas.GetComponent<CanvasGroup>();
        // Popups are instantiated under this first child of the canvas, so they render inside it.
        content = popupsCanvas.transform.GetChild(0);

        // The canvas starts hidden and non-interactive until an opener shows it.
        CloseCanvas();
        backgroundButton.onClick.AddListener(() =>
        {
            if (canCloseByClickingOutside) 
            {
                ClosePopup();
            }
        });

        openMessagePopupEvent += SimpleOpenMessagePopup;

        base.OnAwake();
    }

    protected override void ClearOnDestroy()
    {
        openMessagePopupEvent -= SimpleOpenMessagePopup;

        base.ClearOnDestroy();
    }

    /// <summary>
    /// Adapts the three-argument event to OpenMessagePopup and leaves the remaining parameters at
    /// their defaults.
    /// </summary>
    private static void SimpleOpenMessagePopup(string title, string message, Action confirmCallback = null)
    {
        OpenMessagePopup(title, message, confirmCallback);
    }

    public static void OpenMessagePopup(string title, string message, Action confirmationCallback, 
        string defaultString = "", string buttonText = "ok", Func<Vector3> getWorldSpacePosition = null, bool forceConfirm = false)
    {
        // With forceConfirm true, clicking the background does nothing, leaving only the confirm
        // and close buttons.
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = !forceConfirm;
        OpenCanvas();

        var data = new GeneralMessagePopupData
        {
            Title = title,
            Message = message,
            PlaceHolder = "",
            DefaultString = defaultString,
            HasInput = false,
            ConfirmationButtonText = buttonText,
            DeviceID = "",
            Canvas = SingletonMonoBehavior<PopupWindowsManager>.Instance.popupsCanvas,
            GetWorldSpacePosition = getWorldSpacePosition
        };
        SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup = ViewersManager.GetViewer<GeneralMessagePopupViewer>(
            SingletonMonoBehavior<PopupWindowsManager>.Instance.content);
        SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup.Draw(data);
        var popupEvents = SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup.GetEvents();
        // The popup is closed before the callback runs, so the callback can open a follow-up
        // popup that stays open.
        popupEvents.OnConfirmationButtonClicked += value =>
        {
            ClosePopup();

            confirmationCallback?.Invoke();
        };
        // The close button only closes the popup; confirmationCallback runs only on confirm.
        popupEvents.OnCloseButtonClicked += ClosePopup;

        // Runs after Draw so the rebuild includes the newly drawn popup.
        Functions.ForceRebuild(SingletonMonoBehavior<PopupWindowsManager>.Instance.popupsCanvas.GetComponent<RectTransform>());
    }

    public static void OpenTextInputPopup(string title, string message, string placeHolder,
        Action<string> confirmationCallback, Func<string, bool> inputValidation, string defaultString = "",
        string buttonText = "ok", Func<Vector3> getWorldSpacePosition = null, int charactersLimit = 70, bool forceConfirm = false)
    {
        // OpenCustomizedPopup sets the flag again from its own forceConfirm, so it is passed
        // through here.
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = !forceConfirm;
        OpenCustomizedPopup(
            new GeneralMessagePopupData
            {
                Title = title,
                Message = message,
                PlaceHolder = placeHolder,
                DefaultString = defaultString,
                HasInput = true,
                InputFieldContentType = TMP_InputField.ContentType.EmailAddress,
                InputFieldCharactersLimit = charactersLimit,
                ConfirmationButtonText = buttonText,
                DeviceID = "",
                Canvas = SingletonMonoBehavior<PopupWindowsManager>.Instance.popupsCanvas,
                GetWorldSpacePosition = getWorldSpacePosition,
                InputValidation = inputValidation
            },
            confirmationCallback,
            forceConfirm
        );
    }

    public static void OpenNumberInputPopup(string title, string message, string deviceID, string placeHolder,
        Action<string> confirmationCallback, Func<string, bool> inputValidation, string defaultString = "",
        string buttonText = "ok", Func<Vector3> getWorldSpacePosition = null, int charactersLimit = 70, bool forceConfirm = false)
    {
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = !forceConfirm;
        OpenCustomizedPopup(
            new GeneralMessagePopupData
            {
                Title = title,
                Message = message,
                PlaceHolder = placeHolder,
                DefaultString = defaultString,
                DeviceID = deviceID,
                HasInput = true,
                InputFieldContentType = TMP_InputField.ContentType.IntegerNumber,
                InputFieldCharactersLimit = charactersLimit,
                ConfirmationButtonText = buttonText,
                Canvas = SingletonMonoBehavior<PopupWindowsManager>.Instance.popupsCanvas,
                GetWorldSpacePosition = getWorldSpacePosition,
                InputValidation = inputValidation
            },
            confirmationCallback,
            forceConfirm
        );
    }

    public static void OpenCustomizedPopup(GeneralMessagePopupData data, Action<string> confirmationCallback, bool forceConfirm = false,
        Action onClosePopup = null)
    {
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = !forceConfirm;
        OpenCanvas();

        SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup = ViewersManager.GetViewer<GeneralMessagePopupViewer>(
            SingletonMonoBehavior<PopupWindowsManager>.Instance.content);

        // Overwrites any canvas the caller set, so every customized popup is bound to this
        // manager's canvas.
        data.Canvas = SingletonMonoBehavior<PopupWindowsManager>.Instance.popupsCanvas;

        SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup.Draw(data);
        var popupEvents = SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup.GetEvents();
        // ClosePopup runs first, then the callback receives the confirmed value, so the callback
        // can open another popup without it being torn down.
        popupEvents.OnConfirmationButtonClicked += value =>
        {
            ClosePopup();

            confirmationCallback?.Invoke(value);
        };
        // onClosePopup is added before ClosePopup, so with ordinary multicast order the caller's
        // handler runs while the popup still exists. A null onClosePopup adds nothing.
        popupEvents.OnCloseButtonClicked += onClosePopup;
        popupEvents.OnCloseButtonClicked += ClosePopup;

        Functions.ForceRebuild(SingletonMonoBehavior<PopupWindowsManager>.Instance.popupsCanvas.GetComponent<RectTransform>());
    }

    public static void ClosePopup()
    {
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = true;
        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup != null)
        {
            Destroy(SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup.gameObject);
            SingletonMonoBehavior<PopupWindowsManager>.Instance.currentPopup = null;
        }

        if(SingletonMonoBehavior<PopupWindowsManager>.Instance.currentCustomPopup != null)
        {
            Destroy(SingletonMonoBehavior<PopupWindowsManager>.Instance.currentCustomPopup);
            SingletonMonoBehavior<PopupWindowsManager>.Instance.currentCustomPopup = null;
        }

        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer != null)
        {
            // The notifications panel is only drawn hidden, not destroyed, so
            // OpenNotificationsPanel can reuse it.
            SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer.Draw(false);
        }

        // CloseIncomingCallPopup clears incomingCallInstance before calling back into ClosePopup,
        // so the nested call skips this branch and the recursion stops after one level. The
        // GameObject check also treats a destroyed instance as absent.
        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.incomingCallInstance)
        {
            CloseIncomingCallPopup();
        }

        CloseCanvas();
        CursorUtils.SetCursorToNormal();
        SingletonMonoBehavior<PopupWindowsManager>.Instance.OnPopupClosed?.Invoke();
    }

    public static void OpenIncomingCallPopup(SocketMessage socketMessage, Action onAccept, Action onDecline)
    {
        // No need to spawn other call popup if we are already in one
        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.incomingCallInstance != null)
        {
            return;
        }

        // Check if this user has permission to receive a call here
        if(!PermissionsManager.CanReceiveCalls())
        {
            Debug.Log("User received incoming call but has no permissions to receive calls");
            return;
        }

        // The background can't dismiss a call popup; only accept or decline remove it.
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = false;

        IncomingCallPopupViewer viewer = ViewersManager.GetViewer<IncomingCallPopupViewer>(SingletonMonoBehavior<PopupWindowsManager>.Instance.content);

        SingletonMonoBehavior<PopupWindowsManager>.Instance.incomingCallInstance = viewer.gameObject;
        // Sender is cast directly to AppUser, so a sender of another type throws
        // InvalidCastException here.
        viewer.Draw(new IncomingCallPopupData
        {
            callingUser = (SELVEVIK.Data.Users.AppUser)socketMessage.Sender
        });

        // CloseIncomingCallPopup is subscribed to the popup events ahead of the caller's handlers,
        // so the popup is gone before onAccept or onDecline runs. The close chained onto those
        // handlers then returns early at its null check.
        onAccept += CloseIncomingCallPopup;
        onDecline += CloseIncomingCallPopup;

        var popupEvents = viewer.GetEvents();
        popupEvents.OnAccept += CloseIncomingCallPopup;
        if(onAccept != null)
        {
            popupEvents.OnAccept += onAccept;
        }       

        popupEvents.OnDecline += CloseIncomingCallPopup;
        if(onDecline != null)
        {
            popupEvents.OnDecline += onDecline;
        }

        OpenCanvas();
    }

    public static void CloseIncomingCallPopup()
    {
        // Repeated calls return here. The field is cleared before ClosePopup so that ClosePopup
        // does not call back in.
        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.incomingCallInstance == null) return;

        Destroy(SingletonMonoBehavior<PopupWindowsManager>.Instance.incomingCallInstance);
        SingletonMonoBehavior<PopupWindowsManager>.Instance.incomingCallInstance = null;

        ClosePopup();
    }

    public static void OpenChooseTimePopup(DateTime time, Color accentColor, Action<DateTime> callback, Action onClosePopup = null)
    {
        // OpenCanvas sets blocksRaycasts and CloseCanvas clears it, so this records whether the
        // canvas was already open before the picker.
        bool canvasWasOpen = SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.blocksRaycasts;
        OpenCanvas();

        // A copy of the background button is added under content before the picker, so as an
        // earlier sibling it sits beneath the picker and catches clicks around it. A fresh onClick
        // drops any listeners the copy carried, so a click only hides the picker.
        Button newRaycastBlocker = Instantiate(SingletonMonoBehavior<PopupWindowsManager>.Instance.backgroundButton, SingletonMonoBehavior<PopupWindowsManager>.Instance.content);
        newRaycastBlocker.onClick = new Button.ButtonClickedEvent();
        newRaycastBlocker.onClick.AddListener(() =>
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.Hide();
        });


        // Kept false while a picker is up; CloseCanvasAfterPicker restores it only when no other
        // popup remains.
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = false;

        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup = PrefabManager.InstantiateGameObject("Dialogs/Pickers/DialogTimePicker", SingletonMonoBehavior<PopupWindowsManager>.Instance.content)
            .GetComponent<DialogTimePicker>();

        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.Initialize(time, callback, accentColor);
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.OnHide += onClosePopup;
        // Example: a picker opened over a message popup sees canvasWasOpen true, so hiding it
        // removes only the blocker and the canvas stays up for that popup.
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.OnHide += () =>
        {
            Destroy(newRaycastBlocker.gameObject);
            if (!canvasWasOpen)
            {
                CloseCanvasAfterPicker();
            }
        };
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.OnHoursClicked();

        // On mobile the picker is shown through ExpandRectTransform, the same helper
        // OpenPrefabViewerInPopupCanvas applies to viewers.
        if (SELVEVIK.Static.ApplicationConfig.IsMobile())
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.Show(true, MainSceneLayoutController.ExpandRectTransform);
        }
        else
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseTimePopup.Show();
        }
    }

    public static void OpenChooseDatePopup(int year, int month, int day, Color accentColor, Action<DateTime> callback, Action onClosePopup = null)
    {
        bool canvasWasOpen = SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.blocksRaycasts;
        OpenCanvas();

        Button newRaycastBlocker = Instantiate(SingletonMonoBehavior<PopupWindowsManager>.Instance.backgroundButton, SingletonMonoBehavior<PopupWindowsManager>.Instance.content);
        newRaycastBlocker.onClick = new Button.ButtonClickedEvent();
        newRaycastBlocker.onClick.AddListener(() =>
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.Hide();
        });

        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = false;

        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup = PrefabManager.InstantiateGameObject("Dialogs/Pickers/DialogDatePicker", SingletonMonoBehavior<PopupWindowsManager>.Instance.content)
            .GetComponent<DialogDatePicker>();
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.Initialize(year, month, day, callback, null, accentColor);
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.OnHide += onClosePopup;
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.OnHide += () =>
        {
            Destroy(newRaycastBlocker.gameObject);
            if (!canvasWasOpen)
            {
                CloseCanvasAfterPicker();
            }
        };
        if (SELVEVIK.Static.ApplicationConfig.IsMobile())
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.Show(true, MainSceneLayoutController.ExpandRectTransform);
        }
        else
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.Show();
        }

        // The date picker calls OnDateClicked after Show, whereas the time picker calls
        // OnHoursClicked before it.
        SingletonMonoBehavior<PopupWindowsManager>.Instance.chooseDatePopup.OnDateClicked();
    }

    public static T OpenPrefabViewerInPopupCanvas<T>(bool forceConfirm = false) where T : Viewer
    {
        // Only the previous custom viewer is destroyed; a message popup in currentPopup stays open
        // underneath.
        if(SingletonMonoBehavior<PopupWindowsManager>.Instance.currentCustomPopup)
        {
            Destroy(SingletonMonoBehavior<PopupWindowsManager>.Instance.currentCustomPopup);
        }

        SingletonMonoBehavior<PopupWindowsManager>.Instance.canCloseByClickingOutside = !forceConfirm;
        OpenCanvas();

        var viewer = ViewersManager.GetViewer<T>(SingletonMonoBehavior<PopupWindowsManager>.Instance.content);
        SingletonMonoBehavior<PopupWindowsManager>.Instance.currentCustomPopup = viewer.gameObject;

        if(SELVEVIK.Static.ApplicationConfig.IsMobile() && viewer.gameObject.TryGetComponent(out RectTransform rectTransform))
        {
            MainSceneLayoutController.ExpandRectTransform(rectTransform);
        }

        return viewer;
    }

    /// <summary>
    /// Destroys the given object and hides the canvas. It does not reset the click flag, clear the
    /// tracked fields or raise OnPopupClosed.
    /// </summary>
    public static void ClosePrefabViewer(GameObject prefab)
    {
        Destroy(prefab);
        CloseCanvas();
    }

    /// <summary>
    /// This method and CloseCanvas each set alpha, interactable and blocksRaycasts together; the
    /// pickers read blocksRaycasts as the open state.
    /// </summary>
    private static void OpenCanvas()
    {
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.alpha = 1;
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.interactable = true;
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Leaves the canvas up while a message popup, custom viewer or call popup is still tracked;
    /// otherwise it restores background closing and hides the canvas.
    /// </summary>
    private static void CloseCanvasAfterPicker()
    {
        var instance = SingletonMonoBehavior<PopupWindowsManager>.Instance;
        if (instance.currentPopup != null || instance.currentCustomPopup != null || instance.incomingCallInstance != null)
        {
            return;
        }

        instance.canCloseByClickingOutside = true;
        CloseCanvas();
    }

    private static void CloseCanvas()
    {
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.alpha = 0;
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.interactable = false;
        SingletonMonoBehavior<PopupWindowsManager>.Instance.canvasGroup.blocksRaycasts = false;
    }

    public static void OpenNotificationsPanel()
    {
        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer == null)
        {
            // Created once with no parent and then reused, so it is not placed under content.
            SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer = ViewersManager.GetViewer<NotificationsPanelViewer>(null);
        }

        SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer.Draw(true);
        OpenCanvas();
    }

    public static void CloseNotificationsPanel()
    {
        // Creates the viewer if it is missing so there is something to hide. ClosePopup then draws
        // it hidden again and tears down every other popup.
        if (SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer == null)
        {
            SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer = ViewersManager.GetViewer<NotificationsPanelViewer>(null);
        }

        SingletonMonoBehavior<PopupWindowsManager>.Instance.notificationsPanelViewer.Draw(false);
        ClosePopup();
    }
}
