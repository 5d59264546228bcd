/*
 * Asks the active user for consent to gather performance data. Awake turns the data off and closes
 * when ApplicationConfig.isHPBuild is set, and closes for guests and for emails already asked.
 * Start opens the popup only while the user's choice is still null. OK stores true in player prefs
 * and sends it to the server. Success and failure both close the popup, which records the email in
 * a static set and destroys the object.
 */
using BestHTTP;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.NetworkManagement;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using MaterialUI;
using Newtonsoft.Json;

public class AllowGatherDataPopup : MonoBehaviour
{
    [SerializeField] FrontlineButton okButton;
    [SerializeField] GameObject popupPanal;
    [SerializeField] RectTransform background;

    /// <summary>
    /// Looked up by email in a static set, so the answer outlives this popup instance until the app
    /// ends.
    /// </summary>
    private static bool alreadyAsked => alreadyAskedEmails.Contains(ApplicationConfig.ActiveUser.Email);
    static HashSet<string> alreadyAskedEmails = new HashSet<string>();
    
    private void Awake()
    {
        try
        {

            if (ApplicationConfig.isHPBuild)
            {
                SELVEVIK.Static.ApplicationConfig.ActiveUser.AllowPerformanceData = false;
                ClosePopup();
                return;
            }
            SELVEVIK.Static.ApplicationConfig.ActiveUser.AllowPerformanceData = ApplicationConfig.ActiveUser.AllowPerformanceData;
            
            if (alreadyAsked || ApplicationConfig.IsLoggedAsGuest)
            {
                ClosePopup();
            }

            popupPanal.SetActive(false);
            background.gameObject.SetActive(false);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }

    public void Start()
    {
        if (ApplicationConfig.ActiveUser.AllowPerformanceData == null)
        {
            OpenPopup();
            return;
        }
        ClosePopup();
    }

    [System.Serializable]
    struct AllowSendData
    {
        public bool allowPerformanceData;
    }

    private void OnOk()
    {
        ApplicationConfig.ActiveUser.AllowPerformanceData = true;
        SELVEVIK.Static.ApplicationConfig.ActiveUser.AllowPerformanceData = true;
        // The whole active user object is serialized to JSON under the UserData key, so the stored
        // record carries the new choice.
        PlayerPrefs.SetString("UserData", JsonConvert.SerializeObject(ApplicationConfig.ActiveUser));
        PostResponse();

    }

    void PostResponse()
    {
        // The body always carries true, since this method is only reached from the OK handler.
        var requestContent = new AllowSendData()
        {
            allowPerformanceData = true
        };

        GenericNetwork<HTTPResponse>.Put(
            (response) =>
            {
                ToastManager.Show("Thank you for your response.", 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                ClosePopup();
            },
            (response) =>
            {
                Debug.LogError("Failed to allow performance data gathering:\n" + response.Message);
                ClosePopup();
            },
            "users/update-user-allow-performance-data",
            requestContent
        );

    }

    private void OpenPopup()
    {
        // The OK handler is subscribed only when the popup actually opens.
        this.okButton.clicked += OnOk;
        popupPanal.SetActive(true);
        background.gameObject.SetActive(true);
    }

    private void ClosePopup()
    {
        // Recording the email before destroying keeps later instances for the same user from
        // asking again.
        alreadyAskedEmails.Add(ApplicationConfig.ActiveUser.Email);

        Destroy(gameObject);
    }
}
