/*
 * Controls the virtual-room UI, where each kind of control exists as a list of copies: point,
 * talk, rotate, measure and show-others toggles, guest permission toggles, user lists and
 * participant counters. Awake wires every copy to one handler. The handler forwards the value to
 * VirtualRoomManager and then mirrors it onto the other copies without notifying, so the copies
 * stay in step without re-entering the handler. User rows reach back through the static Instance
 * for host and kick actions. The rotate handler also creates transform gizmos and swaps colliders
 * so that only the main model can be picked while rotating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK_Battlehub.RTCommon;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.VirtualRooms
{
    public class VirtualRoomsUIManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake only when empty and set to null in OnDestroy; VirtualRoomUserLine
        /// calls through it.
        /// </summary>
        public static VirtualRoomsUIManager Instance;
        public VirtualRoomManager vroomMan;
        public GameObject BottomPanel;
        
        [Header("UI")]
        [SerializeField]
        private CanvasGroup uiCanvasGroup;
        [SerializeField]
        private FrontlineButton participantsPanelButton;
        [SerializeField]
        private RectTransform buttonsContentHolder;

        [Header("Lists")]
        public List<Managers.Panelmanager.Panel> ParticipantsPanels;

        public List<VirtualRoomUIToggle> pointToggles;
        public List<VirtualRoomUIToggle> talkToggles;
        public List<VirtualRoomUIToggle> rotateToggles;
        public List<VirtualRoomUIToggle> measureToggles;
        public List<VirtualRoomUIToggle> showOthersToggles;
        public List<Selectable> leaveRoomButtons;

        [Header("Participants Panel")]
        [SerializeField]
        private FrontlineButton closeParticipantPanelButton;
        public Managers.Panelmanager.Panel ParticipantsPanel;
        public List<GameObject> participantsHostOptionsContainers;

        public List<VirtualRoomUIToggle> guestsPointToggles;
        public List<VirtualRoomUIToggle> guestsFollowToggles;
        public List<VirtualRoomUIToggle> guestsCanTalkToggles;

        public List<VirtualRoomUserLIst> usersLists;

        public List<TextMeshProUGUI> roomIdTxts;
        public List<Image> NParticipantsCircleImgs;
        public List<TextMeshProUGUI> NParticipantsTxts;

        [SerializeField]
        private GameObject transformHandlesPrefab;

        /// <summary>
        /// Gizmo object created on the first rotate toggle and then reused, only switched on and
        /// off.
        /// </summary>
        private GameObject transformHandles;
        /// <summary>
        /// The main model's ExposeToEditor and its box collider. They are found or added on the
        /// first rotate toggle, and the collider is enabled only while rotating.
        /// </summary>
        private ExposeToEditor  mainExpose;
        private BoxCollider     mainExposeCollider;
        /// <summary>
        /// Game objects of every ExposeToEditor in the scene, gathered once when the list is empty
        /// and then reused.
        /// </summary>
        private List<GameObject> allExposed = new List<GameObject>();


        /// <summary>
        /// Callbacks are wired only by the object that becomes Instance, so a second copy's
        /// controls get no listeners. The layout pass and the orientation subscription still run
        /// for every copy.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                SetButtonsCbs();
            }

            ChangePositionOfContentInLandscape();
            ScreenSizeManager.Instance.onOrientationChanged += ChangePositionOfContentInLandscape;
        }

        private void OnDestroy()
        {

            Instance = null;
            // Unsubscribes only while ScreenSizeManager still reports an instance.
            if (ScreenSizeManager.HasInstance)
                ScreenSizeManager.Instance.onOrientationChanged -= ChangePositionOfContentInLandscape;
        }

        /// <summary>
        /// Alpha, interactable and blocksRaycasts move together, so the hidden UI also stops taking
        /// clicks and stops blocking clicks behind it.
        /// </summary>
        public void ToggleCanvasGroup(bool state)
        {
            uiCanvasGroup.alpha = state ? 1 : 0;
            uiCanvasGroup.interactable = state;
            uiCanvasGroup.blocksRaycasts = state;
        }

        /// <summary>
        /// Only the x anchors and the pivot change, and the y anchors are kept. On small phones in
        /// landscape the button row hugs the right edge (x = 1); otherwise it is centred (x = 0.5).
        /// A zero anchoredPosition then places it exactly at that anchor.
        /// </summary>
        public void ChangePositionOfContentInLandscape()
        {
            if (buttonsContentHolder == null)
                return;

            var isLandscape = Screen.orientation == ScreenOrientation.LandscapeRight ||
                              Screen.orientation == ScreenOrientation.LandscapeLeft;

            if (ApplicationConfig.IsSmallMobile() && isLandscape)
            {
                buttonsContentHolder.anchorMin = new Vector2(1, buttonsContentHolder.anchorMin.y);
                buttonsContentHolder.anchorMax = new Vector2(1, buttonsContentHolder.anchorMax.y);
                buttonsContentHolder.pivot = new Vector2(1, 0.5f);
                buttonsContentHolder.anchoredPosition = new Vector2(0, 0);
            }
            else
            {
                buttonsContentHolder.anchorMin = new Vector2(0.5f, buttonsContentHolder.anchorMin.y);
                buttonsContentHolder.anchorMax = new Vector2(0.5f, buttonsContentHolder.anchorMax.y);
                buttonsContentHolder.pivot = new Vector2(0.5f, 0.5f);
                buttonsContentHolder.anchoredPosition = new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Must run once per instance, because each call adds listeners again and a repeated call
        /// would make every click run its handler twice.
        /// </summary>
        void SetButtonsCbs()
        {
            foreach (var item in usersLists)
            {
                item.OnUsersChange.AddListener(OnNUsersChange);
            }
            foreach (var item in pointToggles)
            {
                item.toggle.onValueChanged.AddListener(OnPointerDisplayClick);
            }
            foreach (var item in talkToggles)
            {
                item.toggle.onValueChanged.AddListener(OnTalkClick);
            }
            foreach (var item in rotateToggles)
            {
                item.toggle.onValueChanged.AddListener(OnRotateToggleClick);
            }
            foreach (var item in measureToggles)
            {
                item.toggle.onValueChanged.AddListener(OnMeasureClick);
            }
            foreach (var item in showOthersToggles)
            {
                item.toggle.onValueChanged.AddListener(OnShowOthersClick);
            }
            foreach (var item in guestsPointToggles)
            {
                item.toggle.onValueChanged.AddListener(OnGuestsAllowPointerClick);
            }
            foreach (var item in guestsFollowToggles)
            {
                // A lambda is needed because OnFollowHostClick has a second, optional parameter,
                // so the method group does not convert to a one-bool listener.
                item.toggle.onValueChanged.AddListener((val)=> { OnFollowHostClick(val); });
            }
            foreach (var item in guestsCanTalkToggles)
            {
                item.toggle.onValueChanged.AddListener(OnGuestsCanTalkClick);
            }

            foreach (var item in leaveRoomButtons)
            {
                // A leave control may carry a Unity Button, a FrontlineButton or both, and each
                // component found gets its own listener.
                if(item.TryGetComponent(out Button button))
                    button.onClick.AddListener(OnLeaveRoomClick);
                if(item.TryGetComponent(out FrontlineButton button1))
                    button1.clicked += OnLeaveRoomClick;
            }

            foreach (var panel in ParticipantsPanels)
            {
                panel.OnOpen.AddListener(() => OnParticipantsClick(true));
                panel.OnClose.AddListener(() => OnParticipantsClick(false));
            }

            // The toggle-style button opens the panel when switched on and closes it when switched
            // off. The close button reuses the same path with false.
            participantsPanelButton.onValueChanged += OpenMainParticipantsPanel;

            closeParticipantPanelButton.clicked += ()=>{ OpenMainParticipantsPanel(false); };
        }

        /// <summary>
        /// Writes the count into every counter text. The circles turn red (1, 0.2, 0.2) only while
        /// no participants panel is open, and OnParticipantsClick turns them grey when a panel
        /// opens.
        /// </summary>
        void OnNUsersChange(int N)
        {
            foreach (var item in NParticipantsTxts)
            {
                if(item)
                    item.text = N.ToString();
            }
            
            foreach (var item in NParticipantsCircleImgs)
            {
                if (item)
                {
                    bool anyPanelOpen = false;
                    foreach (var panel in ParticipantsPanels)
                    {
                        if (panel.IsPanelOpen)
                        {
                            anyPanelOpen = true;
                            break;
                        }
                    }
                    if(!anyPanelOpen)
                        item.color = new Color(1, 0.2f, 0.2f);
                }
            }
        }

        /// <summary>
        /// Host-only option containers and the host and kick buttons on every user row follow the
        /// same flag.
        /// </summary>
        public void setHostView(bool isHost)
        {
            foreach (var item in participantsHostOptionsContainers)
            {
                item.SetActive(isHost);
            }

            foreach (var item in usersLists)
            {
                item.showLineBtns(isHost);
            }
        }

        /// <summary>
        /// Each list keeps its own row for the user, and duplicates are rejected by each list
        /// separately.
        /// </summary>
        public void AddUserToLists(string id, string name, string icon, Color bgclr)
        {
            foreach (var item in usersLists)
            {
                item.addUser(id, name, icon, bgclr);
            }
        }

        public void ClearUserLists()
        {
            foreach (var item in usersLists)
            {
                item.Clear();
            }
        }

        public void RemoveUserFromLists(string id)
        {
            foreach (var item in usersLists)
            {
                item.removeUser(id);
            }
        }

        public void setPointToggleEnabled(bool state)
        {
            foreach (var item in pointToggles)
            {
                if (item)
                {
                    // Assigning isOn fires onValueChanged when the value changes. Disabling
                    // therefore also runs OnPointerDisplayClick(false), which tells the room
                    // manager; enabling leaves the current value alone.
                    if (!state) item.toggle.isOn = false;
                    item.toggle.interactable = state;
                }
            }
        }

        public void setTalkToggleEnabled(bool state)
        {
            foreach (var item in talkToggles)
            {
                if (item)
                {
                    // The toggle is reset to off whatever state is passed, so enabling it clears
                    // it as well. A change from on fires OnTalkClick(false) through the listener
                    // wired in SetButtonsCbs; rotate and measure below behave the same way.
                    item.toggle.isOn = false;
                    item.toggle.interactable = state;
                }
            }
        }

        public void setRotateToggleEnabled(bool state)
        {
            foreach (var item in rotateToggles)
            {
                if (item)
                {
                    item.toggle.isOn = false;
                    item.toggle.interactable = state;
                }
            }
        }

        public void setMeasureToggleEnabled(bool state)
        {
            foreach (var item in measureToggles)
            {
                if (item)
                {
                    item.toggle.isOn = false;
                    item.toggle.interactable = state;
                }
            }
        }

        /// <summary>
        /// Worked case with one talk toggle and state true: the toggle is first set off, which also
        /// fires OnTalkClick(false) unless setWithoutNotify is true. Then OnTalkClick(true) runs,
        /// and its SetToggles sets every talk toggle on without notify, so the toggle ends up
        /// showing state. The final call runs once per non-null toggle.
        /// </summary>
        public void SetTalkState(bool state, bool setWithoutNotify = false)
        {
            foreach (var item in talkToggles)
            {
                if (item)
                {
                    if (setWithoutNotify)
                        item.toggle.SetIsOnWithoutNotify(!state);
                    else
                        item.toggle.isOn = !state;
                    OnTalkClick(state);
                }
            }
        }

        /// <summary>
        /// The pattern for the following handlers: forward the value to the room manager, then set
        /// every sibling toggle without notify so their listeners do not call back in.
        /// </summary>
        public void OnPointerDisplayClick(bool state)
        {
            vroomMan.setAllowPointer(state);
            SetToggles(pointToggles, state);
        }

        public void OnGuestsAllowPointerClick(bool state)
        {
            vroomMan.OnGuestsAllowPointerClick(state);
            SetToggles(guestsPointToggles, state);
        }

        public void OnTalkClick(bool isTalk)
        {
            Debug.Log($"isTalk state is : {isTalk} in {this}");
            vroomMan.OnTalkClick(isTalk);
            SetToggles(talkToggles, isTalk);
        }

        public void OnGuestsCanTalkClick(bool state)
        {
            vroomMan.OnGuestsCanTalkClick(state);
            SetToggles(guestsCanTalkToggles, state);
        }

        /// <summary>
        /// Only opening does anything. On small phones the participants panel is stretched over its
        /// parent, and the counter circles go grey (0.4, 0.4, 0.4) until OnNUsersChange tints them
        /// again.
        /// </summary>
        public void OnParticipantsClick(bool state)
        {
            if (state)
            {
                if (ApplicationConfig.IsSmallMobile())
                {
                    Tools.Functions.ExpandRectTransform(ParticipantsPanel.gameObject.GetRectTransform(), true);
                }
                foreach (var item in NParticipantsCircleImgs)
                {
                    if (item)
                        item.color = new Color(0.4f, 0.4f, 0.4f);
                }
            }
        }
        
        /// <summary>
        /// Closing also switches the toggle-style button off without notify, so its onValueChanged
        /// does not call this method a second time.
        /// </summary>
        public void OpenMainParticipantsPanel(bool state)
        {
            if (state)
            {
                ParticipantsPanel.OpenPanel();
                return;
            }
            ParticipantsPanel.ClosePanel();
            if(participantsPanelButton.isOn)
                participantsPanelButton.SetIsOnWithoutNotify(false);
        }

        /// <summary>
        /// Pass false for changeHostState to update only the toggles, without sending a follow
        /// request.
        /// </summary>
        public void OnFollowHostClick(bool state, bool changeHostState = true)
        {
            if(changeHostState)
                vroomMan.sendFollowRequest(state);
            SetToggles(guestsFollowToggles, state);
        }

        /// <summary>
        /// Uses notify, so a toggle that changes fires its listener. OnFollowHostClick(true) then
        /// sends a follow request and re-syncs the group.
        /// </summary>
        public void VTRProcedureFollowHostIsOn()
        {
            SetToggles(guestsFollowToggles, true, true);
        }

        /// <summary>
        /// Setting isOn directly fires OnFollowHostClick(false) for a toggle that was on, which
        /// sends a request. updateImage repaints even when the value did not change.
        /// </summary>
        public void VTRProcedureStopFollowHostIsOn()
        {
            foreach (var item in guestsFollowToggles)
            {
                item.toggle.isOn = false; 
                item.updateImage();
            }
        }

        public void OnShowOthersClick(bool state)
        {
            // The first argument is always true here; only the second one follows the toggle.
            vroomMan.SetShowOthers(true, state);
            SetToggles(showOthersToggles, state);
        }

        public void OnLeaveRoomClick()
        {
            vroomMan.LeaveRoom();
        }

        /// <summary>
        /// Copies the text of the first room id label to the system clipboard and does nothing when
        /// no label is assigned.
        /// </summary>
        public void OnShareClick()
        {
            if (roomIdTxts.Count > 0)
                GUIUtility.systemCopyBuffer = roomIdTxts[0].text;
        }

        public void OnMeasureClick(bool state)
        {
            vroomMan.StartMeasure(state);
            SetToggles(measureToggles, state);
        }

        public void OnRotateToggleClick(bool state)
        {
            SetToggles(rotateToggles, state);
            
            // The gizmo setup runs once. Its CameraAdapter gets the active camera. Its UI
            // elements, both those already known and those reported later through
            // OnSceneWindowFound, are passed to camera.AddUIElementToIgnore.
            if (transformHandles == null)
            {
                transformHandles = Instantiate(transformHandlesPrefab);
                var ca = transformHandles.GetComponent<CameraAdapter>();
                if (ca) ca.cameraManagers = new List<camera> { RuntimeSceneManager.Instance.ActiveCamera };

                var ogl = transformHandles.GetComponent<OnGizmoLoad>();
                if (ogl)
                {
                    if (ogl.RTEs != null)
                    {
                        foreach (var rte in ogl.RTEs)
                        {
                            camera.AddUIElementToIgnore(rte);
                        }
                    }
                    
                    ogl.OnSceneWindowFound.AddListener((rtes) =>
                    {
                        foreach (var rte in rtes)
                        {
                            camera.AddUIElementToIgnore(rte);
                        }
                    });
                }

            }

            // The Select runs only because the final ToList forces it, and that pass is what turns
            // AddColliders off on every ExposeToEditor it gathers.
            if (allExposed == null || allExposed.Count() == 0) allExposed = FindObjectsOfType<ExposeToEditor>()
                .ToList().Select(p =>
                {
                    p.AddColliders = false;
                    return p.gameObject;
                }).ToList();
            
            // The main model gets an ExposeToEditor if it lacks one, and a BoxCollider if it has
            // none. The bounds size is divided per axis by localScale because the collider's size
            // is local; for example, bounds 4 wide at scale 2 give a size of 2. The collider
            // starts disabled.
            if (mainExpose == null)
            {
                if (!SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneData.MainModel
                        .TryGetComponent(out mainExpose))
                    mainExpose = SingletonMonoBehavior<UIDataUIManager>.Instance.UIData.SceneData.MainModel
                        .AddComponent<ExposeToEditor>();
                if (!mainExpose.TryGetComponent(out mainExposeCollider))
                {
                    var size = Tools.Functions.GetObjectFullSize(mainExpose.transform);

                    mainExposeCollider = mainExpose.gameObject.AddComponent<BoxCollider>();
                    mainExposeCollider.size = new Vector3(size.size.x / mainExpose.transform.localScale.x,
                        size.size.y / mainExpose.transform.localScale.y,
                        size.size.z / mainExpose.transform.localScale.z);
                    mainExposeCollider.center = size.center;
                }

                mainExposeCollider.enabled = false;
            }

            // While rotating, mesh colliders on every other exposed object are off, so picks hit
            // only the main model's box; they come back on when rotating ends. The main model is
            // skipped by object comparison.
            foreach (var item in allExposed)
            {
                if (item != mainExpose.gameObject)
                    foreach (var coll in item.GetComponents<MeshCollider>().ToList())
                    {
                        coll.enabled = !state;
                    }
            }

            mainExposeCollider.enabled = state;
            transformHandles.SetActive(state);
            if (!state)
                RuntimeSceneManager.Instance.ActiveCamera.SetCanMove(true);
            if (mainExpose != null) mainExpose.enabled = state;
        }

        public void OnMakeHost(string userID)
        {
            vroomMan.MakeHost(userID);
        } 
        
        public void OnRemoveUser(string userID)
        {
            vroomMan.RemoveUser(userID);
        }

        public void CloseGui()
        {
            BottomPanel.SetActive(false);
            ParticipantsPanel.ClosePanel();
        }
        
        public void OpenGui()
        {
            BottomPanel.SetActive(true);
        }

        public void SetAttachToHostInteractable(bool state)
        {
            foreach (var item in guestsFollowToggles)
            {
                item.toggle.interactable = state;
            }
        }
        
        /// <summary>
        /// With notify false, each wrapper changes state silently and repaints its tint. With
        /// notify true, isOn is assigned and the listeners of each toggle that changes fire.
        /// </summary>
        public void SetToggles(List<VirtualRoomUIToggle> toggles, bool val, bool notify = false)
        {
            foreach (var item in toggles)
            {
                if(notify)
                    item.toggle.isOn = val;
                else
                    item.SetWithoutNotify(val);
            }
        }
    }
}
