/*
 * Displays one row of the notification list. The row is a date header when the model has no data,
 * and otherwise a notification card with swipe actions. Draw keeps a copy of the model, so
 * handlers that run later report the row as it was drawn. Start passes the slider's drag callbacks
 * to the drag handlers of the enclosing NotificationsListAdapted. Swiping left raises delete,
 * swiping right toggles the read state, and tapping opens the notification and marks it read.
 */
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileNotificationCardViewer : Viewer<NotificationsListItemModel, NotificationCardEvents>
{
	[SerializeField] private FrontlineText title;
	[SerializeField] private FrontlineText message;
	[SerializeField] private GameObject textsHolder;
	[SerializeField] private GameObject DateHolder;
	[SerializeField] private FrontlineText date;
	[SerializeField] private FrontlineIcon unreadIcon;
	[SerializeField] private GameObject unreadIconHolder;
	[SerializeField] private FrontlineButton background;
    [SerializeField] private FrontlineText timeGroup;

    [SerializeField] private MobileChoiceSlider slider;

    /// <summary>
    /// A copy of the last drawn model, read by the event handlers.
    /// </summary>
    private NotificationsListItemModel myData;

    private bool isHovered;

    private void Start()
	{
       slider.SetColors(UIThemeManager.GetColorPaletteItem(ColorPalette.Type.White).Normal.Color, UIThemeManager.GetColorPaletteItem(ColorPalette.Type.White).Normal.Color);

        // Passed as a function, so the slider reads the background colour at the moment it needs
        // it, not only once at startup.
        slider.SetBackgroundColor(() => background.targetGraphic.color);

        // The card must sit under a NotificationsListAdapted for these drag hookups.
        var list = GetComponentInParent<NotificationsListAdapted>();

        slider.OnBeginScrolling += list.OnBeginDrag;
        slider.OnScrolling += list.OnDrag;
        slider.OnEndScrolling += list.OnEndDrag;
    }

	public override void Draw(NotificationsListItemModel data)
	{
		// A null model leaves the row showing its previous content.
		if (data == null) return;

		myData = data.Copy();

        var frontlineImage = background.targetGraphic as FrontlineImage;
        
        if (data.data == null)
        {
            InitButtonsVisibility(true);

            var now = System.DateTime.Now;

            // Compares year, month and day separately, so any time on the current day counts as
            // today. Other days use an abbreviated month, the day and the year.
            bool hasToday = now.Year == myData.titleDate.Year && now.Month == myData.titleDate.Month && now.Day == myData.titleDate.Day;

            timeGroup.text = hasToday ? "Today" : myData.titleDate.ToString("MMM dd, yyyy");

            background.onStyle.BackgroundColor = ColorPalette.Type.Transparent;

            frontlineImage = background.targetGraphic as FrontlineImage;
            // The header's button is disabled and its image is made transparent, so the header row
            // cannot be clicked.
            background.enabled = false;

            if (frontlineImage != null)
            {
                frontlineImage.Color = ColorPalette.Type.Transparent;
                frontlineImage.dontUpdateColors = false;
                frontlineImage.ApplyStyle();
            }

            // Headers put the slider in its false state, keyed by the hash of the title date.
            slider.SetState(false, data.titleDate.GetHashCode().ToString());
        } 
        else
        {
            background.enabled = true;

            if (frontlineImage != null)
            {
                // Stops the image from applying palette colours itself, so the background colour
                // is set only through the button style below.
                frontlineImage.dontUpdateColors = true;
            }

            InitButtonsVisibility(false);

            title.text = myData.data.Header;
            message.text = myData.data.Description;
            date.text = myData.data.CreatedIn.ToString("hh:mm");
            unreadIcon.gameObject.SetActive(myData.data.IsUnread);
            unreadIcon.ApplyStyle();

            // Unread cards get the WhiteTone90 background and read cards a transparent one.
            if (!myData.data.IsUnread)
            {
                background.onStyle.BackgroundColor = ColorPalette.Type.Transparent;
            }
            else
            {
                background.onStyle.BackgroundColor = ColorPalette.Type.WhiteTone90;
            }

            background.ApplyStyle();

            slider.SetState(true, data.data.CreatedIn.GetHashCode().ToString());
        }
	}

    private void InitButtonsVisibility(bool isTimeGroup)
    {
        textsHolder.SetActive(!isTimeGroup);
        unreadIconHolder.SetActive(!isTimeGroup);
        DateHolder.SetActive(!isTimeGroup);
        timeGroup.gameObject.SetActive(isTimeGroup);
    }


    protected override void InitEvents()
	{
        // Handlers read myData at the time they run, so they act on the most recent Draw.
        slider.OnChoseLeft += () =>
        {
            events.OnDeleteNotification?.Invoke(myData);
        };

        slider.OnChoseRight += () =>
        {
            // Sends the copy's current unread flag, and the receiver decides the new state.
            events.OnToggleUnread?.Invoke(myData, myData.data.IsUnread);
        };


        background.clicked += () =>
        {
            // Taps are only acted on while the slider reports CanClick.
            if (slider.CanClick)
            {
                events.OnNotificationPressed?.Invoke(myData);
                // Opening a notification also raises OnToggleUnread with true.
                events.OnToggleUnread?.Invoke(myData, true);
            }
        };
    }

}
