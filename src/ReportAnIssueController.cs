/*
 * A report panel that collects a subject, a description and an optional media file into one
 * IssueData and raises it through a scriptable event. The panel's visibility follows a shared bool
 * variable, which TogglePanel keeps in step with the panel. For signed-in users, changes to that
 * variable open or close the panel; for guests, any change opens the contact page instead. Opening
 * clears the form. Sending closes the panel and locks the inputs and send button for a 30-second
 * cooldown shown in the button label.
 */
using System.Collections;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SFB;
using UnityEngine;

public class ReportAnIssueController : MonoBehaviour
{
    [Header("Buttons")]
    [SerializeField] private FrontlineButton sendReportButton;
    [SerializeField] private FrontlineButton closeButton;
    [SerializeField] private FrontlineButton attachMediaButton;
    [SerializeField] private FrontlineButton removeAttachedMediaButton;
    [SerializeField] private FrontlineButton helpdeskLinkButton;

    [SerializeField] private FrontlineInputField subjectInputField;
    [SerializeField] private FrontlineInputField descriptionInputField;
    
    [SerializeField] private GameObject mediaRowHolder;
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private RectTransform panelContentHolder;
    
    [SerializeField] private PopupsService popupsService;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isReportAnIssuePanelOpen;
    [SerializeField] private ScriptableEventInvoker<IssueData> onIssueReported;
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;

    private readonly IssueData issueData = new IssueData();
    
    private const long maxFileSizeMB = 10;
    private const int SubjectCharacterLimit = 100;
    private const int DescriptionCharacterLimit = 500;
    private Coroutine sendReportCooldownCoroutine;
    private string defaultTitleText;
    private const string ContactUsLink = "https://vendor.example/contact/";

    private void Awake()
    {
        // Captured before any edit, this initial subject text replaces an emptied subject in
        // OnSubjectChanged.
        defaultTitleText = subjectInputField.text;
        
        InitButtons();
        InitInputFields();
        
        // Forcing the variable to false before subscribing leaves the panel closed at start
        // without triggering a handler.
        isReportAnIssuePanelOpen.Value = false;
        
        TogglePanel(isReportAnIssuePanelOpen.Value);
        ToggleMobileView();
        
        // The guest check is made only once, here; a later change of wasLoggedInAsGuest does not
        // switch handlers.
        if (wasLoggedInAsGuest.Value)
        {
            isReportAnIssuePanelOpen.OnValueChanged += OpenContactUsLink;
        }
        else
        {
            isReportAnIssuePanelOpen.OnValueChanged += TogglePanel;
        }
    }

    private void OnDestroy()
    {
        isReportAnIssuePanelOpen.OnValueChanged -= TogglePanel;
        isReportAnIssuePanelOpen.OnValueChanged -= OpenContactUsLink;
        sendReportCooldownCoroutine = null;
    }

    private void OnCloseClicked()
    {
        TogglePanel(false);
    }

    private void OpenContactUsLink(bool a)
    {
        Application.OpenURL(ContactUsLink);
    }

    private void TogglePanel(bool state)
    {
        contentHolder.SetActive(state);

        // The guard stops a call made from the variable's own change handler from setting the
        // variable again.
        if (isReportAnIssuePanelOpen.Value != state)
        {
            isReportAnIssuePanelOpen.Value = state;
        }
        
        if (state)
        {
            ResetIssueData();
            ResetMediaText();
            ToggleRemoveMediaButtonVisibility(false);
        }
    }

    private void ResetIssueData()
    {
        issueData.Subject = "";
        issueData.Description = "";
        issueData.Media = "";
        // Clearing without notify skips OnSubjectChanged, so Subject stays empty instead of taking
        // defaultTitleText, and the send button stays disabled until both fields get text.
        subjectInputField.SetTextWithoutNotify("");
        descriptionInputField.SetTextWithoutNotify("");
        UpdateSendButtonState();
    }

    private void InitButtons()
    {
        sendReportButton.clicked += OnSendReportClicked;
        closeButton.clicked += OnCloseClicked;
        attachMediaButton.clicked += OnAttachMediaClicked;
        removeAttachedMediaButton.clicked += OnRemoveMediaClicked;
        helpdeskLinkButton.clicked += () => Application.OpenURL("https://helpdesk.vendor.example/");
    }

