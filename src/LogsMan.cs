/*
 * Debug overlay with three switchable screens inside a togglable panel. The first instance to wake
 * is kept in the static instance, survives scene loads and starts inactive. Each Show method hides
 * all screens, then activates one.
 */
using System.Collections.Generic;
using SELVEVIK.Static;
using UnityEngine;

public class LogsMan : MonoBehaviour
{
    public static LogsMan instance;

    [SerializeField] private GameObject LogsScreen;
    [SerializeField] private GameObject InspectorScreen;
    [SerializeField] private GameObject DbgScreen;
    
    [SerializeField] private GameObject logsPanel;
    private List<GameObject> allScreens;

    public void Toggle()
    {
        logsPanel.SetActive(!logsPanel.activeSelf);
    }
    
    private void Awake()
    {
        // Built before the singleton check, so every instance has its own list for HideAll.
        allScreens = new List<GameObject> {LogsScreen, InspectorScreen, DbgScreen};
        
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            gameObject.SetActive(false);
        }
    }

    private void HideAll()
    {
        foreach (var screen in allScreens)
        {
            if (screen != null)
            {
                screen.SetActive(false);
            }
        }
    }
    
    public void ShowLogs()
    {
        HideAll();
        LogsScreen.SetActive(true);
    }
    
    public void ShowInspector()
    {
        HideAll();
        InspectorScreen.SetActive(true);
    }

    public void ShowDbg()
    {
        HideAll();
        DbgScreen.SetActive(true);
    }

    public void SetCustomURL(string url)
    {
        // Replaces the server endpoint in ApplicationConfig with the given url.
        ApplicationConfig.ServerEndPoint = url;;
    }
}
