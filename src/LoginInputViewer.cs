/*
 * Drives one login input field that serves both the email and the password step, chosen by the
 * ContentType passed to Draw. Draw resets the title, placeholder, text and mode without raising
 * change events, and shows the password extras only in password mode. Typed and submitted values
 * go to the email or password callbacks according to the current mode, and a toggle unmasks the
 * password by swapping the field's content type.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

[Serializable]
public class LoginInputData
{
    public string InputFieldTitle;
    public string InputFieldText = "";
    public string InputFieldPlaceholder;
    public TMP_InputField.ContentType ContentType;
}

public class LoginInputEvents
{
    public Action<string> OnEmailChanged;
    public Action<string> OnEmailSubmitted;
    public Action<string> OnPasswordChanged;
    public Action<string> OnPasswordSubmitted;
    public Action OnReturnToEmailClicked;
    public Action OnForgotPasswordClicked;
}

public class LoginInputViewer : Viewer<LoginInputData, LoginInputEvents>
{
    [SerializeField] private FrontlineText title;
    [SerializeField] private FrontlineInputField inputField;
    [SerializeField] private FrontlineIcon inputFieldIcon;
    [SerializeField] private FrontlineButton showPasswordToggle;
    [SerializeField] private FrontlineButton forgotPasswordButton;
    [SerializeField] private FrontlineButton returnToEmailButton;
    
    /// <summary>
    /// Set only by Draw; the show-password toggle changes the field's content type but not this
    /// flag, so values keep going to the password callbacks while the password is visible.
    /// </summary>
    private bool isTypingPassword = false;

    private void Start()
    {
        showPasswordToggle.onValueChanged += TogglePasswordVisibility;
    }

    public override void Draw(LoginInputData data)
    {
        title.text = data.InputFieldTitle;
        ((FrontlineText)inputField.placeholder).text = data.InputFieldPlaceholder;
        // Sets the text without raising onValueChanged, so a redraw does not report a change to
        // the email or password callbacks.
        inputField.SetTextWithoutNotify(data.InputFieldText);
        inputField.contentType = data.ContentType;
        isTypingPassword = data.ContentType == TMP_InputField.ContentType.Password;
        
        showPasswordToggle.gameObject.SetActive(isTypingPassword);
        forgotPasswordButton.gameObject.SetActive(isTypingPassword);
        returnToEmailButton.gameObject.SetActive(isTypingPassword);

        // Resets the toggle to off without calling TogglePasswordVisibility; the content type set
        // above already masks the text in password mode.
        showPasswordToggle.SetIsOnWithoutNotify(false);
        // Redraws the label so the new content type applies to the text already in the field.
        inputField.ForceLabelUpdate();
        
        inputFieldIcon.Icon = isTypingPassword ? AppIcons.Type.LockClosed : AppIcons.Type.User;
        inputFieldIcon.ApplyStyle();
    }

    public void FocusOnInputField()
    {
        inputField.Select();
        inputField.ActivateInputField();
    }

    protected override void InitEvents()
    {
        inputField.onValueChanged += (val) =>
        {
            if (isTypingPassword)
            {
                events.OnPasswordChanged?.Invoke(val);
            }
            else
            {
                events.OnEmailChanged?.Invoke(val);
            }
        };
        
        inputField.onSubmit.AddListener( (val) =>
        {
            if (isTypingPassword)
            {
                events.OnPasswordSubmitted?.Invoke(val);
            }
            else
            {
                events.OnEmailSubmitted?.Invoke(val);
            }
        });
        forgotPasswordButton.clicked += () => { events.OnForgotPasswordClicked?.Invoke(); };
        returnToEmailButton.clicked += () => { events.OnReturnToEmailClicked?.Invoke(); };
    }

    /// <summary>
    /// Standard shows the characters and Password masks them; each switch is followed by
    /// ForceLabelUpdate so the visible text re-renders.
    /// </summary>
    private void TogglePasswordVisibility(bool isOn)
    {
        if (isOn)
        {
            ShowPassword();
        }
        else
        {
            HidePassword();
        }
    }
    
    
    private void ShowPassword()
    {
        inputField.contentType = TMP_InputField.ContentType.Standard;
        inputField.ForceLabelUpdate();
    }

    private void HidePassword()
    {
        inputField.contentType = TMP_InputField.ContentType.Password;
        inputField.ForceLabelUpdate();
    }
}
