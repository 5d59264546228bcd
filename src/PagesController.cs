/*
 * Keeps the main content page (knowledge base, remote support or virtual room) in step with the
 * side bar, the main side panel and, on desktop, the scheduled meetings panel. Start picks a
 * mobile or desktop path, fetches the viewers, subscribes to the side bar's selection events,
 * waits two frames, then forces the knowledge base when offline or restores the page saved in
 * PlayerPrefs if permissions allow. Each selection handler redraws the panels and saves its page
 * under the same key so the next Start can restore it. The shared currentPage and sideBarData
 * fields are read by the side panel helpers and the public redraw methods.
 */
using System.Collections;
using SELVEVIK.Tools;
using UnityEngine;
using InnovationJam.UI.ScriptableData;

public class PagesController : TeldazoUIController
{
    /// <summary>
    /// Handlers store the PageName member's name as a string under this key, and Start parses it
    /// back with Enum.TryParse, so renaming a PageName member makes an old saved value fail to
    /// parse and fall back to the knowledge base.
    /// </summary>
    private const string PLAYER_PREFS_KEY = "Last Page";
    
    /// <summary>
    /// Viewers are assigned in DesktopStart or MobileStart; MobileStart never assigns
    /// scheduledMeetingViewer, so the handlers guard its use with !isMobile.
    /// </summary>
    private Viewer<SideBarPanelData, SideBarEvents> pageSelectedPanelViewer;
    private Viewer<PageName, PagesPanelEvents> pagePanelViewer;
    private Viewer<MainSidePanelData, NoEvents> sidePanelViewer;
    private Viewer<ScheduledMeetingsPanelData, ScheduledMeetingsPanelEvents> scheduledMeetingViewer;

    /// <summary>
    /// Fetched only in DesktopStart, and called only when not mobile.
    /// </summary>
    private RemoteSupportSchedulePanelController remoteSupportSchedulePanelController;
    
    private TopBarController topBarController;
    
