/*
 * Runs the registration form: the register button stays enabled only while the password meets the
 * strength rules and both password fields match, and Enter in several fields submits like the
 * button. Register checks required fields, email and passwords, then creates a pending user and
 * opens the email verification page on success. The filled registerUser is kept so doFinalRegister
 * can later send it with the chosen domain, and a successful registration hands off to
 * LoginManager to store credentials and finish login.
 */
using SELVEVIK.Data;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using uPromise;
using SELVEVIK.Static;
using SELVEVIK.Tools;

public class RegisteManager : MonoBehaviour
{
    public TMP_InputField RegisterPassword;
    public TMP_InputField RegisterRerypePassword;
    public TMP_InputField RegisterName;
    public TMP_InputField RegisterLast;
    public TMP_InputField RegisterEmail;
    public TMP_InputField RegisterPhone;
    public TMP_InputField RegisterCompan;
    public TMP_InputField RegisterFax;
    public TextMeshProUGUI passwordErrMsg;
    public TextMeshProUGUI retypePasswordErrMsg;
    public UnityEvent OnUserRegisteredEvent;
    public List<TMP_InputField> RegisterValidationTMP_InputFields;

    public MaterialUI.ScreenView screenView;
    public Color RegulerColor = Color.white;
    public Color MissingColor;
    public FrontlineButton RegisterButton;

    public VerifyMailScreen verifyMailScreen;

    public bool isInRegisterState = false;
    
    public LoginManager loginManager;


    /// <summary>
    /// Filled by Register and completed by doFinalRegister, so Register must run first for names,
    /// email and password to be set.
    /// </summary>
    public LoginNetworkManager.RegisterData registerUser = new LoginNetworkManager.RegisterData();

    // Start is called before the first frame update
    void Start()
    {
        // Running the check before any typing disables the button, since an empty password fails
        // the strength rules.
        ValidateInput();
        InitEvents();
    }


    private void InitEvents()
	{
        // The password field gets two change listeners: this one updates the error messages and
        // the one added below re-evaluates the button.
        RegisterPassword.onValueChanged.AddListener((string value) => {
        onPasswordFieldChange(value);
    });

        // Pressing Enter in any of these fields submits; the isInRegisterState check in Register
        // stops repeated submits while a request is pending.
        RegisterPassword.onSubmit.AddListener((string value) => {
        Register();
    });

        RegisterRerypePassword.onValueChanged.AddListener((string value) => {
        OnInputChanged();
    });
        RegisterPassword.onValueChanged.AddListener((string value) => {
        OnInputChanged();
    });

        RegisterRerypePassword.onValueChanged.AddListener((string value) => {
        OnRetypePasswordFiledChanged();
    });

        RegisterRerypePassword.onSubmit.AddListener((string value) => {
        Register();
    });


        RegisterEmail.onSubmit.AddListener((string value) => {
        Register();
    });

        RegisterName.onSubmit.AddListener((string value) => {
        Register();
    });

        RegisterLast.onSubmit.AddListener((string value) => {
        Register();
    });
}

    private void RemoveAllListeners()
    {
   
        // Assigning new event objects drops every change listener on these two fields, including
        // those added by InitEvents; submit listeners stay in place.
        RegisterPassword.onValueChanged = new TMP_InputField.OnChangeEvent();
        RegisterRerypePassword.onValueChanged = new TMP_InputField.OnChangeEvent();
    }
    #region Register

    public void OnInputChanged()
    {
        ValidateInput();
    }

    private void ValidateInput()
    {
        var isValid = IsValidPassword() && IsValidRetypePassword();
        ToggleRegisterButton(isValid);
    }

    private void ToggleRegisterButton(bool enable)
    {
        RegisterButton.interactable = enable;
    }

    private bool IsValidRetypePassword()
    {
        return RegisterRerypePassword.text == RegisterPassword.text;

    }


    /// <summary>
    /// With no argument the password field's current text is checked; each pattern needs one match
    /// anywhere, so "Abcdefg1" passes while "abcdefg1" fails for lacking an uppercase letter.
    /// </summary>
    private bool IsValidPassword(string s = null)
    {
        if (s == null)
        {
            s = RegisterPassword.text;
        }
        bool hasLowerCase = Regex.IsMatch(s, "[a-z]+");
        bool hasUpperCase = Regex.IsMatch(s, "[A-Z]+");
        bool hasNumber = Regex.IsMatch(s, "[0-9]+");
        bool hasMinimum8Chars = Regex.IsMatch(s, ".{8,}");

        var isValid = hasLowerCase && hasUpperCase && hasNumber && hasMinimum8Chars;
        return isValid;
    }

    public bool ValidateLoginDetails(List<TMP_InputField> TMP_InputFields)
    {
        bool isValid = true;
        // Every field is visited even after a failure so all empty fields get the missing colour
        // at once, and filled ones return to the regular colour.
        foreach (var tmpInputField in TMP_InputFields)
        {
            if (string.IsNullOrEmpty(tmpInputField.text))
            {
                tmpInputField.GetComponent<TMP_InputField>().textComponent.color = MissingColor;
                isValid = false;
            }
            else
            {
                tmpInputField.GetComponent<TMP_InputField>().textComponent.color = RegulerColor;
            }
        }
        return isValid;
    }

