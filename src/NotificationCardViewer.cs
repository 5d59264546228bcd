/*
 * Draws one row of a notification list: a date header when the model's data is null, otherwise a
 * notification card. Draw keeps a copy of the model in myData, and the handlers wired in
 * InitEvents report that copy through NotificationCardEvents, so each callback describes the row
 * as it was last drawn. Pointer enter and exit set isHovered and show or hide the delete and
 * unread buttons, and Draw reads isHovered so a redraw while hovered keeps them in step.
 */
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class NotificationCardEvents
{
	public System.Action<NotificationsListItemModel> OnDeleteNotification;
	/// <summary>
	/// The unread button passes the card's IsUnread value from its last draw, while a press on the
	/// card passes true.
	/// </summary>
	public System.Action<NotificationsListItemModel, bool> OnToggleUnread;
	public System.Action<NotificationsListItemModel> OnNotificationPressed;
}

/// <summary>
/// Desktop notification card: delete and read/unread buttons appear only while the pointer is over
/// the card.
/// </summary>
public class NotificationCardViewer : Viewer<NotificationsListItemModel, NotificationCardEvents>, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] private FrontlineText title;
	[SerializeField] private FrontlineText message;
	[SerializeField] private GameObject textsHolder;
	[SerializeField] private FrontlineText date;
	[SerializeField] private GameObject togglesHolder;
	[SerializeField] private FrontlineIcon unreadIcon;
	[SerializeField] private GameObject unreadIconHolder;
	[SerializeField] private FrontlineIcon unreadButtonIcon;
	[SerializeField] private FrontlineButton background;
    [SerializeField] private FrontlineButton unreadButton;
    [SerializeField] private FrontlineButton deleteButton;
    [SerializeField] private FrontlineText timeGroup;

	/// <summary>
	/// Null until the first Draw with a non-null model; the click handlers read it, so the buttons
	/// rely on the card having been drawn first.
	/// </summary>
	private NotificationsListItemModel myData;

    private bool isHovered;

    private void Start()
	{
		unreadButton.gameObject.SetActive(false);
		deleteButton.gameObject.SetActive(false);
	}

	public override void Draw(NotificationsListItemModel data)
	{
		// A null model returns at once, leaving the card showing whatever it last drew.
		if (data == null) return;

		myData = data.Copy();
		
		// Header rows disable the button and clear its colour; notification rows lock the image
		// colour so button states cannot repaint it.
		var frontlineImage = background.targetGraphic as FrontlineImage;
        
        if (data.data == null)
        {
            InitButtonsVisibility(true);

            var now = System.DateTime.Now;

            // Compares the calendar day with local time, so any time earlier today still reads
            // Today; any other day gets the abbreviated month, two-digit day and four-digit year.
            bool hasToday = now.Year == myData.titleDate.Year && now.Month == myData.titleDate.Month && now.Day == myData.titleDate.Day;

            timeGroup.text = hasToday ? "Today" : myData.titleDate.ToString("MMM dd, yyyy");

            background.onStyle.BackgroundColor = ColorPalette.Type.Transparent;

            frontlineImage = background.targetGraphic as FrontlineImage;
            // With the button disabled, header rows cannot be pressed and never raise the card's
            // events.
            background.enabled = false;

            if (frontlineImage != null)
            {
                frontlineImage.Color = ColorPalette.Type.Transparent;
                frontlineImage.dontUpdateColors = false;
                frontlineImage.ApplyStyle();
            }
		} 
        else
        {
            background.enabled = true;

            if (frontlineImage != null)
            {
                frontlineImage.dontUpdateColors = true;
            }

            InitButtonsVisibility(false);

            title.text = myData.data.Header;
            message.text = myData.data.Description;
            // The hh format is a 12-hour clock with no AM/PM marker, so 14:30 shows as 02:30.
            date.text = myData.data.CreatedIn.ToString("hh:mm");
            unreadIcon.gameObject.SetActive(myData.data.IsUnread);

            // Read cards get a transparent background and unread cards WhiteTone90; ApplyStyle at
            // the end applies the choice.
            if (!myData.data.IsUnread)
            {
                background.onStyle.BackgroundColor = ColorPalette.Type.Transparent;
            }
            else
            {
                background.onStyle.BackgroundColor = ColorPalette.Type.WhiteTone90;
            }

            // The button shows the state it would switch to: unread icon on read cards, read icon
            // on unread ones.
            unreadButtonIcon.Icon = !data.data.IsUnread ? AppIcons.Type.Unread : AppIcons.Type.Read;
            unreadButtonIcon.ApplyStyle();

            // Redraws keep the hover buttons matching the pointer, since a card can be redrawn
            // while hovered.
            unreadButton.gameObject.SetActive(isHovered);
            deleteButton.gameObject.SetActive(isHovered);

            background.ApplyStyle();
        }
	}

	/// <summary>
	/// True shows only the date label; false shows the texts, unread marker and toggles and hides
	/// the label.
	/// </summary>
	private void InitButtonsVisibility(bool isTimeGroup)
	{ 
        textsHolder.SetActive(!isTimeGroup);
        unreadIconHolder.SetActive(!isTimeGroup);
        togglesHolder.SetActive(!isTimeGroup);
        timeGroup.gameObject.SetActive(isTimeGroup);
    }


    protected override void InitEvents()
	{
        deleteButton.clicked += () =>
        {
            events.OnDeleteNotification?.Invoke(myData);
        };

        unreadButton.clicked += () =>
        {
            // myData is only replaced on the next Draw, so clicking again before a redraw reports
            // the same state again.
            events.OnToggleUnread?.Invoke(myData, myData.data.IsUnread);
        };

        // Pressing a card always marks it read before reporting the press.
        background.clicked += () =>
        {
            events.OnToggleUnread?.Invoke(myData, true);
            events.OnNotificationPressed?.Invoke(myData);
        };
    }

	public void OnPointerEnter(PointerEventData eventData)
	{
        isHovered = true;
		unreadButton.gameObject.SetActive(true);
		deleteButton.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;
        unreadButton.gameObject.SetActive(false);
		deleteButton.gameObject.SetActive(false);
    }
}
