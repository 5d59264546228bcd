/*
 * Draws the application top bar in a desktop or a mobile layout, chosen once in Start from
 * ApplicationConfig. Start removes the notifications toggle for guests and wires the search
 * field's icon swap and clear button. Draw then redraws the user icon, resets the toggles and
 * applies the unread count, search state and workspace title. InitEvents forwards toggle clicks
 * and search edits to TopBarEvents. The account settings click instead goes to a scriptable event
 * invoker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;

public class TopBarViewer : Viewer<TopBarData, TopBarEvents>
{
    [SerializeField]
    private FrontlineButton AccountSettingsToggle = null;
    [SerializeField]
    private UserIconViewer UserIcon;
    [SerializeField]
    private FrontlineButton NotificationsToggle = null;
    [SerializeField]
    private FrontlineButton OptionsToggle = null;
    [SerializeField]
    private FrontlineInputField SearchInputfield = null;
    [SerializeField]
    private FrontlineButton ClearSearch;
    [SerializeField]
    private FrontlineIcon SearchMagnifyingGlass;
    [SerializeField]
    private FrontlineText Title;
    [SerializeField]
    private GameObject NotificationsIndicationHolder;
    [SerializeField]
    private FrontlineText NotificationsIndication;

    [SerializeField]
    Frontline.ScriptableData.Events.ScriptableEventInvoker onAccountSettingsClicked = default;

    [SerializeField]
    private FrontlineButton contactUsButton = default;

    [SerializeField]
    private Frontline.ScriptableData.Variables.ScriptableVariable<bool> supportExternalLinks;

    /// <summary>
    /// Stays false until Start runs, so a Draw before Start uses the desktop layout.
    /// </summary>
    private bool isSmallLayout;

    private void Start()
    {
        if (ApplicationConfig.IsLoggedAsGuest)
        {
            // The later checks such as if (NotificationsToggle) rely on Unity treating a destroyed
            // object as false.
            Destroy(NotificationsToggle.gameObject);
        }

        isSmallLayout = SELVEVIK.Static.ApplicationConfig.IsMobile();

        if (SearchInputfield)
        {
            // The field stays hidden until a desktop Draw sets ShowSearch to true.
            SearchInputfield.gameObject.SetActive(false);
            SearchInputfield.characterLimit = 150;
            // Empty text shows the magnifying glass; any text shows the clear button instead.
            SearchInputfield.onValueChanged += (value) => {
                bool isISempty = string.IsNullOrEmpty(value);
                SearchMagnifyingGlass.gameObject.SetActive(isISempty);
                ClearSearch.gameObject.SetActive(!isISempty);
            };

            ClearSearch.clicked += () =>
            {
                SearchInputfield.text = "";
            };

            ClearSearch.gameObject.SetActive(false);
        }

        if(contactUsButton)
        {
            contactUsButton.clicked += OnContactUsButtonClicked;
        }
    }

    /// <summary>
    /// The title keeps its previous text when the workspace is null or empty.
    /// </summary>
    public override void Draw(TopBarData data)
    {
        if (isSmallLayout)
            DrawMobileLayout(data);
        else
            DrawDesktopLayout(data);

        if (string.IsNullOrEmpty(data?.workspace))
            return;

        Title.text = data.workspace;
    }

    private void DrawDesktopLayout(TopBarData data)
    {
        UserIcon.Draw(new UserIconData()
        {
            Initials = ApplicationConfig.ActiveUser.GetInitials(),
            UserId = ApplicationConfig.ActiveUser.id,
            BackgroundColor = ApplicationConfig.ActiveUser.AvatarBackground.GetColor(),
            IconUrl = ApplicationConfig.ActiveUser.UserIcon,
            IsGuest = ApplicationConfig.IsLoggedAsGuest
        });

        // All toggles are switched off with no notification on every desktop draw, so a redraw
        // also closes any open toggle state.
        AccountSettingsToggle.SetIsOnWithoutNotify(false);

        if (NotificationsToggle)
        {
            NotificationsToggle.SetIsOnWithoutNotify(false);

            // The badge shows only for counts above zero, e.g. 3 shows "3" and 0 hides the holder.
            if (data.UnreadNotificationsCount > 0)
            {
                NotificationsIndicationHolder.SetActive(true);
                NotificationsIndication.text = data.UnreadNotificationsCount.ToString();
            }
            else
            {
                NotificationsIndicationHolder.SetActive(false);
            }
        }
        OptionsToggle.SetIsOnWithoutNotify(false);
        if (SearchInputfield)
        {
            switch (data.ShowSearch)
            {
                case true: //SEARCH
                    SearchInputfield.gameObject.SetActive(true);
                    SearchInputfield.SetTextWithoutNotify(data.CurrentSearch);
                    // The field is focused only on desktop so the user can type at once. This
                    // check always passes here, because this method runs only when isSmallLayout
                    // is false.
                    if (!isSmallLayout) SearchInputfield.Select();

                    break;

                case false: //NO SEARCH
                    SearchInputfield.gameObject.SetActive(false);
                    break;

                // Returning here also skips SetContactUsButtonVisibility below, so the contact
                // button keeps its previous state.
                case null:
                    return;
            }
        }
        SetContactUsButtonVisibility();
    }

    /// <summary>
    /// Mobile hides notifications, options and search and keeps only the account icon. That icon is
    /// pushed to the right edge with 15 units of padding.
    /// </summary>
    private void DrawMobileLayout(TopBarData data)
    {
        if (NotificationsToggle)
            NotificationsToggle.gameObject.SetActive(false);

        if (OptionsToggle)
            OptionsToggle.gameObject.SetActive(false);

        if (SearchInputfield)
            SearchInputfield.gameObject.SetActive(false);

        if (AccountSettingsToggle != null)
        {
            HorizontalLayoutGroup group = AccountSettingsToggle.GetComponentInParent<HorizontalLayoutGroup>();
            if (group)
            {
                group.childAlignment = TextAnchor.MiddleRight;
                group.padding.right = 15;
            }
        }
        if (UserIcon != null)
        {
            // Unlike the desktop icon data, no UserId is passed here.
            UserIcon.Draw(new UserIconData()
            {
                Initials = ApplicationConfig.ActiveUser.GetInitials(),
                BackgroundColor = ApplicationConfig.ActiveUser.AvatarBackground.GetColor(),
                IconUrl = ApplicationConfig.ActiveUser.UserIcon,
                IsGuest = ApplicationConfig.IsLoggedAsGuest
            });
            AccountSettingsToggle.SetIsOnWithoutNotify(false);
        }

        SetContactUsButtonVisibility();
    }

    protected override void InitEvents()
    {
        AccountSettingsToggle.clicked += OnAccountSettingsClicked;

        if (NotificationsToggle)
            NotificationsToggle.clicked += () => events.OnNotificationsToggleValueChanged?.Invoke(NotificationsToggle.gameObject.GetRectTransform());

        OptionsToggle.onValueChanged += (bool val) => { events.OnOptionsToggleValueChanged?.Invoke(val, OptionsToggle.gameObject.GetRectTransform()); };
        if (SearchInputfield)
        {
            SearchInputfield.onValueChanged += (string val) =>
            {
                // Sometimes the inputField get's spaces added if the first key is removed (because the inputfield was complett empty)
                string newVal = val.Replace("  ", " ");
                // A value with doubled spaces is written back with each pair replaced by one
                // space, and no event is raised for it. Replace works in one pass, so three spaces
                // become two, and only a value with no double spaces reaches listeners.
                if (!newVal.Equals(val))
                {
                    SearchInputfield.SetTextWithoutNotify(newVal);
                    return;
                }
                events.OnSearchInputfieldValueChanged?.Invoke(val);
            };
        }
    }

    private void OnAccountSettingsClicked() {
        onAccountSettingsClicked.Invoke();
    }

    /// <summary>
    /// Shown only when external links are supported and the user is logged in as a guest.
    /// </summary>
    private void SetContactUsButtonVisibility()
    {
        if (contactUsButton)
            contactUsButton.gameObject.SetActive(supportExternalLinks.Value && ApplicationConfig.IsLoggedAsGuest);
    }

    private void OnContactUsButtonClicked()
    {
        Application.OpenURL("https://vendor.example/contact/");
    }
}