    /// <summary>
    /// UpdateSidePanel, OpenSidePanel, CloseSidePanel and DrawCurrentPage all draw from this, so it
    /// must be set before they are called.
    /// </summary>
    private PageName currentPage;
    /// <summary>
    /// Created lazily by InitSideBarPanelData and then reused, so values such as notificationsCount
    /// persist across page changes.
    /// </summary>
    private SideBarPanelData sideBarData;
    private bool isMobile;
    private bool isSmallMobile;

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator; the top bar controller is
    /// fetched before either path because the selection handlers use it.
    /// </summary>
    IEnumerator Start()
    {
        topBarController = GetController<TopBarController>();
        if (isMobile)
        {
            yield return MobileStart();
        }
        else
        {
            yield return DesktopStart();
        }
    }
    private IEnumerator DesktopStart()
    {
        pageSelectedPanelViewer = GetViewer<SideBarPanelViewer>();
        pagePanelViewer = GetViewer<PagesPanelViewer>();
        sidePanelViewer = GetViewer<MainSidePanelViewer>();
        scheduledMeetingViewer = GetViewer<ScheduledMeetingsPanelViewer>();
        
        remoteSupportSchedulePanelController = GetController<RemoteSupportSchedulePanelController>();
        
       

        var pageSelectedEvents = pageSelectedPanelViewer.GetEvents();
        pageSelectedEvents.OnKnowledgeBasePageSelected += OnKnowledgeBaseSelected;
        pageSelectedEvents.OnRemoteSupportPageSelected += OnRemoteSupportSelected;
        pageSelectedEvents.OnVirtualRoomPageSelected += OnImmersiveRoomSelected;
        pageSelectedEvents.OnHelpPressed += () => { Application.OpenURL("https://helpdesk.example"); };



        // The first Draw calls happen two frames after the event subscriptions above.
        yield return null;
        yield return null;
        // Offline, the saved page is ignored: the knowledge base is drawn, scheduled meetings are
        // closed without an opener, and the side panel is drawn for VirtualRoom with no opener.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            
            InitSideBarPanelData(PageName.KnowledgeBase);
            pageSelectedPanelViewer.Draw(sideBarData);
            pagePanelViewer.Draw(PageName.KnowledgeBase);
            scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
            {
                PanelIsOpen = false,
                ChangeStateImmediately = true,
                ShowOpener = false
            });
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.VirtualRoom,
                PanelIsOpen = null,
                ChangeStateImmediately = true,
                ShowOpener = false
            });
            yield break;
        }

        // If nothing was saved or the text isn't a PageName name, TryParse fails and control drops
        // to the knowledge base default at the end.
        if (System.Enum.TryParse(PlayerPrefs.GetString(PLAYER_PREFS_KEY), out PageName lastPage))
        {

            
            
            // The side bar and currentPage take the saved page before the permission checks; if a
            // check fails, the default path below resets both to KnowledgeBase.
            InitSideBarPanelData(lastPage);
            currentPage = lastPage;

            // Each case that passes its check draws and ends the coroutine with yield break; a
            // failed check, or any other PageName, breaks out to the default.
            switch (lastPage)
            {
                case PageName.RemoteSupport:
                    if (PermissionsManager.CanViewRemoteSupport())
                    {
                        if (PermissionsManager.CanCallADevice() || PermissionsManager.CanViewRemoteSupport())
                        {
                            pagePanelViewer.Draw(lastPage);
                            pageSelectedPanelViewer.Draw(sideBarData);
                            // UpdateSidePanel reads currentPage, so here it draws the remote
                            // support side panel at width 480.
                            UpdateSidePanel();
                            scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
                            {
                                PanelIsOpen = false,
                                ChangeStateImmediately = true,
                                ShowOpener = true
                            });
                            yield break;
                        }
                    }
                    break;
                case PageName.VirtualRoom:
                    if (PermissionsManager.CanCreateVirtualRoom())
                    {
                        pagePanelViewer.Draw(lastPage);
                        pageSelectedPanelViewer.Draw(sideBarData);
                        scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
                        {
                            PanelIsOpen = false,
                            ChangeStateImmediately = true,
                            ShowOpener = false
                        });
                        UpdateSidePanel(false);
                        yield break;
                    }
                    break;
                // The knowledge base needs no permission; UpdateSidePanel gives its side panel
                // width 360.
                case PageName.KnowledgeBase:
                    pagePanelViewer.Draw(lastPage);
                    scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
                    {
                        PanelIsOpen = false,
                        ChangeStateImmediately = true,
                        ShowOpener = false
                    });
                    pageSelectedPanelViewer.Draw(sideBarData);
                    UpdateSidePanel();
                    yield break;
            }
        }

        InitSideBarPanelData(PageName.KnowledgeBase); 

        pagePanelViewer.Draw(PageName.KnowledgeBase);
        pageSelectedPanelViewer.Draw(sideBarData);

        currentPage = PageName.KnowledgeBase;
        UpdateSidePanel();
        // Forces the side panel open at once; OpenSidePanel's VirtualRoom guard doesn't apply
        // because currentPage is KnowledgeBase here.
        OpenSidePanel(true);
    }
    
    /// <summary>
    /// Mobile start fetches no scheduled meetings viewer or schedule controller, and wires the side
    /// bar's notification toggle.
    /// </summary>
    private IEnumerator MobileStart()
    {
        pageSelectedPanelViewer = GetViewer<SideBarPanelViewer>();
        pagePanelViewer = GetViewer<PagesPanelViewer>();
        sidePanelViewer = GetViewer<MainSidePanelViewer>();

        var pageSelectedEvents = pageSelectedPanelViewer.GetEvents();
        pageSelectedEvents.OnKnowledgeBasePageSelected += OnKnowledgeBaseSelected;
        pageSelectedEvents.OnRemoteSupportPageSelected += OnRemoteSupportSelected;
        pageSelectedEvents.OnVirtualRoomPageSelected += OnImmersiveRoomSelected;
        pageSelectedEvents.OnNoticationSelected += ToggleNotificationsPanel;


        yield return null;
        yield return null;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InitSideBarPanelData(PageName.KnowledgeBase);
            pageSelectedPanelViewer.Draw(sideBarData);
            pagePanelViewer.Draw(PageName.KnowledgeBase);
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.VirtualRoom,
                PanelIsOpen = false,
                ChangeStateImmediately = true,
                ShowOpener = false
            });
            yield break;
        }
        // A saved VirtualRoom only draws a closed side panel and has no yield break, so it still
        // falls through to the knowledge base default, leaving currentPage unchanged.
        if (System.Enum.TryParse(PlayerPrefs.GetString(PLAYER_PREFS_KEY), out PageName lastPage))
        {
            InitSideBarPanelData(lastPage);

            if (lastPage == PageName.VirtualRoom)
            {
                sidePanelViewer.Draw(new MainSidePanelData()
                {
                    page = PageName.VirtualRoom,
                    PanelIsOpen = false,
                    ChangeStateImmediately = true,
                    ShowOpener = false
                });
            }
            else if (lastPage == PageName.RemoteSupport)
            {
                // Mobile restores remote support on device-call or meeting-creation permission, a
                // different check from the desktop path.
                if (PermissionsManager.CanCallADevice() || PermissionsManager.CanCreateRemoteSupportMeeting())
                {
                    pagePanelViewer.Draw(lastPage);
                    pageSelectedPanelViewer.Draw(sideBarData);
                    currentPage = lastPage;
                    sidePanelViewer.Draw(new MainSidePanelData()
                    {
                        page = PageName.VirtualRoom,
                        PanelIsOpen = false,
                        ChangeStateImmediately = true,
                        ShowOpener = false
                    });
                    yield break;
                }
            }
        }

        // Unlike the desktop default, this doesn't set currentPage or draw the side panel.
        InitSideBarPanelData(PageName.KnowledgeBase);

        pagePanelViewer.Draw(PageName.KnowledgeBase);
        pageSelectedPanelViewer.Draw(sideBarData);
    }

    /// <summary>
    /// true opens the notifications popup and false closes it.
    /// </summary>
    private void ToggleNotificationsPanel(bool state)
    {
        if (state)
        {
            PopupWindowsManager.OpenNotificationsPanel();
        }
        else
        {
            PopupWindowsManager.CloseNotificationsPanel();
        }
    }

    /// <summary>
    /// Draws with PanelIsOpen null rather than true or false. Width: RemoteSupport gives 480, every
    /// other page 360.
    /// </summary>
    private void UpdateSidePanel(bool showOpener = true)
    {
        sidePanelViewer.Draw(new MainSidePanelData()
        {
            page = currentPage,
            PanelIsOpen = null,
            ChangeStateImmediately = true,
            ShowOpener = showOpener,
            PanelWidth = currentPage == PageName.RemoteSupport ? 480 : 360
        });
    }

    /// <summary>
    /// force becomes ChangeStateImmediately. Does nothing for VirtualRoom. ShowOpener and
    /// PanelWidth are left at the data object's defaults.
    /// </summary>
    private void OpenSidePanel(bool force)
    {
        if (currentPage == PageName.VirtualRoom)
        {
            return;
        }

        sidePanelViewer.Draw(new MainSidePanelData()
        {
            page = currentPage,
            PanelIsOpen = true,
            ChangeStateImmediately = force
        });
    }

    /// <summary>
    /// Same as OpenSidePanel with PanelIsOpen false and the same VirtualRoom guard.
    /// </summary>
    private void CloseSidePanel(bool force)
    {
        if (currentPage == PageName.VirtualRoom)
        {
            return;
        }

        sidePanelViewer.Draw(new MainSidePanelData()
        {
            page = currentPage,
            PanelIsOpen = false,
            ChangeStateImmediately = force
        });
    }

    /// <summary>
    /// Without permission, only the side bar is redrawn from sideBarData, whose page this handler
    /// never changes, so the side bar shows its earlier selection again.
    /// </summary>
    private void OnImmersiveRoomSelected(RectTransform buttonTransform)
    {
        if(PermissionsManager.CanViewImmersiveRoom())
        {
            topBarController.HideSearch(false);
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.VirtualRoom,
                PanelIsOpen = null,
                ChangeStateImmediately = true,
                ShowOpener = false
            });
            pagePanelViewer.Draw(PageName.VirtualRoom );
            if (!isMobile)
            {
                // The scheduled meetings panel is drawn here with PanelIsOpen null, then drawn
                // again below with false after the page is saved.
                scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
                {
                    PanelIsOpen = null,
                    ChangeStateImmediately = true,
                    ShowOpener = false
                });
            }

            PlayerPrefs.SetString(PLAYER_PREFS_KEY, PageName.VirtualRoom.ToString());
            currentPage = PageName.VirtualRoom;
            if (!isMobile)
            {
                //Open calendar popup with closed state   
                scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
                {
                    PanelIsOpen = false,
                    ChangeStateImmediately = true,
                    ShowOpener = false
                });
                // Only the virtual room and remote support handlers notify the schedule
                // controller; the knowledge base handler does not.
                remoteSupportSchedulePanelController.PageWasChanges();
            }

        }
        else
        {
            pageSelectedPanelViewer.Draw(sideBarData);
        }
    }

    /// <summary>
    /// No permission check. An active search is first passed to ShowSearch(null). Mobile gets a
    /// closed 240-wide panel without opener, desktop a 360-wide panel with opener.
    /// </summary>
    private void OnKnowledgeBaseSelected(RectTransform buttonTransform)
    {
        if (topBarController.IsSearching) topBarController.ShowSearch(null);

        if (isMobile)
        {
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.KnowledgeBase,
                PanelIsOpen = false,
                ChangeStateImmediately = true,
                ShowOpener = false,
                PanelWidth = 240
            });
        }
        else
        {
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.KnowledgeBase,
                PanelIsOpen = null,
                ChangeStateImmediately = true,
                ShowOpener = true,
                PanelWidth = 360
            });
        }

        pagePanelViewer.Draw(PageName.KnowledgeBase);

        if (!isMobile)
        {
            scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
            {
                PanelIsOpen = false,
                ChangeStateImmediately = true,
                ShowOpener = false
            });
        }


        // Like the other handlers, this leaves sideBarData.page unchanged.
        PlayerPrefs.SetString(PLAYER_PREFS_KEY, PageName.KnowledgeBase.ToString());
        currentPage = PageName.KnowledgeBase;
    }

    /// <summary>
    /// No permission check here. Only small mobile gets the closed 240-wide panel; other cases get
    /// 360, not the 480 UpdateSidePanel uses for this page.
    /// </summary>
    private void OnRemoteSupportSelected(RectTransform buttonTransform)
    {
        topBarController.HideSearch(false);
        if (isMobile && isSmallMobile)
        {
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.RemoteSupport,
                PanelIsOpen = false,
                ChangeStateImmediately = true,
                ShowOpener = false,
                PanelWidth = 240
            });
        }
        else
        {
            sidePanelViewer.Draw(new MainSidePanelData()
            {
                page = PageName.RemoteSupport,
                PanelIsOpen = null,
                ChangeStateImmediately = true,
                ShowOpener = true,
                PanelWidth = 360
            });
        }

        pagePanelViewer.Draw(PageName.RemoteSupport);

        if (!isMobile)
        {
            scheduledMeetingViewer.Draw(new ScheduledMeetingsPanelData()
            {
                PanelIsOpen = null,
                ChangeStateImmediately = true,
                ShowOpener = true
            });
        }


        PlayerPrefs.SetString(PLAYER_PREFS_KEY, PageName.RemoteSupport.ToString());
        currentPage = PageName.RemoteSupport;
        // Returns on mobile because the schedule controller is fetched only on desktop.
        if (isMobile) { return; }
        remoteSupportSchedulePanelController.PageWasChanges();
    }

    /// <summary>
    /// The callback returns index 2 of GetWorldCorners, which Unity orders bottom-left, top-left,
    /// top-right, bottom-right, so the button's top-right corner in world space.
    /// </summary>
    private void OpenRemoteSupportPopup(RectTransform buttonTransform)
    {
        var controller = GetController<RemoteSupportPageController>();
        controller.OpenJoinMeetingPanel(true, () =>
        {
            var corners = new Vector3[4];
            buttonTransform.GetWorldCorners(corners);
            return corners[2];
        });
        // The side bar is redrawn with the page actually shown, not the button that opened the
        // popup.
        sideBarData.page = currentPage;
        pageSelectedPanelViewer.Draw(sideBarData);
    }

    private void OpenVirtualRoomPopup(RectTransform buttonTransform)
    {
        var password = Functions.StringToInt(SystemInfo.deviceUniqueIdentifier, true);

        var corners = new Vector3[4];
        buttonTransform.GetWorldCorners(corners);
        Vector3 pos = corners[2];

        // The input goes to VirtualRoomPageController.JoinVirtualRoom; the validator accepts any
        // non-empty string, and the anchor callback recomputes the button's top-right corner each
        // time it runs.
        PopupWindowsManager.OpenNumberInputPopup(
            "Enter Room ID",
            "",
            "",
            "Virtual Room ID",
            s => GetController<VirtualRoomPageController>().JoinVirtualRoom(s),
            s => s.Length > 0,
            "",
            "Join",
            () =>
            {
                var buttonCorners = new Vector3[4];
                buttonTransform.GetWorldCorners(buttonCorners);
                return buttonCorners[2];
            },
            9,
            false);


        sideBarData.page = currentPage;
        pageSelectedPanelViewer.Draw(sideBarData);
    }
    /// <summary>
    /// Refreshes page and permission flags, then stores the count without drawing; the new count
    /// shows at the next Draw of sideBarData, such as DrawCurrentPage.
    /// </summary>
    public void UpdateUnreadNotificationsNumber(int unreadNotificationsCount)
    {
        InitSideBarPanelData(currentPage);
        sideBarData.notificationsCount = unreadNotificationsCount;
    }

    /// <summary>
    /// The parameter shadows the currentPage field, which this method doesn't change. Permission
    /// flags are queried again on every call.
    /// </summary>
    private void InitSideBarPanelData(PageName currentPage)
    {
        if (sideBarData == null)
        {
            sideBarData = new SideBarPanelData();
        }

        sideBarData.page = currentPage;


        sideBarData.showRemoteSupport = PermissionsManager.CanViewRemoteSupport();
        sideBarData.showVirtualRoom = PermissionsManager.CanViewImmersiveRoom();
    }

    /// <summary>
    /// Redraws the page and side bar from stored state, leaving the side panel and PlayerPrefs
    /// untouched.
    /// </summary>
    public void DrawCurrentPage()
    {
        pagePanelViewer.Draw(currentPage);
        pageSelectedPanelViewer.Draw(sideBarData);
    }
    
    /// <summary>
    /// Opens the remote support side panel without an opener and without changing currentPage;
    /// PanelWidth and ChangeStateImmediately keep their defaults.
    /// </summary>
    public void OpenUsersList()
    {
        sidePanelViewer.Draw(new MainSidePanelData()
        {
            page = PageName.RemoteSupport,
            ShowOpener = false,
            PanelIsOpen = true
        });
    }
}
