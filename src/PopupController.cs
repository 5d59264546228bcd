/*
 * Base for simple popups: shows or hides the panel object and opens a contact mail link or an app
 * store page through Application.OpenURL.
 */
using UnityEngine;

public class PopupController : MonoBehaviour
{
    private const string CONTACT_US_URL = "mailto:support@vendor.example";
    private const string NEW_APP_APPSTORE_URL = "https://apps.apple.com/us/app/APP_NAME/idAPP_ID";

    public GameObject popupPanal;

    public void OpenContactUsURL()
    {
        Application.OpenURL(CONTACT_US_URL);
    }

    public void OpenPopup()
    {
        popupPanal.SetActive(true);
    }

    public void ClosePopup()
    {
        popupPanal.SetActive(false);
    }

    public void OpenAppStore()
    {
        Application.OpenURL(NEW_APP_APPSTORE_URL);
    }
}
