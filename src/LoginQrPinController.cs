/*
 * Runs the four-digit PIN login screen: a Unity input field and an MRTK input field both feed the
 * PIN, which is sent with the stored QR token to the login server. Every view reset clears the
 * inputs, error text, attempt counter and the static QR token. A successful reply stores the
 * temporary token as the application token and asks the login manager for domains. Each failure
 * counts one attempt, and reaching the allowed count locks both inputs; a pause, resume or new QR
 * token resets the view and with it the counter.
 */
using BestHTTP;
using Newtonsoft.Json;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using TMPro;
using SELVEVIK.Static;

public class LoginQrPinController : SingletonMonoBehavior<LoginQrPinController>, IOptionalExistenceLifeCycle
{
    public GameObject FrontlineInfo;
    public GameObject Loader;
    public TMP_Text HeaderText;
    public TMP_Text ErrorText;
    public TMP_Text VersionIdText;
    public TMP_InputField PinInput;
    public Microsoft.MixedReality.Toolkit.Experimental.UI.MRTKTMPInputField PinInputMRTK;
    
    public FrontlineButton LoginButton;
    public FrontlineButton RemoteLoginButton;
    /// <summary>
    /// QR token sent with each login; set by SetData.
    /// </summary>
    public string MyQrToken { get; set; }
    public string LastInputString;
    /// <summary>
    /// Failed logins since the last view reset or successful login.
    /// </summary>
    public int LoginAttempts;
    public int LoginAttemptsAllowed = 5;
    public string ServerErrorMessge = "";
    /// <summary>
    /// Static copy of the QR token of the last successful login; cleared on every view reset.
    /// </summary>
    public static string CurrentLoginQRToken = "";

    [SerializeField, Header("Shared data")] 
    private ScriptableVariable<bool> isXrMainUiLocked;

    #region Unity Events

    protected override void OnAwake()
    {
        base.OnAwake();      
        ResetView();
        // ResetView runs before InitEvent, so the login button InitEvent hides stays hidden until
        // OnEnable resets the view again.
        InitEvent();
    }

    public void OnEnable()
    {
        ResetView();
        SayWelcomeMessage();
        PinInput.Select();
    }
    private void SayWelcomeMessage() {
        StartCoroutine(WelcomeMessage());
    }
    private System.Collections.IEnumerator WelcomeMessage()
    {
        // The spoken prompt starts five seconds after the panel is enabled.
        yield return new WaitForSeconds(5f);
            SystemAudioManager.Instance.SayText(
                "Welcome to Frontline io , In order to login , Enter your personal 4 digit PIN code "
            );

    }

    #endregion

    #region Logic

    private void InitEvent()
    {
        LoginButton.clicked += OnLoginButtonPressed;
        LoginButton.gameObject.SetActive(false);

        RemoteLoginButton.clicked += OnRemoteLoginButtonPressed;

        PinInput.onValueChanged.AddListener(OnPinInputValueChanged);
        PinInputMRTK.onValueChanged.AddListener(OnPinInputValueChanged);
        // End-of-edit also passes through the length check, so a committed value longer than four
        // characters is reverted as well.
        PinInput.onEndEdit.AddListener(OnPinInputValueChanged);

        PinInput.contentType = TMP_InputField.ContentType.IntegerNumber;
        PinInputMRTK.contentType = TMP_InputField.ContentType.IntegerNumber;

        PinInput.characterLimit = 4;
        PinInputMRTK.characterLimit = 4;
    }

    private void OnPinInputValueChanged(string inputString)
    {
        // Longer input puts the last accepted value back into both fields; the without-notify
        // setter keeps this handler from being called again.
        if (inputString.Length > 4)
        {
            PinInput.SetTextWithoutNotify(LastInputString);
            PinInputMRTK.SetTextWithoutNotify(LastInputString);
            return;
        }
        
        LastInputString = inputString;
    }

    private void OnRemoteLoginButtonPressed()
    {
    }

    private void ResetView()
    {
        PinInput.characterLimit = 4;
        PinInputMRTK.characterLimit = 4;
        // The loader and the login button take turns: shown loader, hidden button while a request
        // runs, and the reverse here.
        if (Loader != null)
        {
            Loader.SetActive(false);
            LoginButton.gameObject.SetActive(true);
        }

        ErrorText.text = "";
        PinInput.text = "";
        PinInputMRTK.text = "";
        ServerErrorMessge = "";
        LoginAttempts = 0;
        CurrentLoginQRToken = "";

        LoginButton.interactable = true;
        RemoteLoginButton.interactable = true;
        PinInput.interactable = true;
        PinInputMRTK.interactable = true;
        // The collider on the PIN field is re-enabled here after LockInput turned it off.
        if (PinInput.TryGetComponent(out BoxCollider box))
        {
            box.enabled = true;
        }
     
    }

