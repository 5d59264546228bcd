/*
 * Posts an "App Use" analytics event with the detected operating system and the active workspace
 * domain, and skips the post when running in the Windows editor.
 */
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using Siccity.GLTFUtility;
using UnityEngine;
using UnityEngine.Networking;
using SELVEVIK.NetworkManager;


public class GAmanager
{
    public static void SendLogEvent(string eventCategory, string EventAction, string Label)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        Debug.Log(SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem());

        var data = new GA_Data
        {
            eventName = "App Use",
            platform = SELVEVIK.NetworkManager.NetworkManager.GetOperationSystem(),
            workspace = ApplicationConfig.ActiveDomain
        };
        // Nothing is returned to the caller: the success and failure callbacks only write a log
        // line.
        NetworkManager.Instance.WebRequestPost<string>("global-management/send-analytics-event", data,null,false,false)
           .Then(res =>
           {
               Debug.Log("send-analytics-event Data sent successfully" + data.platform);
           })
           .Fail(err =>
           {
               Debug.Log("send-analytics-event Error sending data" + data.platform);
           });
    }

    private class GA_Data
    {
        public string eventName;
        public string workspace;
        public string platform;
    }
}
