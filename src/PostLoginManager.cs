/*
 * Runs the signed-in session after login. Start raises the user or guest login event; for a named
 * user it also sends an analytics event and starts a 15-second online heartbeat, and in both cases
 * it then lets the deep link manager act. Each frame, Update counts down a 60-second timer and
 * polls user and device data, and returns to the loading scene when the server reports a remote
 * disconnect. Logout, whether clicked or forced, fires OnLogout and loads scene 0 with the
 * LoginManager logout as the after-load action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Frontline.ScriptableData.Events;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PostLoginManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it pointing at the first.
    /// </summary>
    public static PostLoginManager Instance = null;
    public TaskListController taskListController;

    public UnityEventBool OnUserLogin;

    public UnityEventBool OnGuestLogin;

    public UnityEvent OnLogout;

    [SerializeField] private ScriptableEventListener onLogoutClicked;

    private const float dataPollSec = 60f;
    /// <summary>
    /// Seconds until the next poll; counts down from dataPollSec and is refilled to it when a poll
    /// is sent.
    /// </summary>
    private float dataPollSecLeft = dataPollSec;

    public ProjectFileManager projectFileManager;

    /// <summary>
    /// One shared WaitForSeconds is yielded on every heartbeat loop, so no new wait object is
    /// created each time.
    /// </summary>
    private static readonly WaitForSeconds UpdateLastActiveIInterval = new WaitForSeconds(15f);

    public VerticalLayoutGroup MainUI;
    public MaterialDropdown mainDropDown;
    public SwitchWorkspacePanel switchWorkspacePanel;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }


        // Subscribed in Awake and removed in OnDestroy, so the listener calls GotoLoadingScene
        // only while this object exists.
        onLogoutClicked += GotoLoadingScene;
    }

    private void OnDestroy()
    {
        onLogoutClicked -= GotoLoadingScene;
    }

    void Start()
    {
        if (ApplicationConfig.IsLoggedAsGuest)
        {
            OnGuestLogin.Invoke(true);
        }
        else
        {
            OnUserLogin.Invoke(true);
            SendGA_AppUse();
            StartCoroutine(UpdateLastActiveCoroutine());
        }

        SingletonMonoBehavior<DeepLinkManager>.Instance.InvokeAfterLogin();
    }

    IEnumerator UpdateLastActiveCoroutine()
    {
        // No exit condition; the loop ends only when Unity stops the coroutine, for example when
        // this GameObject is deactivated or destroyed.
        while (true)
        {
            GenericNetwork<string>.Put(null, "users/update-online");
            yield return UpdateLastActiveIInterval;
        }
    }

    private void Update()
    {
        if (!DbgSettings.disableDataPoll)
        {
            DataPoll(); // polling user and device data - if its removed from the panel device will be disconnected
        }
    }

    void SendGA_AppUse()
    {
        GAmanager.SendLogEvent("General", "App Use", ApplicationConfig.ActiveDomain);
    }

    public void ChangeWorkspaceWithPopup()
    {
        if (switchWorkspacePanel)
        {
            switchWorkspacePanel.gameObject.SetActive(true);
        }
    }

    public static void LoadScene(UnityAction afterLoadScene = null, int targetScene = 0)
    {
        // The action is handed to SceneConnector before ChangeScene is called, so it is registered
        // before the scene change starts.
        SceneConnector.Instance.CallOrStoreSceneAction(targetScene, afterLoadScene);

        SceneConnector.Instance.ChangeScene(targetScene);
    }

    public void GotoLoadingScene()
    {
        OnLogout?.Invoke();
        LoadScene(() => { LoginManager.Instance.Logout(); });
    }

    void DataPoll()
    {
        if (!ApplicationConfig.IsLoggedAsGuest && !String.IsNullOrEmpty(ApplicationConfig.ActiveUser.id) &&
            !String.IsNullOrEmpty(ApplicationConfig.DeviceId) && !String.IsNullOrEmpty(ApplicationConfig.ActiveDomain))
        {
            // With a Time.deltaTime of about 0.0167 s at 60 fps, roughly 3600 frames pass before a
            // poll; the timer is refilled before the request is sent, so the next poll comes 60
            // seconds later whatever the response.
            dataPollSecLeft -= Time.deltaTime;
            if (dataPollSecLeft <= 0)
            {
                dataPollSecLeft = dataPollSec;

                UserNetworkManager.DataPoll().Then((forceDisconnect) =>
                {
                    if (forceDisconnect)
                    {
                        ToastManager.Show("Device disconnected remotely");
                        Debug.Log("Datapoll forceDisconnect true. Device disconnected remotely");
                        GotoLoadingScene();
                    }
                });
            }
        }
    }

    public void exitApp()
    {
        Debug.Log("Quitting app");
        Application.Quit();
    }

    /// <summary>
    /// Editor context-menu helper that walks every root object of the active scene and,
    /// recursively, its children, logging the field values of each component.
    /// </summary>
    [ContextMenu("FindFunc")]
    public void FindRefs()
    {
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            findRefsRec(go);
        }
    }

    void findRefsRec(GameObject gameObj)
    {
        Debug.Log("Finding in " + gameObj.name);
        foreach (Component comp in gameObj.GetComponents(typeof(Component)))
        {
            Debug.Log("Compoennt name " + comp.name + " type " + comp.GetType() + " basetype " + comp.GetType().BaseType);
            // Only public fields are listed, since GetFields is called without binding flags; the
            // UnityEvent check below matches the exact type, not subclasses such as
            // UnityEventBool.
            foreach (var fi in comp.GetType().GetFields())
            {
                object theObject = comp;
                

                Debug.Log("fi name " + fi.Name + " val " + fi.GetValue(theObject));
                if (fi.GetValue(theObject) != null && fi.GetValue(theObject).GetType() == typeof(UnityEngine.Events.UnityEvent))
                    Debug.Log(fi.GetValue(theObject) as UnityEvent);
            }
        }

        foreach (Transform child in gameObj.transform)
        {
            findRefsRec(child.gameObject);
        }
    }
}