    public void OnLoginButtonPressed()
    {
        // The Unity field wins when both fields hold text; the MRTK field is used only when the
        // Unity field is empty.
        if (string.IsNullOrEmpty(PinInput.text) && string.IsNullOrEmpty(PinInputMRTK.text))
        {
            ErrorText.text = "Please enter a pin";
            return;
        }

        if (!string.IsNullOrEmpty(PinInput.text))
        {
            OnLogin(PinInput.text);
        }
        else
        {
            OnLogin(PinInputMRTK.text);
        }
    }

    private void OnLogin(string pin)
    {
        if (pin.Length != 4)
        {

            ErrorText.text = "Please enter a valid pin (pin.Length != 4)";
            return;
        }

        // After the limit the request is refused, even though BadLogin re-enables the buttons.
        if (LoginAttempts >= LoginAttemptsAllowed)
        {
            Debug.LogError("login failed from LoginAttempts >= LoginAttemptsAllowed");
            return;
        }
        
        if (Loader != null)
        {
            Loader.SetActive(true);
            LoginButton.gameObject.SetActive(false);
        }

        ErrorText.text = "";
        // Both buttons stay disabled while the request is pending, so a second request cannot
        // start from them.
        LoginButton.interactable = false;
        RemoteLoginButton.interactable = false;

        LoginNetworkManager.GetTempTokenByQr(new LoginNetworkManager.QrLoginData
        {
            QrToken = MyQrToken, QrCode = pin,IsHP = false
        }).Then(res =>
        {
            // A reply only counts as success with a non-empty temporary token; a null reply or an
            // empty token is a failed attempt.
            if (res != null && !string.IsNullOrEmpty(res.TempToken))
            {
               GoodLogin(res);
            }
            else
            {
                BadLogin(res);
            }
        }).Fail(error=>
        {
            BadLogin(error);
        });
    }
    void BadLogin(object error)
    {
        
        Debug.LogError("login failed from fail ");
        // Only an HTTP response body is parsed for a server message; any other error, or a body
        // that is not valid JSON, becomes a null reply.
        HTTPResponse response = error as HTTPResponse;
        LoginNetworkManager.QrLoginResponseData res = null;
        try
        {
            res = response != null
                ? JsonConvert.DeserializeObject<LoginNetworkManager.QrLoginResponseData>(response.DataAsText)
                : null;
        }
        catch (System.Exception)
        {
            res = null;
        }
        // The variable is typed as the reply class, so this calls the reply overload, not this
        // method again.
        BadLogin(res);
    }
    void BadLogin(LoginNetworkManager.QrLoginResponseData res)
    {
        Debug.LogError("login failed from Then res.ErrorMessage==" + res?.ErrorMessage);
        ServerErrorMessge = res?.ErrorMessage;
        BadLogin();
    }
    void BadLogin()
    {
        LoginAttempts++;
        // With five allowed, the fifth failure locks input; earlier ones show the remainder, e.g.
        // two failures give "3 attempts left".
        if(LoginAttemptsAllowed == LoginAttempts)
        {
            LockInput();
        }
        else
        {
            ErrorText.text = $"login failed, please try again ({LoginAttemptsAllowed-LoginAttempts} attempts left)";
        }
        if(Loader != null)
        {
            Loader.SetActive(false);
            LoginButton.gameObject.SetActive(true);
        }
        LoginButton.interactable = true;
        RemoteLoginButton.interactable = true;
    }
    private void LockInput()
    {
        // A message from the server takes priority over the generic limit text.
        if (!string.IsNullOrEmpty(ServerErrorMessge))
        {
            ErrorText.text = ServerErrorMessge;
        }
        else
        {
            ErrorText.text = $"you have reached the maximum number of login attempts ({LoginAttemptsAllowed})";
        }

        PinInput.interactable = false;
        PinInputMRTK.interactable = false;

        if (PinInput.TryGetComponent(out BoxCollider box))
        {
            box.enabled = false;
        }
    }
    private void GoodLogin(LoginNetworkManager.QrLoginResponseData res)
    {
        LoginAttempts = 0;
        CurrentLoginQRToken = MyQrToken;
        ApplicationConfig.ApplicationToken = res.TempToken;
        LoginManager.Instance.GetDomains(null);
    }

    /// <summary>
    /// Called based on connect to wifi scanned QR
    /// </summary>
    /// <param name="qr"></param>
    public void SetData(string qr)
    {
        // Only build index 0 takes a new QR token; in any other scene the call only logs.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 0)
        {
            Debug.Log("current scene is not login scene, load login scene", this);
            return;
        }
     
        MyQrToken = qr;
        isXrMainUiLocked.Value = false;
        ResetView();
    }

    /// <summary>
    /// to reset state if app pause after usage 
    /// </summary>
    /// <param name="pauseStatus"></param>
    public void OnApplicationPause(bool pauseStatus)
    {
        // Runs on both pause and resume, because the flag is not checked.
        ResetView();
    }
    #endregion
}
