/*
 * Drives the login screens through a MaterialUI ScreenView on the same object, mapping each PAGE
 * value to the screen at that index and keeping a back stack of pages left. The first instance to
 * wake becomes the static instance that other screens call to switch pages. Awake sets the parent
 * canvas scaler to constant physical size, Start opens the first page, and quitting clears Unity's
 * stored resolution preferences.
 */
using SELVEVIK.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginPagesManager : MonoBehaviour
{
    public static LoginPagesManager instance;

    public NewVersionUpdateScreen newVersionUpdateScreen;

    public Canvas MainUICanvas;
    public CanvasScaler MainUICanvasScaler;

    /// <summary>
    /// The numeric order of these values is used as the ScreenView screen index, so reordering them
    /// changes which screen each page opens.
    /// </summary>
    public enum PAGE
    {
        LOGIN,
        REGISTER,
        FORGOT,
        EMAIL_VERIFY,
        DOMAIN_CHOOSE,
        CREATE_NEW_DOMAIN,
        CREATE_NEW_DOMAIN_VERIFICATION,
        NEW_VERSION_UPDATE,

        LOADING
    }
    /// <summary>
    /// Private and not assigned in this class, so it keeps the enum's zero value and Start opens
    /// LOGIN.
    /// </summary>
    private PAGE StartPage;

    public List<GameObject> ObjectToHandleInSSO = new();
    private List<PAGE> pageHistory = new ();
    private MaterialUI.ScreenView screenView;
    private PAGE? currPage = null;

    private const float SSO_BUTTONS_GAP = 55f;
    private const float SSO_INPUT_BACKGROUND_HEIGHT = 55;
    private const float SSO_Y_OFFSET = -200f;

    private RectTransform rectTransform;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            TryGetComponent(out screenView);
        }
        rectTransform = gameObject.GetRectTransform();
        SetCanvasScaler("PC");
    }
    private void SetCanvasScaler(string platform)
    {

        CheckCanvasComponents();
        MainUICanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPhysicalSize;
    }
    private void CheckCanvasComponents()
    {
        if (MainUICanvas == null)
            MainUICanvas = GetComponentInParent<Canvas>();

        if (MainUICanvasScaler == null)
            MainUICanvasScaler = MainUICanvas.GetComponent<CanvasScaler>();
    }



    public void LoadRegisterPage()
    {
        LoadPage(PAGE.REGISTER);
    }

    public void LoadLoginPage()
    {
        LoadPage(PAGE.LOGIN, true);
    }

    public void LoadForgotPage()
    {
        LoadPage(PAGE.FORGOT, true);
    }


    public void LoadPage(PAGE page, bool addToHistory = true)
    {
        Debug.Log($"Loading page {page}");

        int pageIndex = (int)page;
        if (screenView.currentScreen != pageIndex)
        {
            screenView.Transition(pageIndex);
        }

        // Only the page being left is pushed, and only when it differs from the new one; e.g.
        // LOGIN, then REGISTER, then FORGOT leaves the history as LOGIN, REGISTER.
        if (addToHistory && currPage != null && page != currPage)
        {
            Debug.Log("Adding to history");
            pageHistory.Add((PAGE)currPage);
        }
        currPage = page;
    }

    public void LoadBack()
    {
        Debug.Log("Login back");
        // Back does nothing on the update screen or with an empty history; from FORGOT above it
        // pops REGISTER and reloads it without pushing FORGOT, leaving LOGIN on the stack.
        if (currPage != PAGE.NEW_VERSION_UPDATE && pageHistory.Count > 0)
        {
            var lastPage = pageHistory[pageHistory.Count - 1];
            pageHistory.RemoveAt(pageHistory.Count - 1);
            Debug.Log("lastPage: " + lastPage.ToString());
            LoadPage(lastPage, false); // By default, we are not adding it again
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadPage(StartPage);
    }

    public void exitApp()
    {
        Application.Quit();
    }



    public void OnApplicationQuit()
    {
        // Removing Unity's saved window size and fullscreen keys makes the next launch start from
        // the player's default resolution settings.
        PlayerPrefs.DeleteKey("Screenmanager Resolution Width");
        PlayerPrefs.DeleteKey("Screenmanager Resolution Height");
        PlayerPrefs.DeleteKey("Screenmanager Fullscreen mode");
        PlayerPrefs.DeleteKey("Screenmanager Resolution Use Native");
    }



}
