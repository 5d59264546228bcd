/*
 * Backs a form for creating or editing an immersive room by keeping each control in step with a
 * shared ScriptableVariable in both directions. A user edit writes the variable. A variable change
 * re-renders its control through a SetWithoutNotify-style call, so the two sides never echo back
 * and forth. Awake wires every listener. In standalone mode (isImmersiveRoomOpen false), Start
 * closes the panel, and ToggleVisibility reopens it and calls Draw to copy every stored value into
 * the UI. Inside a room, OnCategoryOpen calls Draw instead. Meeting times are stored in UTC and
 * shown in local time. Save fires either the create event or the update event, with no payload.
 * The thumbnail can come from a picked file, the selected environment or the digital twin, and
 * lastThumbnailSource decides which of these may overwrite it.
 */
using Frontline.Data;
using Teldazo.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.KnowledgeBase;
using SELVEVIK.Data.Procedures;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using Microsoft.MixedReality.Toolkit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    /// <summary>
    /// 沉浸式房间设置面板管理器
    /// </summary>
    public class ImmersiveRoomSettingsPanelViewer : SettingsCategory
    {
        /// <summary>
        /// Root of the standalone panel. ToggleVisibility shows and hides it, its RectTransform is
        /// measured for width tracking, and SetUIWidth adjusts its VerticalLayoutGroup padding.
        /// </summary>
        [Header("Panels")]
        [SerializeField]
        private GameObject panelHolder;

        /// <summary>
        /// Shown and hidden by the invited-users toggle. It may be left unassigned, because
        /// OnSelectInvitedUsersClicked checks it first.
        /// </summary>
        [SerializeField]
        private GameObject selectInvitedUsersHolder;

        [Header("UI")]
        [SerializeField]
        private FrontlineText settingsTitleText;

        [SerializeField]
        private FrontlineButton cancelButton;

        [SerializeField]
        private FrontlineButton saveButton;

        [SerializeField]
        private FrontlineInputField roomNameInputField;

        [SerializeField]
        private FrontlineInputField roomDescriptionInputField;

        [SerializeField]
        private FrontlineInputField roomPasswordInputField;

        /// <summary>
        /// Parent of the password field. It is visible only while the require-password toggle is
        /// on.
        /// </summary>
        [SerializeField]
        private GameObject roomPasswordHolder;

        /// <summary>
        /// Opens the image picker in both modes. When no thumbnail is set, its label reads "Upload
        /// thumbnail"; otherwise the label is empty so the preview shows through.
        /// </summary>
        [SerializeField]
        private FrontlineButton thumbnailButton;

        [SerializeField]
        private FrontlineButton removeThumbnailButton;

        /// <summary>
        /// Wired only in standalone mode. Outside a room it and thumbnailButton run the same upload
        /// handler.
        /// </summary>
        [SerializeField]
        private FrontlineButton uploadThumbnailButton;

        [SerializeField]
        private FrontlineCustomImage thumbnailPreviewImage;

        /// <summary>
        /// Never typed into directly. Selecting it opens the date popup, and the chosen day is
        /// combined with the stored time of day.
        /// </summary>
        [SerializeField]
        private FrontlineInputField startDateInputField;

        [SerializeField]
        private FrontlineInputField endDateInputField;

        /// <summary>
        /// Holds 48 half-hour options plus free typing. Typed text is reformatted on each change
        /// and committed only when editing finishes.
        /// </summary>
        [SerializeField]
        private DropdownInputField startTimeDropdown;

        [SerializeField]
        private DropdownInputField endTimeDropdown;

        /// <summary>
        /// Filled by SetMeetingDurationText, and left blank when the end is before the start.
        /// </summary>
        [SerializeField]
        private FrontlineText durationText;

        [SerializeField]
        private FrontlineButton selectInvitedUsersButton;

        [SerializeField]
        private FrontlineButton selectEnvironmentButton;

        [SerializeField]
        private FrontlineButton deleteSelectedEnvironmentButton;

        [SerializeField]
        private FrontlineButton selectDigitalTwinButton;

        [SerializeField]
        private FrontlineButton deleteSelectedDigitalTwinButton;

        /// <summary>
        /// Its option index equals the position of the name in
        /// Enum.GetNames(ImmersiveRoomAdmissionType), which is the int that requireAdmission
        /// stores.
        /// </summary>
        [SerializeField]
        private FrontlineDropdown requireAdmissionDropdown;

        /// <summary>
        /// Two listeners are attached to it, in InitButtons and in InitHostPermissions. Both write
        /// isRoomRestrictedAccess.
        /// </summary>
        [SerializeField]
        private FrontlineButton restrictedAccessButton;

        [SerializeField]
        private FrontlineButton publicRoomButton;

        /// <summary>
        /// Draw copies roomLink into it, and the copy button reads this text, not the variable.
        /// </summary>
        [SerializeField]
        private FrontlineText shareLinkText;

        [SerializeField]
        private FrontlineButton copyLinkTextButton;

        [SerializeField]
        private FrontlineButton requirePasswordButton;

        /// <summary>
        /// Mirrors roomHasEndDate and shows or hides endTimePanelHolder. The end fields are filled
        /// only while that holder is active.
        /// </summary>
        [SerializeField]
        private FrontlineButton hasEndDateButton;

        [SerializeField]
        private GameObject endTimePanelHolder;

        [Header("Host Permissions Buttons")]
        [SerializeField]
        private FrontlineButton allowAddMediaButton;

        [SerializeField]
        private FrontlineButton allowEditMediaButton;

        [SerializeField]
        private FrontlineButton allowChatButton;

        [SerializeField]
        private FrontlineButton allowShowPointer;

        [SerializeField]
        private FrontlineButton allowInvitations;

        [SerializeField]
        private FrontlineButton disableParticipantsMicrophonesButton;

        [SerializeField]
        private FrontlineButton forceParticipantsViewButton;

        /// <summary>
        /// On mobile, its HorizontalLayoutGroup is replaced with a vertical one carrying the same
        /// padding and spacing.
        /// </summary>
        [Header("UI For Mobile")]
        [SerializeField]
        private GameObject roomDetailsLayout;

        [Header("Panel Data")]
        [SerializeField]
        private ScriptableVariable<bool> isImmersiveRoomSettingsPanelOpen;

        /// <summary>
        /// Selects the title, the save label and which event Save fires. When Draw finds no
        /// environment selected, it also makes Draw pick the first one.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<bool> isCreatingImmersiveRoom;


        [Header("Room Data")]
        [SerializeField]
        private ScriptableVariable<bool> isImmersiveRoomOpen;

        /// <summary>
        /// User ids only. OnUserSelected replaces the list instead of adding to it, so the change
        /// reaches listeners.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<List<string>> invitedUsers;

        [SerializeField]
        private ScriptableVariable<EnvironmentThumbnailData> selectedEnvironmentData;

        /// <summary>
        /// Derived from the selected environment's AssetGUID, and null when no environment is
        /// selected.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<string> selectedEnvironmentAddress;

        [SerializeField]
        private ScriptableVariable<KnowledgeBaseItemShortData> selectedDigitalTwin;

        [SerializeField]
        private ScriptableVariable<ProjectShortData> selectedProject;

        [SerializeField]
        private ScriptableVariable<bool> isRoomPublic;

        [SerializeField]
        private ScriptableVariable<bool> isSelectDigitalTwinPanelOpen;

        [SerializeField]
        private ScriptableVariable<bool> isSelectEnvironmentsPanelOpen;

        [SerializeField]
        private ScriptableVariable<bool> isSelectInvitedUsersPanelOpen;

        [SerializeField]
        private ScriptableVariable<bool> roomHasEndDate;

        [SerializeField]
        private ScriptableVariable<int> requireAdmission;

        [SerializeField]
        private ScriptableVariable<string> roomName;

        [SerializeField]
        private ScriptableVariable<string> roomDescription;

        [SerializeField]
        private ScriptableVariable<string> roomPassword;

        /// <summary>
        /// The texture shown in the preview. Picking a file, choosing an environment or choosing a
        /// digital twin sets it, and closing the panel clears it.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<Texture> roomThumbnail;

        /// <summary>
        /// Kept in UTC. Writers call ToUniversalTime before storing, and every text setter calls
        /// ToLocalTime before formatting.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<DateTime> meetingStartDate;

        [SerializeField]
        private ScriptableVariable<DateTime> meetingEndDate;

        /// <summary>
        /// Written only when the end is not before the start, as whole minutes truncated from
        /// TotalMinutes.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<int> meetingDurationInMinutes;

        [SerializeField]
        private ScriptableVariable<string> roomLink;

        /// <summary>
        /// Set to the digital twin's image URL when that image is used.
        /// UpdateRoomThumbnailFromEnvironment compares it with the environments' image URLs.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<string> immersiveRoomThumbnailUrl;

        /// <summary>
        /// Set to the picked file's path after the image decodes. Closing the panel empties it.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<string> immersiveRoomLocalThumbnailPath;

        /// <summary>
        /// Its first entry becomes the default environment when a new room is drawn without one.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<List<EnvironmentThumbnailData>> environmentThumbnails;

        [Header("Host Permissions Data")]
        [SerializeField]
        private ScriptableVariable<bool> isChatAllowed;

        [SerializeField]
        private ScriptableVariable<bool> isAddMediaAllowed;

        [SerializeField]
        private ScriptableVariable<bool> isEditMediaAllowed;

        [SerializeField]
        private ScriptableVariable<bool> isPointerAllowed;

        [SerializeField]
        private ScriptableVariable<bool> isInvitationsAllowed;

        [SerializeField]
        private ScriptableVariable<bool> isMicrophonesDisabled;

        [SerializeField]
        private ScriptableVariable<bool> isForceParticipantsView;

        [SerializeField]
        private ScriptableVariable<bool> isRoomRestrictedAccess;

        [Header("Events")]
        [SerializeField]
        private ScriptableEventInvoker createImmersiveRoomEvent;

        [SerializeField]
        private ScriptableEventInvoker updateImmersiveRoomEvent;

        /// <summary>
        /// The panel only invokes this. The preview changes when roomThumbnail itself changes.
        /// </summary>
        [SerializeField]
        private ScriptableEventInvoker immersiveRoomRemoveThumbnailEvent;

        /// <summary>
        /// The payload is the message shown as a toast. The handler also drops the last character
        /// of the name field.
        /// </summary>
        [SerializeField]
        private ScriptableEventListener<string> wrongImmersiveRoomNameEvent;

        [SerializeField]
        private ScriptableEventListener<string> wrongImmersiveRoomDescriptionEvent;

        /// <summary>
        /// Fetched only in standalone mode. It stays null in a room, which makes
        /// HandlePanelWidthChanged return at once.
        /// </summary>
        private RectTransform rectTransform;

        /// <summary>
        /// Last width that was laid out. It starts at 0, so the first frame with a real width
        /// triggers SetUIWidth.
        /// </summary>
        private float panelWidth = 0f;

        /// <summary>
        /// The order matters. Dropdown options must exist before anything indexes them. Permission
        /// toggles get their stored states silently before their listeners are added. Variable
        /// listeners are added last, once every control is ready to be rendered.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (!isImmersiveRoomOpen.Value && panelHolder)
            {
                panelHolder.TryGetComponent(out rectTransform);
            }

            // Must run first, because SetRequireAdmissionDropdown later indexes the enum names
            // against these options.
            InitRequiredAdmissionDropdown();
            InitInputFields();
            InitButtons();
            InitTimeDropdowns();
            SetImmersiveRoomButtons();
            InitHostPermissions();
            InitEvents();

            // On mobile, standalone mode also deactivates this whole GameObject. Start will not
            // run until it is activated.
            if (ApplicationConfig.IsMobile())
            {
                SetMobileView();
            }
            // Padding is applied once here. Later, Update reapplies it when the measured width
            // moves by 0.1 or more.
            if (!isImmersiveRoomOpen.Value)
            {
                SetUIWidth();
            }
        }

        /// <summary>
        /// Standalone mode begins closed. ToggleVisibility(false) also resets the sub-panel flags
        /// and the thumbnail state.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (!isImmersiveRoomOpen.Value)
            {
                ToggleVisibility(false);
            }
        }

        /// <summary>
        /// Width is polled every frame. Only a real change does work, because
        /// HandlePanelWidthChanged compares against panelWidth.
        /// </summary>
        private void Update()
        {
            if (!isImmersiveRoomOpen.Value)
            {
                HandlePanelWidthChanged();
            }
        }

        /// <summary>
        /// 处理沉浸式房间面板大小改变事件
        /// </summary>
        private void HandlePanelWidthChanged()
        {
            if (!rectTransform)
            {
                return;
            }

            float rectWidth = rectTransform.rect.width;

            // A change from 1280 to 1280.05 is ignored. A change from 1280 to 1100 stores 1100 and
            // recomputes the padding.
            if (Math.Abs(panelWidth - rectWidth) < 0.1f)
            {
                return;
            }

            panelWidth = rectWidth;
            SetUIWidth();
        }

        #region Init

        /// <summary>
        /// 初始化按钮监听
        /// </summary>
        private void InitButtons()
        {
            // Cancel, save, environment, digital-twin and upload controls exist only in standalone
            // mode. Inside a room only the shared controls below are wired.
            if (!isImmersiveRoomOpen.Value)
            {
                // Closing goes through the variable, so ToggleVisibility(false) runs and resets
                // the sub-panels and the thumbnail.
                cancelButton.clicked += () => isImmersiveRoomSettingsPanelOpen.Value = false;
                saveButton.clicked += UpdateImmersiveRoom;

                selectEnvironmentButton.onValueChanged += OnSelectEnvironmentClicked;
                selectDigitalTwinButton.onValueChanged += OnSelectDigitalTwinClicked;

                // Setting null runs the variable listeners, which reset the button texts and hide
                // the delete buttons.
                deleteSelectedDigitalTwinButton.clicked += () => selectedDigitalTwin.Value = null;
                deleteSelectedEnvironmentButton.clicked += () => selectedEnvironmentData.Value = null;

                uploadThumbnailButton.clicked += OnThumbnailUploaded;
            }

            copyLinkTextButton.clicked += OnCopyLinkTextButtonClicked;
            restrictedAccessButton.onValueChanged += SetRestrictedAccessState;

            publicRoomButton.onValueChanged += OnPublicRoomButtonClicked;

            thumbnailButton.clicked += OnThumbnailUploaded;

            // The event invoker is subscribed directly, so clicking simply fires it.
            removeThumbnailButton.clicked += immersiveRoomRemoveThumbnailEvent.Invoke;

            selectInvitedUsersButton.onValueChanged += OnSelectInvitedUsersClicked;

            requirePasswordButton.onValueChanged += SetPasswordInputFieldVisibility;

            // The dropdown exposes a UnityEvent, so AddListener is used here instead of +=.
            requireAdmissionDropdown.onValueChanged.AddListener(OnRequireAdmissionDropdownValueChanged);

            hasEndDateButton.onValueChanged += OnHasEndDateClicked;
        }

        /// <summary>
        /// 初始化输入框监听
        /// </summary>
        private void InitInputFields()
        {
            // Every keystroke is copied straight into the shared variable.
            roomNameInputField.onValueChanged += (value) => roomName.Value = value;
            roomDescriptionInputField.onValueChanged += (value) => roomDescription.Value = value;
            roomPasswordInputField.onValueChanged += (value) => roomPassword.Value = value;

            // The selected text is ignored. Selecting the field only opens the date popup.
            startDateInputField.onSelect.AddListener((date) => EditMeetingStartDate());
            endDateInputField.onSelect.AddListener((date) => EditMeetingEndDate());
        }

        /// <summary>
        /// 初始化时间下拉框
        /// </summary>
        private void InitTimeDropdowns()
        {
            // Both lists read "00:00", "00:30" and so on up to "23:30". Typing is reformatted
            // live, and the time is stored only when editing finishes.
            SetHoursOption(startTimeDropdown);
            SetHoursOption(endTimeDropdown);

            startTimeDropdown.OnValueChanged += CorrectTimeFormat(startTimeDropdown);
            startTimeDropdown.OnFinishedEditing += SetMeetingStartTime;
            endTimeDropdown.OnValueChanged += CorrectTimeFormat(endTimeDropdown);
            endTimeDropdown.OnFinishedEditing += SetMeetingEndTime;
        }

        /// <summary>
        /// 设置会议开始时间
        /// </summary>
        /// <param name="timeString">时间字符串</param>
        private void SetMeetingStartTime(string timeString)
        {
            // The stored start keeps its local calendar day and takes the new time of day. For a
            // start at 14:00 local, "9:30" gives 09:30 local on the same day, converted to UTC
            // before storing.
            DateTime date = TimeStringToLocalDate(timeString, meetingStartDate.Value);
            meetingStartDate.Value = date.ToUniversalTime();
        }

        /// <summary>
        /// 设置会议结束时间
        /// </summary>
        /// <param name="timeString">时间字符串</param>
        private void SetMeetingEndTime(string timeString)
        {
            // The day comes from the stored end, shifted to local time, and the typed time is
            // applied to it before converting to UTC.
            DateTime date = TimeStringToLocalDate(timeString, meetingEndDate.Value).ToUniversalTime();

            // An end at or before the start becomes start plus one hour. With a start at 10:00 and
            // "09:00" typed for the end on the same day, the end is stored as 11:00.
            if (date <= meetingStartDate.Value)
            {
                date = meetingStartDate.Value.AddHours(1);
            }

            meetingEndDate.Value = date;
        }

        /// <summary>
        /// 将时间字符串转换为本地日期
        /// </summary>
        /// <param name="timeString">时间字符串</param>
        /// <param name="originalDate">原始日期</param>
        /// <returns>本地日期</returns>
        private DateTime TimeStringToLocalDate(string timeString, DateTime originalDate)
        {
            // The UTC value is shifted to local first, so Date is the user's local day. Library
            // rules treat a value of unspecified kind as UTC here.
            originalDate = originalDate.ToLocalTime();
            // Only an hours:minutes time of day is read, such as "9:30" or "09:30". A bare number
            // or text it cannot read, such as "25:99", keeps the stored date as it is.
            if (!TimeSpan.TryParseExact(timeString, @"h\:mm", System.Globalization.CultureInfo.InvariantCulture, out TimeSpan time))
            {
                return originalDate;
            }

            // Midnight of the local day plus the parsed span gives a local-kind value. The callers
            // convert it back to UTC.
            return originalDate.Date + time;
        }

        /// <summary>
        /// 设置是否有结束日期按钮状态
        /// </summary>
        /// <param name="state">状态</param>
        private void SetHasEndDateButtonState(bool state)
        {
            hasEndDateButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 当是否有结束日期按钮被点击时的处理
        /// </summary>
        /// <param name="state">状态</param>
        private void OnHasEndDateClicked(bool state)
        {
            // Draw calls this as well as the toggle. The holder is activated before the fields are
            // filled, because the text setters skip inactive fields.
            roomHasEndDate.Value = state;
            endTimePanelHolder.SetActive(state);

            if (state)
            {
                SetEndDateText(meetingEndDate.Value);
                SetEndTimeText(meetingEndDate.Value);
            }
        }

        /// <summary>
        /// 设置开始日期文本
        /// </summary>
        /// <param name="date">日期</param>
        private void SetStartDateText(DateTime date)
        {
            // Stored UTC values are shown as local time. The next three setters follow the same
            // rule for their fields.
            SetDateText(startDateInputField, date.ToLocalTime());
        }

        /// <summary>
        /// 设置开始时间文本
        /// </summary>
        /// <param name="date">日期</param>
        private void SetStartTimeText(DateTime date)
        {
            SetTimeText(startTimeDropdown, date.ToLocalTime());
        }

        /// <summary>
        /// 设置结束日期文本
        /// </summary>
        /// <param name="date">日期</param>
        private void SetEndDateText(DateTime date)
        {
            SetDateText(endDateInputField, date.ToLocalTime());
        }

        /// <summary>
        /// 设置结束时间文本
        /// </summary>
        /// <param name="date">日期</param>
        private void SetEndTimeText(DateTime date)
        {
            SetTimeText(endTimeDropdown, date.ToLocalTime());
        }

        /// <summary>
        /// 设置日期文本
        /// </summary>
        /// <param name="dropdownInputField">日期输入框</param>
        /// <param name="date">日期</param>
        private void SetDateText(FrontlineInputField dropdownInputField, DateTime date)
        {
            // Hidden fields are skipped, duration refresh included. OnHasEndDateClicked and Draw
            // fill the end fields once they are visible.
            if (!dropdownInputField.gameObject.activeInHierarchy)
            {
                return;
            }

            // Day first. In a custom format string, "/" is replaced by the current culture's date
            // separator.
            dropdownInputField.SetTextWithoutNotify(date.ToString("dd/MM/yyyy"));
            SetMeetingDurationText();
        }

        /// <summary>
        /// 设置时间文本
        /// </summary>
        /// <param name="dropdownInputField">时间输入框</param>
        /// <param name="date">日期</param>
        private void SetTimeText(DropdownInputField dropdownInputField, DateTime date)
        {
            if (!dropdownInputField.gameObject.activeInHierarchy)
            {
                return;
            }

            // 24-hour clock with two-digit hours, the same shape as the dropdown options.
            dropdownInputField.SetWithoutNotify(date.ToString("HH:mm"));
            // Every date or time write recomputes the duration. Draw therefore refreshes it
            // several times in one pass.
            SetMeetingDurationText();
        }


        /// <summary>
        /// 校正时间格式
        /// </summary>
        /// <param name="dropdown">时间下拉框引用</param>
        /// <returns>时间回调</returns>
        private Action<string> CorrectTimeFormat(DropdownInputField dropdown)
        {
            // The closure captures the dropdown, so one handler builds both time fields'
            // listeners.
            return (time) =>
            {
                // The pattern matches only when the third character is not a colon. It keeps the
                // first two characters, inserts ":", keeps that third character and drops anything
                // after it. Typing 0, 9, 3 turns "093" into "09:3", and typing 0 next gives
                // "09:30", which no longer matches.
                string pattern = "^(.{2})([^:]).*";
                dropdown.Value = Regex.Replace(time, pattern, "$1:$2");

                // Input longer than five characters is cut to its first five, so "09:300" becomes
                // "09:30". This overrides the regex result.
                if (time.Length > 5)
                {
                    dropdown.Value = time.Substring(0, 5);
                }
            };
        }

        /// <summary>
        /// 设置小时选项
        /// </summary>
        /// <param name="dropdown">下拉菜单引用</param>
        private void SetHoursOption(DropdownInputField dropdown)
        {
            // Pads a number to two digits. It serves for both hours and minutes, so 9 gives "09".
            string MinutesString(int time) => time < 10 ? $"0{time}" : time.ToString();

            Func<int, string> ToHourMinute(string hour)
            {
                // Index 0 or 1 becomes minute 0 or 30, so hour "07" yields "07:00" and "07:30".
                return minutes => hour + ":" + MinutesString(30 * minutes);
            }

            IEnumerable<string> GetHourRange(string hour)
            {
                return Enumerable.Range(0, 2).Select(ToHourMinute(hour));
            }

            // Twenty-four padded hours, each expanded to two entries, gives 48 options.
            IEnumerable<string> hourRange = Enumerable.Range(0, 24)
                                                    .Select(MinutesString)
                                                    .SelectMany(GetHourRange);

            dropdown.SetOptions(hourRange);
        }


        /// <summary>
        /// 初始化所需入场类型菜单
        /// </summary>
        private void InitRequiredAdmissionDropdown()
        {
            // Old options are cleared first, so the list holds only the enum names. Enum.GetNames
            // returns them ordered by underlying value.
            requireAdmissionDropdown.ClearOptions();

            List<string> menuOptions = Enum.GetNames(typeof(ImmersiveRoomAdmissionType))
                                        .Select(SplitCamelCase)
                                        .Select(optionName => optionName ?? "")
                                        .ToList();

            requireAdmissionDropdown.AddOptions(menuOptions);
        }

        /// <summary>
        /// 根据大小写将文本分割
        /// </summary>
        /// <param name="text">文本内容</param>
        /// <returns>分割后的文本</returns>
        private static string SplitCamelCase(string text)
        {
            // The pattern matches a leading lowercase run, a capital run not followed by a
            // lowercase letter, or a capital followed by lowercase letters. "fooBarBAZQux" gives
            // "foo Bar BAZ Qux". Characters no branch matches, such as digits, are dropped.
            return string.Join(" ", Regex.Matches(text, "(^[a-z]+|[A-Z]+(?![a-z])|[A-Z][a-z]+)")
                                         .OfType<Match>()
                                         .Select(m => m.Value)
                                         .ToArray());
        }

        /// <summary>
        /// 当“是否选择数字孪生”按钮被点击时的处理逻辑
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void OnSelectDigitalTwinClicked(bool state)
        {
            // The toggle only sets the shared open flag. Changes to that flag come back through
            // SetSelectDigitalTwinToggleState.
            isSelectDigitalTwinPanelOpen.Value = state;
        }

        /// <summary>
        /// 当数字孪生被选中时的处理逻辑
        /// </summary>
        /// <param name="data">所选数字孪生的数据</param>
        private void OnDigitalTwinSelected(KnowledgeBaseItemShortData data)
        {
            // The argument is not used; the handlers read the variable. A twin's image fills the
            // thumbnail only when the room has none, so a thumbnail that is already set survives.
            if (roomThumbnail.Value == null)
            {
                UseThumbnailFromDigitalTwin();
            }
            SetSelectDigitalTwinTitleText();
            SetDeleteSelectedDigitalTwinButtonVisibility();
        }

        /// <summary>
        /// 设置“删除所选数字孪生”按钮的可见性
        /// </summary>
        private void SetDeleteSelectedDigitalTwinButtonVisibility()
        {
            // Shown only for a twin that has a name.
            deleteSelectedDigitalTwinButton.gameObject.SetActive(!selectedDigitalTwin.Value.IsNull() && !selectedDigitalTwin.Value.ItemName.IsNullOrEmpty());
        }

        /// <summary>
        /// 设置“选择数字孪生”按钮的文本
        /// </summary>
        private void SetSelectDigitalTwinTitleText()
        {
            // When the value is null or unnamed, the button falls back to its prompt text.
            bool hasSelectedDigitalTwin = selectedDigitalTwin.Value != null && !selectedDigitalTwin.Value.ItemName.IsNullOrEmpty();
            selectDigitalTwinButton.textRef.text = hasSelectedDigitalTwin ? $"Digital Twin: {selectedDigitalTwin.Value.ItemName}" : "Select digital twin";
        }

        /// <summary>
        /// 当所选环境发生变化时的处理逻辑
        /// </summary>
        /// <param name="environmentThumbnailData">所选环境的数据</param>
        private void OnEnvironmentSelected(EnvironmentThumbnailData environmentThumbnailData)
        {
            // A null environment clears the address, hides the delete button and resets the label.
            // The thumbnail step still runs and does nothing for null.
            bool environmentHasData = environmentThumbnailData != null;
            selectedEnvironmentAddress.Value = environmentHasData ? environmentThumbnailData.EnvironmentReference.AssetGUID : null;

            // Uses the notifying setter, unlike the silent setters elsewhere, so the toggle's own
            // listener runs after a selection.
            selectEnvironmentButton.isOn = false;

            SetDeleteSelectedEnvironmentButtonVisibility(environmentHasData);
            selectEnvironmentButton.textRef.text = environmentHasData ? $"Environment: {environmentThumbnailData.EnvironmentName}" : "Select Environment";

            UpdateRoomThumbnailFromEnvironment(environmentThumbnailData);
        }

        /// <summary>
        /// 设置删除当前所选环境按钮的可见性
        /// </summary>
        /// <param name="state">可见性是否应打开</param>
        private void SetDeleteSelectedEnvironmentButtonVisibility(bool state)
        {
            deleteSelectedEnvironmentButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// 设置“选择环境”按钮状态
        /// </summary>
        /// <param name="state">状态为</param>
        private void SetSelectEnvironmentButtonState(bool state)
        {
            // Listener on isSelectEnvironmentsPanelOpen. The silent set keeps the toggle from
            // writing the flag back.
            selectEnvironmentButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 调用请求入场值改变
        /// <param name="selectedChoice">选择</param>
        /// </summary>
        private void OnRequireAdmissionDropdownValueChanged(int selectedChoice)
        {
            // The chosen index is stored and mapped back to its enum name for the caption. Choice
            // 0 shows the first name, split into words, after "Require admission: ".
            requireAdmission.Value = selectedChoice;
            requireAdmissionDropdown.captionText.text = $"Require admission: {SplitCamelCase(Enum.GetNames(typeof(ImmersiveRoomAdmissionType))[selectedChoice])}";
        }

        /// <summary>
        /// 当“是否选择环境”按钮被点击时的处理逻辑
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void OnSelectEnvironmentClicked(bool state)
        {
            isSelectEnvironmentsPanelOpen.Value = state;
        }

        /// <summary>
        /// 设置“选择数字孪生”开关的按钮状态（根据状态执行选择/取消后不触发按钮事件）
        /// </summary>
        /// <param name="state">开关状态为</param>
        private void SetSelectDigitalTwinToggleState(bool state)
        {
            // Listener on isSelectDigitalTwinPanelOpen. The silent set keeps the toggle from
            // reopening or closing the panel again.
            selectDigitalTwinButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 当选择邀请用户按钮改变时逻辑中的动作
        /// </summary>
        /// <param name="state">打开或关闭邀请用户的状态</param>
        private void OnInvitedUserSelected(bool state)
        {
            // When the users sub-panel flag closes, the button is switched off with the notifying
            // setter, so the holder is hidden as well.
            if (state == false)
            {
                selectInvitedUsersButton.isOn = false;
            }
        }

        /// <summary>
        /// 更新缩略图预览
        /// </summary>
        /// <param name="texture">缩略图纹理</param>
        private void UpdateThumbnailPreviewImage(Texture texture)
        {
            // The sprite covers the whole texture with a zero pivot. The cast assumes the texture
            // is a Texture2D.
            thumbnailPreviewImage.sprite = texture == null ? null : Sprite.Create((Texture2D)texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
            // A clear color hides the empty image, so the upload label shows through.
            thumbnailPreviewImage.color = texture == null ? Color.clear : UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Element).Normal.Color;
            thumbnailButton.textRef.text = texture == null ? "Upload thumbnail" : "";
            removeThumbnailButton.gameObject.SetActive(texture != null);

            // This method is itself the roomThumbnail listener. A notifying set here would call it
            // again.
            roomThumbnail.SetWithoutNotify(texture);
        }

        /// <summary>
        /// 当“是否选择邀请用户”按钮被点击时的处理逻辑
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void OnSelectInvitedUsersClicked(bool state)
        {
            if (selectInvitedUsersHolder)
            {
                selectInvitedUsersHolder.SetActive(state);
            }
        }

        /// <summary>
        /// 当选择应用程序用户简短描述被激活时的动作
        /// </summary>
        /// <param name="user">选中的用户</param>
        private void OnUserSelected(AppUserShort user)
        {
            // The room keeps its invited users by id, each once; the new list is set so the settings
            // controller hears it.
            if (!invitedUsers.Value.Contains(user.id))
            {
                // Copying into a new list lets the setter see a new value.
                invitedUsers.Value = new List<string>(invitedUsers.Value) { user.id };
            }

            // The label counts stored ids, duplicates excluded by the check above.
            selectInvitedUsersButton.textRef.text = $"Select invited users ( {invitedUsers.Value.Count} selected )";
        }

        /// <summary>
        /// 设置会议持续时间文本
        /// </summary>
        private void SetMeetingDurationText()
        {
            // Both ends are shifted to local time before subtracting, so the span is measured on
            // the user's clock.
            DateTime meetingStartLocalDateTime = meetingStartDate.Value.ToLocalTime();
            TimeSpan meetingDuration = meetingEndDate.Value.ToLocalTime() - meetingStartLocalDateTime;

            // A start after the end blanks the text and leaves meetingDurationInMinutes unchanged.
            if (meetingDuration.TotalMinutes < 0)
            {
                durationText.text = "";
                return;
            }

            int days = meetingDuration.Days;
            int hours = meetingDuration.Hours;
            int minutes = meetingDuration.Minutes;

            string durationString = "";

            // One day, two hours and five minutes shows "1 day, 2h, 5m". Two days exactly shows "2
            // days, 0h, 0m". Forty-five minutes shows only "45m".
            if (days > 0)
            {
                durationString += $"{days} day" + (days > 1 ? "s, " : ", ");
                durationString += $"{hours}h, ";
            }
            else if (hours > 0)
            {
                durationString += $"{hours}h, ";
            }

            durationString += $"{minutes}m";

            durationText.text = durationString;

            // Fractions are dropped, so a span of 90.5 minutes is stored as 90.
            meetingDurationInMinutes.Value = (int)meetingDuration.TotalMinutes;
        }

        /// <summary>
        /// 更新沉浸式房间
        /// </summary>
        private void UpdateImmersiveRoom()
        {
            // Chooses between create and update based on the current mode flag.
            if (isCreatingImmersiveRoom.Value)
            {
                createImmersiveRoomEvent.Invoke();
                return;
            }
            updateImmersiveRoomEvent.Invoke();
        }

        /// <summary>
        /// 初始化事件监听
        /// </summary>
        private void InitEvents()
        {
            // Each stored value drives its controls. Start and end each have two handlers, one for
            // the date field and one for the time field.
            meetingStartDate.OnValueChanged += SetStartDateText;
            meetingStartDate.OnValueChanged += SetStartTimeText;
            meetingEndDate.OnValueChanged += SetEndDateText;
            meetingEndDate.OnValueChanged += SetEndTimeText;

            // Validation messages from elsewhere arrive through these listeners.
            wrongImmersiveRoomNameEvent += OnWrongRoomName;
            wrongImmersiveRoomDescriptionEvent += OnWrongRoomDescription;

            selectedDigitalTwin.OnValueChanged += OnDigitalTwinSelected;

            isRoomRestrictedAccess.OnValueChanged += SetRestrictedAccessButtonState;

            isChatAllowed.OnValueChanged += SetAllowChatButtonState;
            isAddMediaAllowed.OnValueChanged += SetAllowAddMediaButtonState;
            isEditMediaAllowed.OnValueChanged += SetAllowEditMediaButtonState;
            isPointerAllowed.OnValueChanged += SetAllowShowPointerButtonState;
            isInvitationsAllowed.OnValueChanged += SetAllowInvitationsButtonState;
            isMicrophonesDisabled.OnValueChanged += SetDisableParticipantsMicrophonesButtonState;
            isForceParticipantsView.OnValueChanged += SetForceParticipantsViewButtonState;

            selectedEnvironmentData.OnValueChanged += OnEnvironmentSelected;
            isSelectDigitalTwinPanelOpen.OnValueChanged += SetSelectDigitalTwinToggleState;

            isSelectInvitedUsersPanelOpen.OnValueChanged += OnInvitedUserSelected;

            isSelectEnvironmentsPanelOpen.OnValueChanged += SetSelectEnvironmentButtonState;

            // Every open or close, from any writer of the flag, goes through ToggleVisibility.
            isImmersiveRoomSettingsPanelOpen.OnValueChanged += ToggleVisibility;

            roomThumbnail.OnValueChanged += UpdateThumbnailPreviewImage;
        }

        /// <summary>
        /// Removes the variable handlers, so later value changes do not call into this destroyed
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            meetingStartDate.OnValueChanged -= SetStartDateText;
            meetingStartDate.OnValueChanged -= SetStartTimeText;
            meetingEndDate.OnValueChanged -= SetEndDateText;
            meetingEndDate.OnValueChanged -= SetEndTimeText;

            wrongImmersiveRoomNameEvent -= OnWrongRoomName;
            wrongImmersiveRoomDescriptionEvent -= OnWrongRoomDescription;

            selectedDigitalTwin.OnValueChanged -= OnDigitalTwinSelected;

            isRoomRestrictedAccess.OnValueChanged -= SetRestrictedAccessButtonState;

            selectedEnvironmentData.OnValueChanged -= OnEnvironmentSelected;
            isSelectDigitalTwinPanelOpen.OnValueChanged -= SetSelectDigitalTwinToggleState;

            isSelectInvitedUsersPanelOpen.OnValueChanged -= OnInvitedUserSelected;

            isChatAllowed.OnValueChanged -= SetAllowChatButtonState;
            isAddMediaAllowed.OnValueChanged -= SetAllowAddMediaButtonState;
            isEditMediaAllowed.OnValueChanged -= SetAllowEditMediaButtonState;
            isPointerAllowed.OnValueChanged -= SetAllowShowPointerButtonState;
            isInvitationsAllowed.OnValueChanged -= SetAllowInvitationsButtonState;
            isMicrophonesDisabled.OnValueChanged -= SetDisableParticipantsMicrophonesButtonState;
            isForceParticipantsView.OnValueChanged -= SetForceParticipantsViewButtonState;

            isSelectEnvironmentsPanelOpen.OnValueChanged -= SetSelectEnvironmentButtonState;

            isImmersiveRoomSettingsPanelOpen.OnValueChanged -= ToggleVisibility;

            roomThumbnail.OnValueChanged -= UpdateThumbnailPreviewImage;
        }

        /// <summary>
        /// 初始化主持权限监听
        /// </summary>
        private void InitHostPermissions()
        {
            // One direction of each permission binding: the toggle writes the flag. The other
            // direction is the silent button setter registered in InitEvents.
            allowChatButton.onValueChanged += val => isChatAllowed.Value = val;
            allowAddMediaButton.onValueChanged += val => isAddMediaAllowed.Value = val;
            allowEditMediaButton.onValueChanged += val => isEditMediaAllowed.Value = val;
            allowShowPointer.onValueChanged += val => isPointerAllowed.Value = val;
            allowInvitations.onValueChanged += val => isInvitationsAllowed.Value = val;
            disableParticipantsMicrophonesButton.onValueChanged += val => isMicrophonesDisabled.Value = val;
            forceParticipantsViewButton.onValueChanged += val => isForceParticipantsView.Value = val;
            restrictedAccessButton.onValueChanged += val => isRoomRestrictedAccess.Value = val;
        }

        #endregion

        /// <summary>
        /// 切换显示
        /// </summary>
        /// <param name="state">是否打开</param>
        private void ToggleVisibility(bool state)
        {
            // Closing clears the three sub-panel flags, the local path, the thumbnail source and
            // the thumbnail. The next open starts without stale picker state or a stale image.
            if (panelHolder)
            {
                panelHolder.SetActive(state);
            }

            if (state == false)
            {
                isSelectDigitalTwinPanelOpen.Value = false;
                isSelectEnvironmentsPanelOpen.Value = false;
                isSelectInvitedUsersPanelOpen.Value = false;
                immersiveRoomLocalThumbnailPath.Value = string.Empty;
                // Reset before roomThumbnail is cleared, so a later environment choice may fill
                // the thumbnail again.
                lastThumbnailSource = ThumbnailSource.None;
                roomThumbnail.Value = null;
                return;
            }
            else if (isImmersiveRoomSettingsPanelOpen.Value != state)
            {
                isImmersiveRoomSettingsPanelOpen.SetWithoutNotify(state);
            }

            // Labels are set only when both references are assigned.
            if (settingsTitleText && saveButton)
            {
                settingsTitleText.text = isCreatingImmersiveRoom.Value ? "New Room" : "Room Settings";
                saveButton.textRef.text = isCreatingImmersiveRoom.Value ? "Create" : "Save";
            }

            Draw();
        }

        /// <summary>
        /// 根据默认值绘制面板
        /// </summary>
        private void Draw()
        {
            // Draw copies every stored value into the controls without changing the room. The one
            // exception comes at the end: a new room with no environment gets the first one.
            selectInvitedUsersButton.textRef.text = $"Select invited users ( {invitedUsers.Value.Count} selected )";
            roomNameInputField.text = roomName.Value;
            roomDescriptionInputField.text = roomDescription.Value;

            // The toggle follows the stored password first, so the field is filled and shown
            // only for a room that has one.
            SetRequirePasswordToggleState(!roomPassword.Value.IsNullOrEmpty());
            if (requirePasswordButton.isOn)
            {
                roomPasswordInputField.text = roomPassword.Value;
            }

            shareLinkText.text = roomLink.Value;
            // The public toggle is set silently. OnPublicRoomButtonClicked then writes the same
            // value back to isRoomPublic.
            publicRoomButton.SetIsOnWithoutNotify(isRoomPublic.Value);

            SetSelectDigitalTwinTitleText();
            UpdateThumbnailPreviewImage(roomThumbnail.Value);
            SetMeetingDurationText();

            // The toggle is set silently first, so OnHasEndDateClicked can read it back, show the
            // end panel and fill the end fields.
            SetHasEndDateButtonState(roomHasEndDate.Value);
            OnHasEndDateClicked(hasEndDateButton.isOn);

            SetStartDateText(meetingStartDate.Value);
            SetStartTimeText(meetingStartDate.Value);

            if (roomHasEndDate.Value)
            {
                SetEndDateText(meetingEndDate.Value);
                SetEndTimeText(meetingEndDate.Value);
            }

            SetRestrictedAccessButtonState(isRoomRestrictedAccess.Value);

            SetAllowAddMediaButtonState(isAddMediaAllowed.Value);
            SetAllowEditMediaButtonState(isEditMediaAllowed.Value);
            SetAllowChatButtonState(isChatAllowed.Value);
            SetAllowShowPointerButtonState(isPointerAllowed.Value);
            SetAllowInvitationsButtonState(isInvitationsAllowed.Value);
            SetDisableParticipantsMicrophonesButtonState(isMicrophonesDisabled.Value);
            SetForceParticipantsViewButtonState(isForceParticipantsView.Value);

            // Writes isRoomPublic back from its own value. No other control changes.
            OnPublicRoomButtonClicked(isRoomPublic.Value);

            SetRequireAdmissionDropdown(requireAdmission.Value);
            // Runs after the password toggle was set from the stored password, so the field shows
            // only for rooms that have one.
            SetPasswordInputFieldVisibility(requirePasswordButton.isOn);

            SetDeleteSelectedDigitalTwinButtonVisibility();
            SetDeleteSelectedEnvironmentButtonVisibility(selectedEnvironmentData.Value);

            // Refreshes the environment label, the delete button and possibly the thumbnail from
            // the current selection.
            OnEnvironmentSelected(selectedEnvironmentData.Value);

            if (isCreatingImmersiveRoom.Value && selectedEnvironmentData.Value == null)
            {
                // Setting the value runs OnEnvironmentSelected through its listener. If the list
                // is empty, FirstOrDefault gives null and nothing is selected.
                selectedEnvironmentData.Value = environmentThumbnails.Value.FirstOrDefault();
            }
        }

        /// <summary>
        /// 设置限制访问按钮状态
        /// </summary>
        /// <param name="state">状态</param>
        private void SetRestrictedAccessButtonState(bool state)
        {
            // This and the setters below are listeners on the shared flags. The silent sets stop
            // the toggles from writing the flags back.
            restrictedAccessButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置“允许添加媒体”按钮状态
        /// </summary>
        /// <param name="state">状态为</param>
        private void SetAllowAddMediaButtonState(bool state)
        {
            allowAddMediaButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置“允许编辑媒体”按钮状态
        /// </summary>
        /// <param name="state">状态为</param>
        private void SetAllowEditMediaButtonState(bool state)
        {
            allowEditMediaButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置“允许聊天”按钮状态
        /// </summary>
        /// <param name="state">状态为</param>
        private void SetAllowChatButtonState(bool state)
        {
            allowChatButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置“允许显示指针”按钮状态
        /// </summary>
        /// <param name="state">状态为</param>
        private void SetAllowShowPointerButtonState(bool state)
        {
            allowShowPointer.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置“允许邀请”按钮状态
        /// </summary>
        /// <param name="state">状态为</param>
        private void SetAllowInvitationsButtonState(bool state)
        {
            allowInvitations.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置禁用参与者麦克风按钮状态
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void SetDisableParticipantsMicrophonesButtonState(bool state)
        {
            disableParticipantsMicrophonesButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置强制参与者查看按钮状态
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void SetForceParticipantsViewButtonState(bool state)
        {
            forceParticipantsViewButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 设置所需入场页面菜单
        /// </summary>
        /// <param name="requireAdmissionValue">值</param>
        private void SetRequireAdmissionDropdown(int requireAdmissionValue)
        {
            // The caption is rewritten with the same "Require admission:" prefix the change
            // handler uses. The value is an index into the enum names.
            requireAdmissionDropdown.value = requireAdmissionValue;
            requireAdmissionDropdown.captionText.text = $"Require admission: {SplitCamelCase(Enum.GetNames(typeof(ImmersiveRoomAdmissionType))[requireAdmissionValue])}";
        }

        /// <summary>
        /// 设置沉浸式房间按钮的状态
        /// </summary>
        private void SetImmersiveRoomButtons()
        {
            // Runs in Awake, so the permission toggles show their stored states even before Draw
            // runs. This matters inside a room, where Draw waits for the category to open.
            allowChatButton.SetIsOnWithoutNotify(isChatAllowed.Value);
            allowAddMediaButton.SetIsOnWithoutNotify(isAddMediaAllowed.Value);
            allowEditMediaButton.SetIsOnWithoutNotify(isEditMediaAllowed.Value);
            allowShowPointer.SetIsOnWithoutNotify(isPointerAllowed.Value);
            allowInvitations.SetIsOnWithoutNotify(isInvitationsAllowed.Value);
            disableParticipantsMicrophonesButton.SetIsOnWithoutNotify(isMicrophonesDisabled.Value);
            forceParticipantsViewButton.SetIsOnWithoutNotify(isForceParticipantsView.Value);
            restrictedAccessButton.SetIsOnWithoutNotify(isRoomRestrictedAccess.Value);
        }

        /// <summary>
        /// 当公开房间按钮被点击时的处理逻辑
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void OnPublicRoomButtonClicked(bool state)
        {
            // Only stores the flag. No other control depends on it here.
            isRoomPublic.Value = state;
        }

        /// <summary>
        /// 设置密码输入框可见性
        /// </summary>
        /// <param name="state">可见性是否应打开</param>
        private void SetPasswordInputFieldVisibility(bool state)
        {
            roomPasswordHolder.gameObject.SetActive(state);
        }

        /// <summary>
        /// 设置需要密码开关的状态
        /// </summary>
        /// <param name="state">开关状态为</param>
        private void SetRequirePasswordToggleState(bool state)
        {
            requirePasswordButton.SetIsOnWithoutNotify(state);
        }

        /// <summary>
        /// 复制链接文本按钮被按下时的处理逻辑
        /// </summary>
        private void OnCopyLinkTextButtonClicked()
        {
            // Copies the visible link text, which Draw filled from roomLink.
            GUIUtility.systemCopyBuffer = shareLinkText.text;
            ToastManager.ShowInstantly("Link copied to clipboard", 2);
        }

        /// <summary>
        /// 当限制访问按钮被点击时的处理逻辑
        /// </summary>
        /// <param name="state">按钮状态</param>
        private void SetRestrictedAccessState(bool state)
        {
            isRoomRestrictedAccess.Value = state;
        }

        /// <summary>
        /// 若沉浸式房间未设置缩略图，则更新缩略图为数字孪生的缩略图
        /// </summary>
        private void UseThumbnailFromDigitalTwin()
        {
            // Runs only when a twin is selected, the room has no thumbnail and the twin has an
            // image URL.
            if (selectedDigitalTwin.Value == null)
            {
                return;
            }

            if (roomThumbnail.Value == null && !selectedDigitalTwin.Value.ThumbnailUrl.IsNullOrEmpty())
            {
                // The URL is recorded before the load starts. A URL that is not among the
                // environments' image URLs stops later environment changes from replacing this
                // image.
                immersiveRoomThumbnailUrl.Value = selectedDigitalTwin.Value.ThumbnailUrl;
                Functions.LoadImageFromUrl(selectedDigitalTwin.Value.ThumbnailUrl, sprite =>
                {
                    // The loaded sprite's texture becomes the thumbnail, and the preview updates
                    // through the roomThumbnail listener.
                    roomThumbnail.Value = sprite.Item1.texture;
                });
            }
        }

        /// <summary>
        /// Records who last set the thumbnail. Manual blocks environment choices from replacing it;
        /// None and Environment allow it.
        /// </summary>
        private enum ThumbnailSource
        {
            None,
            Environment,
            Manual
        }

        private ThumbnailSource lastThumbnailSource = ThumbnailSource.None;

        /// <summary>
        /// 从环境中获取缩略图
        /// </summary>
        /// <param name="environmentData">环境数据</param>
        private void UpdateRoomThumbnailFromEnvironment(EnvironmentThumbnailData environmentData)
        {
            // A non-empty stored URL that matches no environment image came from elsewhere, so it
            // is kept. With an empty environment list, All is true, so any non-empty URL returns
            // here.
            if (environmentThumbnails.Value.All(data => data.ImageUrl != immersiveRoomThumbnailUrl.Value) && !string.IsNullOrEmpty(immersiveRoomThumbnailUrl.Value))
                return;

            // Replaced when there is no thumbnail, or when it was not set by a file pick.
            if (roomThumbnail.Value == null || lastThumbnailSource == ThumbnailSource.None || lastThumbnailSource == ThumbnailSource.Environment)
            {
                if (environmentData != null && environmentData.Thumbnail != null)
                {
                    roomThumbnail.Value = environmentData.Thumbnail.texture;
                    UpdateThumbnailPreviewImage(environmentData.Thumbnail.texture);
                    lastThumbnailSource = ThumbnailSource.Environment;
                }
            }
        }

        /// <summary>
        /// 编辑会议开始日期
        /// </summary>
        private void EditMeetingStartDate()
        {
            // If the stored start's day is before today, the popup opens on today's date. The
            // chosen day goes to OnStartDateEdited, and closing the popup cancels.
            Color normalStateColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Normal).Normal.Color;

            DateTime date = meetingStartDate.Value.Date >= DateTime.Now.Date ? meetingStartDate.Value.ToLocalTime() : DateTime.Now;

            PopupWindowsManager.OpenChooseDatePopup(date.Year, date.Month, date.Day, normalStateColor, OnStartDateEdited, PopupWindowsManager.ClosePopup);
        }

        /// <summary>
        /// 编辑会议结束日期
        /// </summary>
        private void EditMeetingEndDate()
        {
            Color normalStateColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.Normal).Normal.Color;

            DateTime endDate = meetingEndDate.Value.Date.ToLocalTime();

            // An end day already past opens the popup on today. Otherwise it opens on the stored
            // end day.
            DateTime date = endDate >= DateTime.Now.Date ? endDate : DateTime.Now;

            PopupWindowsManager.OpenChooseDatePopup(date.Year, date.Month, date.Day, normalStateColor, OnEndDateEdited, PopupWindowsManager.ClosePopup);
        }

        /// <summary>
        /// 检查会议日期的有效性
        /// </summary>
        /// <param name="startData">会议开始日期</param>
        /// <param name="endDate">会议结束日期</param>
        /// <returns>日期是否有效</returns>
        private bool IsMeetingTimeValid(DateTime startData, DateTime endDate)
        {
            // Used only for end-date edits. Each rejection shows its own toast and returns false.
            if (startData > endDate)
            {
                ToastManager.ShowInstantly("Start date cannot be later than end date.", 2);
                return false;
            }

            if (startData == endDate)
            {
                ToastManager.ShowInstantly("Start date cannot be equal to end date.", 2);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 当会议开始日期被编辑时的处理逻辑
        /// </summary>
        /// <param name="newDate">新日期</param>
        private void OnStartDateEdited(DateTime newDate)
        {
            // The picked day keeps the current start's local time of day. With a start at 14:00
            // local, any picked day gives 14:00 on that day, stored as UTC.
            newDate = newDate.Date.Add(meetingStartDate.Value.ToLocalTime().TimeOfDay);
            newDate = newDate.ToUniversalTime();

            meetingStartDate.Value = newDate;

            // An end that is no longer after the new start is moved to one hour past it.
            if (meetingEndDate.Value <= meetingStartDate.Value)
            {
                meetingEndDate.Value = newDate.AddHours(1);
            }
        }

        /// <summary>
        /// 当会议结束日期被编辑时的处理逻辑
        /// </summary>
        /// <param name="newDate">新日期</param>
        private void OnEndDateEdited(DateTime newDate)
        {
            // Keeps the current end's local time of day on the picked day, then converts to UTC.
            newDate = newDate.Date.Add(meetingEndDate.Value.ToLocalTime().TimeOfDay);
            newDate = newDate.ToUniversalTime();

            // Unlike a start edit, an invalid end is not adjusted. The stored end stays as it was.
            if (IsMeetingTimeValid(meetingStartDate.Value, newDate))
            {
                meetingEndDate.Value = newDate;
            }
        }

        /// <summary>
        /// 当房间名称错误时的处理逻辑
        /// </summary>
        /// <param name="error">错误</param>
        private void OnWrongRoomName(string error)
        {
            // Takes the last character off the name field before showing the message.
            roomNameInputField.text = roomNameInputField.text.Substring(0, roomNameInputField.text.Length - 1);
            ToastManager.ShowInstantly(error, 2);
        }

        /// <summary>
        /// 当房间描述错误时的处理逻辑
        /// </summary>
        /// <param name="error">错误</param>
        private void OnWrongRoomDescription(string error)
        {
            // Same as for the name: the last character is removed and the message shown.
            roomDescriptionInputField.text = roomDescriptionInputField.text.Substring(0, roomDescriptionInputField.text.Length - 1);
            ToastManager.ShowInstantly(error, 2);
        }

        /// <summary>
        /// 设置UI宽度
        /// </summary>
        private void SetUIWidth()
        {
            // The panel needs a VerticalLayoutGroup; without one its padding is left alone.
            if (!panelHolder.TryGetComponent(out VerticalLayoutGroup layout))
            {
                return;
            }

            if (SELVEVIK.Static.ApplicationConfig.IsMobile())
            {
                layout.padding.left = 10;
                layout.padding.right = 10;
                return;
            }

            // Narrow panels get 10 left and 50 right. From 1000 up, the right padding shrinks by
            // one unit per unit of extra width, down to 50. A width of 1200 gives 400 - 200 = 200.
            // A width of 1500 gives 400 - 500 = -100, so 50 is used. A width of 999 gives 50 and a
            // width of 1000 gives 400.
            if (rectTransform.rect.width < 1000)
            {
                layout.padding.left = 10;
                layout.padding.right = 50;
            }
            else
            {
                layout.padding.left = 50;

                float diff = rectTransform.rect.width - 1000f;
                layout.padding.right = (int)Math.Max(400 - diff, 50);
            }

            // The tween calls SetLayoutHorizontal on each of its updates for half a second, so the
            // layout group re-lays its children with the new padding.
            DOTween.To(() => layout.padding, x => layout.padding = x, layout.padding, 0.5f).OnUpdate(() => layout.SetLayoutHorizontal());
        }

        /// <summary>
        /// 当上传缩略图时的处理逻辑
        /// </summary>
        private void OnThumbnailUploaded()
        {
            // Mobile uses the native picker and gets the path in a callback. Desktop uses
            // StandaloneFileBrowser, which returns synchronously.
            if (SELVEVIK.Static.ApplicationConfig.IsMobile())
            {
                SetupMobileFilePicker();
                return;
            }

            var extensions = new SFB.ExtensionFilter[]
            {
                new("Images", "jpg", "jpeg", "png"),
            };

            // A single image can be picked. Cancelling returns an empty array.
            string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel("Select Image", "", extensions, false);

            if (paths.Length == 0)
            {
                return;
            }

            ProcessSelectedFile(paths[0]);
        }

        /// <summary>
        /// 设置移动文件选择器
        /// </summary>
        private void SetupMobileFilePicker()
        {
            // Android filters by MIME type and other platforms by the "public.image" type, both
            // picked by the ternary below.
            string[] imageTypes = new string[] { "image/*" };
            string[] iosImageTypes = new string[] { "public.image" };

            NativeFilePicker.PickFile((path) => {
                // A null path means nothing was picked, and the user is told so.
                if (path == null)
                {
                    ToastManager.ShowInstantly("No file selected.", 2);
                    return;
                }
                ProcessSelectedFile(path);
            }, Application.platform == RuntimePlatform.Android ? imageTypes : iosImageTypes);
        }

        private const long maxFileSizeMB = 20;
        /// <summary>
        /// 20 MB is 20 × 1024 × 1024 = 20,971,520 bytes.
        /// </summary>
        private const long maxFileSize = maxFileSizeMB * 1024 * 1024;

        /// <summary>
        /// 处理所选文件
        /// </summary>
        /// <param name="path">路径</param>
        private void ProcessSelectedFile(string path)
        {
            // Size is checked before reading. A file of exactly 20,971,520 bytes passes, and one
            // byte more is refused.
            var fileInfo = new FileInfo(path);
            if (fileInfo.Length > maxFileSize)
            {
                ToastManager.ShowInstantly($"Maximum size limit is {maxFileSizeMB} MB.", 2);
                return;
            }

            byte[] fileData = File.ReadAllBytes(path);
            // The 2 by 2 size is only a placeholder. LoadImage resizes the texture to the decoded
            // image.
            Texture2D texture = new(2, 2);

            if (texture.LoadImage(fileData))
            {
                // Setting the thumbnail updates the preview through its listener. Marking it
                // Manual keeps environment choices from replacing it.
                roomThumbnail.Value = texture;
                immersiveRoomLocalThumbnailPath.Value = path;
                ToastManager.ShowInstantly($"Thumbnail updated.", 2);
                lastThumbnailSource = ThumbnailSource.Manual;
            }
            else
            {
                ToastManager.ShowInstantly("Failed to load image.", 2);
            }
        }

        /// <summary>
        /// 当应用程序使用移动平台时设置UI扩展
        /// </summary>
        private void SetMobileView()
        {
            // Standalone mode on mobile starts with this object inactive.
            if (!isImmersiveRoomOpen.Value)
            {
                gameObject.SetActive(false);
            }

            if (roomDetailsLayout.TryGetComponent(out HorizontalLayoutGroup horizontalLayoutGroup))
            {
                SwitchToVerticalLayout(roomDetailsLayout, horizontalLayoutGroup);
            }
        }

        /// <summary>
        /// 切换布局至垂直
        /// </summary>
        /// <param name="layoutGameObject">布局游戏对象</param>
        /// <param name="horizontalLayoutGroup">水平布局组件</param>
        private void SwitchToVerticalLayout(GameObject layoutGameObject, HorizontalLayoutGroup horizontalLayoutGroup)
        {
            // Padding and spacing are captured before the component is destroyed, so the vertical
            // group can reuse them.
            RectOffset capturedPadding = horizontalLayoutGroup.padding;
            float capturedSpacing = horizontalLayoutGroup.spacing;

            // Destroy is deferred to the end of the frame. The new layout group is added a frame
            // later, once the old one is gone.
            Destroy(horizontalLayoutGroup);

            Functions.Instance.CallInXFrames(() =>
            {
                var vertPadding = layoutGameObject.AddComponent<VerticalLayoutGroup>();
                vertPadding.padding = capturedPadding;
                vertPadding.spacing = capturedSpacing;

                // The layout is rebuilt at once, so the new vertical arrangement shows without
                // waiting for the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGameObject.GetComponent<RectTransform>());
            }, 1);
        }

        /// <summary>
        /// Inside a room, the panel redraws from stored values each time its settings category
        /// opens. Standalone mode redraws through ToggleVisibility instead.
        /// </summary>
        protected override void OnCategoryOpen()
        {
            base.OnCategoryOpen();

            if (isImmersiveRoomOpen.Value)
            {
                Draw();
            }
        }
    }
}