    private void InitInputFields()
    {
        subjectInputField.SetCharacterLimit(SubjectCharacterLimit);
        descriptionInputField.SetCharacterLimit(DescriptionCharacterLimit);
        
        subjectInputField.onValueChanged += OnSubjectChanged;
        descriptionInputField.onValueChanged += OnDescriptionChanged;
    }

    private void OnSendReportClicked()
    {
        onIssueReported.Invoke(issueData);
        TogglePanel(false);
        
        ToggleUIIntractable(false);
        sendReportButton.textRef.text = "Send feedback (30)";

        // Stopping a running cooldown keeps only one countdown writing to the button label.
        if (sendReportCooldownCoroutine != null)
        {
            StopCoroutine(sendReportCooldownCoroutine);
        }
        
        sendReportCooldownCoroutine = StartCoroutine(SendReportCooldown());
    }

    private IEnumerator SendReportCooldown()
    {
        int cooldownTime = 30;

        while (cooldownTime > 0)
        {
            // The post-decrement shows 30, 29 … 1, one per second, so the controls unlock after
            // about 30 seconds.
            sendReportButton.textRef.text = string.Format("Send feedback ({0})", cooldownTime--);
            yield return new WaitForSeconds(1f);
        }

        ToggleUIIntractable(true);
        sendReportButton.textRef.text = "Send feedback";
    }

    private void ToggleUIIntractable(bool state)
    {
        subjectInputField.interactable = state;
        descriptionInputField.interactable = state;
        sendReportButton.interactable = state;
    }
    

    private void OnAttachMediaClicked()
    {
        var extensions = new[] 
        {
            new ExtensionFilter("Media Files", "jpg", "jpeg", "png", "mp4", "mov", "avi", "wmv", "flv", "mkv", "gif", "webm")
        };
        
        // Multi-select is off; cancelling returns an empty array, which leaves the current
        // attachment as it is.
        var paths = StandaloneFileBrowser.OpenFilePanel("Select Media", "", extensions, false);

        if (paths.Length == 0)
        {
            return;
        }
        
        var selectedFile = paths[0];

        // FileInfo.Length is in bytes; the limit is 10 * 1024 * 1024 = 10,485,760 bytes, computed
        // in long arithmetic because maxFileSizeMB is a long.
        if (new System.IO.FileInfo(selectedFile).Length <= maxFileSizeMB * 1024 * 1024)
        {
            issueData.Media = selectedFile;
            var mediaName = System.IO.Path.GetFileName(issueData.Media);
            attachMediaButton.textRef.text = "Media attached: " + mediaName;
            ToggleRemoveMediaButtonVisibility(true);
        }
        else
        {
            // An oversize pick also drops any file attached earlier.
            issueData.Media = "";
            popupsService.ShowMessage("Upload failed",
                $"The file size exceeds the maximum allowed size of {maxFileSizeMB} MB");
            ToggleRemoveMediaButtonVisibility(false);
        }
    }

    private void OnRemoveMediaClicked()
    {
        issueData.Media = "";
        ResetMediaText();
        ToggleRemoveMediaButtonVisibility(false);
    }

    private void ResetMediaText()
    {
        attachMediaButton.textRef.text = $"Attach Media (Max {maxFileSizeMB} MB)";
    }

    private void ToggleRemoveMediaButtonVisibility(bool state)
    {
        removeAttachedMediaButton.gameObject.SetActive(state);
    }

    private void OnSubjectChanged(string subject)
    {
        // An emptied subject falls back to defaultTitleText, so a description alone keeps the send
        // button enabled whenever that text is not blank.
        if (subject == "")
        {
            subject = defaultTitleText;
        }
        issueData.Subject = subject;
        UpdateSendButtonState();
    }

    private void OnDescriptionChanged(string description)
    {
        issueData.Description = description;
        UpdateSendButtonState();
    }

    private void UpdateSendButtonState()
    {
        // A subject or description that is only whitespace counts as empty.
        var valid = !string.IsNullOrWhiteSpace(issueData.Subject) && !string.IsNullOrWhiteSpace(issueData.Description);
        sendReportButton.interactable = valid;
    }

    private void ToggleMobileView()
    {
        // Mobile builds hide the media row; small mobile builds also drop the panel's corner
        // radius and expand its rect.
        if (ApplicationConfig.IsMobile())
        {
            mediaRowHolder.SetActive(false);
        }
        
        if (ApplicationConfig.IsSmallMobile())
        {
            panelContentHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
            panelContentHolder.GetComponent<RectTransform>().ExpandRectTransform(false);
        }
    }
}
