/*
 * Builds the app's side bar. SideBarItemViewer lays out an item's indicator line for the desktop
 * layout when it wakes. SideBarPanelViewer shows page toggles for the knowledge base, remote
 * support and virtual room, plus a notifications toggle and a help button. Draw syncs which toggle
 * is on from SideBarPanelData without raising events, while user clicks raise page events that
 * carry the toggle's RectTransform. Without internet, Draw locks the bar on the knowledge base and
 * returns before anything else is updated.
 */
using System;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SideBarItemViewer : MonoBehaviour 
{
    [SerializeField] private RectTransform sideBarLine;

    /// <summary>
    /// The desktop layout is applied once, in Awake.
    /// </summary>
    private void Awake()
    {
        SetDesktopSideBarLine();
    }

    private void SetDesktopSideBarLine()
    {
        // Anchored along the full height of the left edge, with the pivot at its vertical middle.
        // The offsets make it 2 units wide (x 2 to 4) and inset it 3 units from top and bottom.
        sideBarLine.anchorMin = Vector2.zero;
        sideBarLine.anchorMax = Vector2.up;
        sideBarLine.pivot = 0.5f * Vector2.up;
        sideBarLine.offsetMin = new Vector2(2, 3);
        sideBarLine.offsetMax = new Vector2(4, -3);
    }

    private void SetMobileSideBarLine()
    {
        // The rotated counterpart: full width along the bottom edge, 2 units tall (y 2 to 4),
        // inset 3 units from left and right.
        sideBarLine.anchorMin = Vector2.zero;
        sideBarLine.anchorMax = Vector2.right;
        sideBarLine.pivot = 0.5f * Vector2.right;
        sideBarLine.offsetMin = new Vector2(3, 2);
        sideBarLine.offsetMax = new Vector2(-3, 4);
    }
}

public class SideBarPanelData
{
    /// <summary>
    /// Null leaves the toggles' on states as they are.
    /// </summary>
    public PageName? page;
    /// <summary>
    /// Null or zero hides the badge.
    /// </summary>
    public int? notificationsCount;
    public bool showRemoteSupport;
    public bool showVirtualRoom;
}

public class SideBarEvents
{
    public Action<RectTransform> OnVirtualRoomPageSelected;
    public Action<RectTransform> OnRemoteSupportPageSelected;
    public Action<RectTransform> OnKnowledgeBasePageSelected;
    public Action<bool> OnNoticationSelected;
    public Action OnHelpPressed;
}

public class SideBarPanelViewer : Viewer<SideBarPanelData, SideBarEvents>
{
    [SerializeField] private FrontlineButton VirtualRoomToggle;
    [SerializeField] private FrontlineButton RemoteSupportToggle;
    [SerializeField] private FrontlineButton KnowledgeBaseToggle;
    [SerializeField] private FrontlineButton NotificationsBaseToggle;
    [SerializeField] private FrontlineText NotificationsCountText;
    [SerializeField] private GameObject NotificationsCountTextHolder;

    [SerializeField] private FrontlineButton HelpButton;

    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    [SerializeField] private ScriptableVariable<bool> supportExternalLinks;

    void Start()
    {
        // Help is shown only when external links are supported, and the notifications toggle only
        // on mobile for non-guest users. Both are decided once, in Start.
        HelpButton.gameObject.SetActive(supportExternalLinks.Value);
        NotificationsBaseToggle.gameObject.SetActive(ApplicationConfig.IsMobile() && !wasLoggedInAsGuest.Value);
    }

    public override void Draw(SideBarPanelData data)
    {
        // Offline, only the knowledge base stays usable. The early return also skips the page
        // sync, the badge and the visibility update below.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            KnowledgeBaseToggle.isOn = true;
            KnowledgeBaseToggle.interactable = false;
            RemoteSupportToggle.interactable = false;
            VirtualRoomToggle.interactable = false;
            return;
        }
        
        // Re-enabled on every online Draw, which undoes an earlier offline Draw.
        KnowledgeBaseToggle.interactable = true;
        RemoteSupportToggle.interactable = true;
        VirtualRoomToggle.interactable = true;

        if (data.page != null)
        {
            switch (data.page)
            {
                case PageName.KnowledgeBase:
                    // Set without notify so that syncing the UI does not raise the page events
                    // wired in InitEvents. Each case also turns the notifications toggle off, and
                    // a page value outside these cases leaves every toggle as it is.
                    KnowledgeBaseToggle.SetIsOnWithoutNotify(true);
                    RemoteSupportToggle.SetIsOnWithoutNotify(false);
                    VirtualRoomToggle.SetIsOnWithoutNotify(false);
                    NotificationsBaseToggle.SetIsOnWithoutNotify(false);
                    break;

                case PageName.RemoteSupport:
                    KnowledgeBaseToggle.SetIsOnWithoutNotify(false);
                    RemoteSupportToggle.SetIsOnWithoutNotify(true);
                    VirtualRoomToggle.SetIsOnWithoutNotify(false);
                    NotificationsBaseToggle.SetIsOnWithoutNotify(false);
                    break;

                case PageName.VirtualRoom:
                    KnowledgeBaseToggle.SetIsOnWithoutNotify(false);
                    RemoteSupportToggle.SetIsOnWithoutNotify(false);
                    VirtualRoomToggle.SetIsOnWithoutNotify(true);
                    NotificationsBaseToggle.SetIsOnWithoutNotify(false);
                    break;
            }
        }

        // Lifted comparison on int?: null compares as false, so a null count hides the badge just
        // like zero. Example: a count of 3 shows "3".
        if (data.notificationsCount > 0)
        {
            NotificationsCountTextHolder.SetActive(true);
            NotificationsCountText.text = data.notificationsCount.ToString();
        }
        else
        {
            NotificationsCountTextHolder.SetActive(false);
        }

        UpdateViewByPermissions(data);
    }

    private void UpdateViewByPermissions(SideBarPanelData data)
    {
        // Only visibility is changed here, and only on online draws.
        RemoteSupportToggle.gameObject.SetActive(data.showRemoteSupport);
        VirtualRoomToggle.gameObject.SetActive(data.showVirtualRoom);
    }

    protected override void InitEvents()
    {
        // Page toggles report only when turned on, passing their own RectTransform; turning a
        // toggle off raises nothing.
        VirtualRoomToggle.onValueChanged += value =>
        {
            if (value)
            {
                events.OnVirtualRoomPageSelected?.Invoke(VirtualRoomToggle.GetComponent<RectTransform>());
            }
        };

        RemoteSupportToggle.onValueChanged += value =>
        {
            if (value)
            {
                events.OnRemoteSupportPageSelected?.Invoke(RemoteSupportToggle.GetComponent<RectTransform>());
            }
        };

        KnowledgeBaseToggle.onValueChanged += value =>
        {
            if (value)
            {
                events.OnKnowledgeBasePageSelected?.Invoke(KnowledgeBaseToggle.GetComponent<RectTransform>());
            }
        };

        // Unlike the page toggles, this one forwards both on and off.
        NotificationsBaseToggle.onValueChanged += value => { events.OnNoticationSelected?.Invoke(value); };

        HelpButton.clicked += () => { events.OnHelpPressed?.Invoke(); };
    }
}