    private void onCreatePendingUserFinished()
    {
        verifyMailScreen.onOpen();
        LoginPagesManager.instance.LoadPage(LoginPagesManager.PAGE.EMAIL_VERIFY);
    }

   

    public void Register()
    {
        if (isInRegisterState == true)
        {
            return;
        }

        // Checks run in order, required fields, email format, password strength, then matching,
        // and only the first failure is shown as a toast.
        if (!ValidateLoginDetails(RegisterValidationTMP_InputFields))
        {
            MaterialUI.ToastManager.Show("Please Fill All Required Elements", null);
            return;
        }

        if (!Functions.IsEmailValid(RegisterEmail.text))
        {
            MaterialUI.ToastManager.Show($"Email Not Valid", null);
            return;
        }

        if (!IsValidPassword())
        {
            MaterialUI.ToastManager.Show(passwordErrMsg.text, null);
            return;

        }
        else if (!IsValidRetypePassword())
        {
            // A mismatch tints the backgrounds of both password fields, unlike the text colour
            // used for empty fields.
            RegisterPassword.GetComponent<Image>().color = MissingColor;
            RegisterRerypePassword.GetComponent<Image>().color = MissingColor;
            MaterialUI.ToastManager.Show(retypePasswordErrMsg.text, null);
            return;
        }

        if (RegisterButton)
			RegisterButton.interactable = false;

		// Set before the request so further submits return early; Finally clears it and re-enables
		// the button whether the request succeeded or failed.
		isInRegisterState = true;

        registerUser.firstName = RegisterName.text;
        registerUser.lastName = RegisterLast.text;
        // The email is lowercased before it is stored and sent; the device type is kept on
        // registerUser but not sent with the pending user.
        registerUser.email = RegisterEmail.text.ToLower();
        registerUser.password = RegisterPassword.text;
        registerUser.deviceType = ApplicationConfig.getDeviceType();
        LoginNetworkManager.CreatePendingUser(new LoginNetworkManager.PendingUserData()
        {
            firstName = registerUser.firstName,
            lastName = registerUser.lastName,
            email = registerUser.email,
            password = registerUser.password
        }).Then(res =>
            {
                onCreatePendingUserFinished();
            })
            .Fail(res =>
            {
                Debug.LogError("Create Pending User Failed");
                MaterialUI.ToastManager.Show("Register failed", null);
                if (RegisterButton)
                    RegisterButton.interactable = true;
            })
            .Finally(() =>
            {
                isInRegisterState = false;
                if (RegisterButton)
                    RegisterButton.interactable = true;
            });
    }

    /// <summary>
    /// Sends the stored registration with the given domain; a response without IsSuccess and a
    /// failed request both go to OnRegisterFail, and the optional action runs afterwards in every
    /// case.
    /// </summary>
    public void doFinalRegister(string domain, bool isNew, UnityAction action = null)
    {
        registerUser.domain = domain;
        registerUser.isNewDomain = isNew;
        LoginNetworkManager.Register(registerUser)
            .Then(res =>
            {
                if (res.IsSuccess)
                {
                    OnUserRegisteredEvent.Invoke();
                    onRegisterFinished();
                }
                else
                {
                    OnRegisterFail(res);
                }
            })
            .Fail(res => OnRegisterFail((BestHTTP.HTTPResponse)res))
            .Finally(() =>
            {
                action?.Invoke();
            });
    }

    private void OnRegisterFail(BestHTTP.HTTPResponse res)
    {
        // 531 means the user exists, 403 means the workspace awaits approval and returns to the
        // login page, and any other code such as 500 shows "Failed to Register, Please try again
        // later (500)".
        if (res.StatusCode == 531) // User exists
        {
            MaterialUI.ToastManager.Show("User already exists", null);
        }
        else if (res.StatusCode == 403)
        {
            MaterialUI.ToastManager.Show("Your workspace is now pending approval", null);
            LoginPagesManager.instance.LoadLoginPage();
        }
        else
        {
            MaterialUI.ToastManager.Show($"Failed to Register, Please try again later ({res.StatusCode})", null);
        }
    }

    #endregion

    private void onRegisterFinished()
    {
        // Login details are stored before the login finishes, which switches scenes to the workspace.
        loginManager.storeLoginDetails();
        loginManager.onLoginFinished();
        Debug.Log("FINISHED");
    }



    public void onPasswordFieldChange(string pass)
    {
        // The new text is passed in because it is the value being validated; the retype check
        // reads both fields directly.
        passwordErrMsg.gameObject.SetActive(!IsValidPassword(pass));
        retypePasswordErrMsg.gameObject.SetActive(!IsValidRetypePassword());
    }

    public void OnRetypePasswordFiledChanged()
    {
        retypePasswordErrMsg.gameObject.SetActive(!IsValidRetypePassword());

    }
}
