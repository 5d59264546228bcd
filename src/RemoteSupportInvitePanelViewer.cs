/*
 * Drives the remote-support invite panel, whose visibility follows a shared boolean variable. The
 * close button, Escape and the end-call event all set it false, and its change handler shows or
 * hides the panel. Two toggles switch between a workspace-users view and a call-device view.
 * Calling strips underscores, requires exactly nine digits, raises the call event, and shows a
 * stop button in place of the call button while the meeting manager reports a call.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Tools;

public class RemoteSupportInvitePanelViewer : MonoBehaviour
{
    [Header("Add Users Popup"), SerializeField] private GameObject panelHolder;
    [SerializeField] private FrontlineButton closePanelButton;
    [SerializeField] private FrontlineInputField deviceNumberInputField;
    [SerializeField] private FrontlineButton callButton;
    [SerializeField] private FrontlineButton stopCallButton;
    [SerializeField] private FrontlineImage stopCallButtonImage;
    [SerializeField] private FrontlineButton workspaceUsersToggle;
    [SerializeField] private FrontlineButton callDeviceToggle;

    [Header("Panel Workspace users"), SerializeField] private GameObject panelWorkspaceUsers;
    [Header("Panel Call Device"), SerializeField] private GameObject panelCallDevice;

    [SerializeField] private ScriptableEventListener endRemoteSupportCallEvent;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportInvitePanelOpen;
    [SerializeField] private ScriptableEventInvoker<string> callDeviceEvent;
    [SerializeField] private ScriptableEventInvoker stopCallingAnotherDeviceEvent;

    private SupportARMeetingManager manager => SupportARMeetingManager.Instance;
    private const int DEVICE_ID_LENGTH = 9;
    private void Awake()
    {
        closePanelButton.clicked += () =>
        {
            isRemoteSupportInvitePanelOpen.Value = false;
        };
        callButton.clicked += () =>
        {
            CallDevice(deviceNumberInputField.text);
        };
        deviceNumberInputField.onValueChanged += OnDeviceNumberInputFieldValueChanged;
        deviceNumberInputField.onSubmit.AddListener(CallDevice);
        stopCallButton.clicked += () =>
        {
            stopCallingAnotherDeviceEvent?.Invoke();
        };
        workspaceUsersToggle.onValueChanged += OpenWorkspaceUsersPanel;
        callDeviceToggle.onValueChanged += OpenCallDevicePanel;


        // Runs the length check once with an empty value, so the call button starts
        // non-interactable.
        OnDeviceNumberInputFieldValueChanged("");
        InitEvents();
        ToggleMobileView();
        // Set without notify so the value starts false, then visibility is applied directly.
        isRemoteSupportInvitePanelOpen.SetWithoutNotify(false);
        TogglePanelVisibility(isRemoteSupportInvitePanelOpen.Value);
        // Workspace users is the default view; both open methods leave exactly one of the two
        // views active.
        OpenWorkspaceUsersPanel(true);
    }

    private void OpenCallDevicePanel(bool state)
    {
        panelCallDevice.SetActive(state);
        panelWorkspaceUsers.SetActive(!state);
        if (state) deviceNumberInputField.Select();
    }

    private void OpenWorkspaceUsersPanel(bool state)
    {
        panelWorkspaceUsers.SetActive(state);
        panelCallDevice.SetActive(!state);
    }

    private void InitEvents()
    {
        endRemoteSupportCallEvent += ClosePanel;
        isRemoteSupportInvitePanelOpen.OnValueChanged += TogglePanelVisibility;
    }

    private void OnDestroy()
    {
        endRemoteSupportCallEvent -= ClosePanel;
        isRemoteSupportInvitePanelOpen.OnValueChanged -= TogglePanelVisibility;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && isRemoteSupportInvitePanelOpen.Value)
        {
            isRemoteSupportInvitePanelOpen.Value = false;
        }
    }

    private void CallDevice(string value)
    {
        // Underscores are dropped before validation: "123_456_789" becomes "123456789", which is
        // nine digits and passes.
        var deviceId = value.Replace("_", "");
        if (!IsValidDeviceId(deviceId))
        {
            MaterialUI.ToastManager.ShowInstantly("Please enter a valid device ID", 2);
            return;
        }

        // The null-conditional skips the invoke if no invoker is assigned, but the animation and
        // toast still run.
        callDeviceEvent?.Invoke(deviceId);
        StartCoroutine(CallDeviceAnimation());
        callButton.transform.DOPunchScale(Vector3.one * 0.2f, 0.1f, 10)
                .SetEase(Ease.InOutElastic);
        MaterialUI.ToastManager.ShowInstantly("Calling device " + deviceId, 2);
    }

    private IEnumerator CallDeviceAnimation()
    {
        callButton.gameObject.SetActive(false);
        stopCallButton.gameObject.SetActive(true);
        // Polled once per frame; the buttons swap back only when the manager no longer reports a
        // call.
        while (manager.IsCallingADevice())
        {
            yield return null;
        }

        callButton.gameObject.SetActive(true);
        stopCallButton.gameObject.SetActive(false);
    }

    private void ClosePanel()
    {
        isRemoteSupportInvitePanelOpen.Value = false;
    }

    private void TogglePanelVisibility(bool state)
    {
        panelHolder.SetActive(state);
    }

    private void ToggleMobileView()
    {
        if (ApplicationConfig.IsSmallMobile())
        {
            // On small mobile screens the panel is expanded and given the big corner radius.
            panelHolder.GetComponent<RectTransform>().ExpandRectTransform(false);
            panelHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.Big;
        }
    }

    private bool IsValidDeviceId(string deviceId)
    {
        if (deviceId.Length == DEVICE_ID_LENGTH)
        {
            // Only the ASCII characters 0 to 9 pass, unlike char.IsDigit, which also accepts other
            // Unicode digits.
            return deviceId.All(c => c >= '0' && c <= '9');
        }
        return false;
    }

    private void OnDeviceNumberInputFieldValueChanged(string value)
    {
        // The button follows the raw length, underscores included, while CallDevice validates
        // after stripping them.
        callButton.interactable = value.Length == DEVICE_ID_LENGTH;
        if (value.Length > DEVICE_ID_LENGTH)
        {
            // Longer input is cut to the first nine characters, so "1234567890" becomes
            // "123456789".
            deviceNumberInputField.text = value.Substring(0, DEVICE_ID_LENGTH);
        }
    }
}
