/*
 * Shows or hides the notifications panel through its CanvasGroup, setting alpha, interactivity and
 * raycast blocking together while the object stays active. Draw takes the open flag and resets the
 * more-options toggle without raising its handler. The filter buttons raise their events only when
 * switched on, not when switched off. A CanvasGroup on the same object is required, because Awake
 * caches it.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class NotificationsPanelEvents
{
	public System.Action<bool> OnMoreOptionsClicked;
	public System.Action OnCloseClicked;
	public System.Action OnShowAll;
	public System.Action OnShowRead;
	public System.Action OnShowUnread;
}

public class NotificationsPanelViewer : Viewer<bool, NotificationsPanelEvents>
{
	[SerializeField] private FrontlineButton moreOptionsButton;
	[SerializeField] private FrontlineButton closeButton;
	[SerializeField] private FrontlineButton showAllButton;
    [SerializeField] private FrontlineButton showReadButton;
    [SerializeField] private FrontlineButton showUnreadButton;
    [SerializeField] private ScriptableVariable<Transform> sidePanelTransformVariable;

	private CanvasGroup canvasGroup;

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	public override void Draw(bool isOpen)
	{
		if (isOpen)
		{
			Open();
		}
		else
		{
			Close();
        }

        // Runs on both opening and closing, so the more-options toggle always starts off after a
        // Draw.
        moreOptionsButton.SetIsOnWithoutNotify(false);
    }

	private void Open()
	{
		canvasGroup.alpha = 1;
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;
	}
	private void Close()
	{
		// Alpha 0 alone would still catch clicks, so interaction and raycast blocking are turned
		// off as well.
		canvasGroup.alpha = 0;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	protected override void InitEvents()
	{
        moreOptionsButton.onValueChanged += (value) => events.OnMoreOptionsClicked?.Invoke(value);
		closeButton.clicked += () => events.OnCloseClicked?.Invoke();
		// Each filter handler ignores the false value, so switching between filters raises only
		// the newly chosen one.
		showAllButton.onValueChanged += (value) =>
		{
			if (value)
			{
				events.OnShowAll?.Invoke();
			}
		};
		showReadButton.onValueChanged += (value) =>
		{
			if (value)
			{
				events.OnShowRead?.Invoke();
			}
		};
		showUnreadButton.onValueChanged += (value) =>
		{
			if (value)
			{
				events.OnShowUnread?.Invoke();
			}
		};
	}
}
