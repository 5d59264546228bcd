/*
 * Drives the immersive rooms page by wiring the create, refresh and two tab buttons to shared
 * scriptable variables and events, and by showing a message when the room grid receives an empty
 * list. The selected tab is held in isWorkspaceRoomsTabOpen. Button clicks write that variable,
 * and its change handler pushes the state back to both buttons without notification, so both
 * buttons always agree with it. Guests lose the personal rooms tab and get a sign-in popup instead
 * of the room settings panel. Enabling the page and pressing refresh both raise the refresh event.
 */
using System.Collections.Generic;
using DG.Tweening;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using UnityEngine;
using UnityEngine.UI;

public class ImmersiveRoomsPageViewer : MonoBehaviour
{
    // Serialized fields.
    [SerializeField] private GameObject      noRoomsMessageHolder;
    [SerializeField] private FrontlineButton createNewRoomButton;
    [SerializeField] private FrontlineButton yourRoomsButton;
    [SerializeField] private FrontlineButton workspaceRoomsButton;
    [SerializeField] private FrontlineButton refreshPageButton;
    
    // Popup service.
    [SerializeField] private PopupsService popupsService;

    // Scriptable Variables.
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isCreatingImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isWorkspaceRoomsTabOpen;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    
    // Scriptable Events.
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<bool>                            openImmersiveRoomSettingsPanelEvent;
    [SerializeField] private ScriptableEventListener<List<ImmersiveRoomPropertiesShortData>> changeImmersiveRoomPageGridDataEvent;
    [SerializeField] private ScriptableEventInvoker                                  refreshImmersiveRoomPageEvent;

    // Unity lifecycle methods.
    private void Awake()
    {
        createNewRoomButton.clicked     += OnCreateNewRoomClicked;
        yourRoomsButton.onValueChanged += OnYourRoomsClicked;
        workspaceRoomsButton.onValueChanged += OnWorkspaceRoomsClicked;
        refreshPageButton.clicked       += OnRefreshPageClicked;
        // Restores the last chosen tab on the workspace button before any handler on the shared
        // variable is subscribed.
        workspaceRoomsButton.isOn = isWorkspaceRoomsTabOpen.Value;

        InitEvents();

        // Runs after InitEvents, so when a guest's forced tab value is written,
        // OnWorkspaceRoomsTabOpenChanged is already subscribed and updates both tab buttons.
        SetGuestInterface();
    }

    /// <summary>
    /// For guests, this hides the personal rooms tab and forces the workspace tab, both on the
    /// button and in the shared variable. Signed-in users keep the tab restored in Awake.
    /// </summary>
    private void SetGuestInterface()
    {
        if (!wasLoggedInAsGuest.Value)
            return;

        yourRoomsButton.gameObject.SetActive(false);
        workspaceRoomsButton.isOn = true;
        isWorkspaceRoomsTabOpen.Value = true;
    }

    /// <summary>
    /// Requests fresh room data every time the page becomes active, not only on first load.
    /// </summary>
    private void OnEnable() { refreshImmersiveRoomPageEvent.Invoke(); }

    private void OnDestroy()
    {
        // Mirrors InitEvents, so neither shared object keeps calling into this destroyed viewer.
        changeImmersiveRoomPageGridDataEvent -= ToggleNoRoomsMessage;
        isWorkspaceRoomsTabOpen.OnValueChanged -= OnWorkspaceRoomsTabOpenChanged;
    }

    // Toggle no rooms message.
    private void ToggleNoRoomsMessage(List<ImmersiveRoomPropertiesShortData> rooms) { noRoomsMessageHolder.SetActive(rooms.Count == 0); }

    // Initialize Scriptable events.
    private void InitEvents()
    {
        // Any list with Count 0 turns the no-rooms message on, and any non-empty list hides it.
        changeImmersiveRoomPageGridDataEvent += ToggleNoRoomsMessage;
        isWorkspaceRoomsTabOpen.OnValueChanged += OnWorkspaceRoomsTabOpenChanged;
    }
    private void OnRefreshPageClicked()
    {
        // The button stays disabled until the 0.3 s full-turn spin of its icon completes, so
        // repeated clicks cannot stack tweens. The refresh event itself is raised at once, not on
        // completion.
        refreshPageButton.interactable = false;
        refreshPageButton.iconRef.transform.DORotate(new Vector3(0, 0, -360), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad)
            .OnComplete(() => { refreshPageButton.interactable = true; });
        refreshImmersiveRoomPageEvent.Invoke();
    }
    private void OnWorkspaceRoomsTabOpenChanged(bool state)
    {
        // Without-notify setters keep these writes from firing OnWorkspaceRoomsClicked or
        // OnYourRoomsClicked again, which would write the variable back and loop.
        workspaceRoomsButton.SetIsOnWithoutNotify(state);
        yourRoomsButton.SetIsOnWithoutNotify(!state);
    }
    private void OnWorkspaceRoomsClicked(bool state)
    {
        // Only a button turning on changes the tab. The false notification from a button turning
        // off is ignored.
        if(state)
            isWorkspaceRoomsTabOpen.Value = true;
    }
    private void OnYourRoomsClicked(bool state)
    {
        if(state)
            isWorkspaceRoomsTabOpen.Value = false;
    }
    private void OnCreateNewRoomClicked()
    {
        // inform the user that he needs to log in before creating a new Room
        if (wasLoggedInAsGuest.Value)
        {
            // Guests get an explanatory popup with a contact link, and the method returns before
            // any room-creation state is touched.
            PopupData popupData = new PopupData
            {
                Title          = "Unlock Full Access",
                Description    = GetCreateNewRoomPopupDescription(),
                Links =
                    new List<(string ID, string LinkUrl)>() { ("Contactus", "https://company.example/contact/") },
                OnLinkClicked = data => { Application.OpenURL(data.Item2); }
            };
            popupsService.ShowPopup(popupData);
            return;
        }
        
        // On the signed-in path this opens the settings panel and sets the shared flags for
        // creating a room and for the open settings panel.
        openImmersiveRoomSettingsPanelEvent.Invoke(true);
        isCreatingImmersiveRoom.Value       = true;
        isImmersiveRoomSettingsPanelOpen.Value = true;
    }

    private static string GetCreateNewRoomPopupDescription()
    {
        // The link ID given here is the same ID as the popup's Links entry, whose URL
        // OnLinkClicked opens.
        return UIStringUtils.AddLinks("To create a new room you need to be logged in.\nDon't have a user? <link>",
            ("Contactus", "Contact us"));
    }
}
