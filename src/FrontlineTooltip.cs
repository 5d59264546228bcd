/*
 * Shows a tooltip through FrontlineToolTipManager while the pointer is over a UI element, and on
 * mobile while the element is pressed. When showFullText is set, the message is copied from a
 * FrontlineText so that cut-off text can be read in full. No tooltip appears if that text already
 * fits its rectangle. A static flag shared by all tooltips removes the show delay while a press is
 * in progress, so dragging across buttons shows each tooltip at once.
 */
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A tooltip component that displays a message when hovering over a UI element.
/// </summary>
public class FrontlineTooltip : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
	[Tooltip("Shows the full text of the frontline text component, useful when the text is too long to be displayed in the UI")]
	public bool showFullText;

	[SerializeField] private FrontlineText frontlineText;

	[HideInInspector, Multiline]
	public string tooltipMessage;

	[SerializeField] private float delay;

	private static bool wasHoveringBefore;

	private RectTransform rectTransform;

	/// <summary>
	/// Initializes the tooltip by getting the RectTransform component and setting the tooltip message to the text component's content if necessary.
	/// </summary>
	private void Start()
	{
		transform.TryGetComponent<RectTransform>(out rectTransform);

		if (frontlineText == null && showFullText)
		{
			// Expects a FrontlineText on the same object when none is assigned and showFullText is
			// on.
			TryGetComponent(out frontlineText);
			tooltipMessage = frontlineText.text;
		}
	}

	/// <summary>
	/// Displays a tooltip message for the current object.
	/// </summary>
	private void ShowTooltip()
	{
		//if the frontlineText component is set, we can automatically set the tooltip message to equal to the text component's content
		if (frontlineText != null && showFullText)
			tooltipMessage = frontlineText.text;

		if (frontlineText != null && IsTextFullyVisible())
			return;

		// wasHoveringBefore is static, so a press on any tooltip makes the next one show with no
		// delay.
		if (!string.IsNullOrEmpty(tooltipMessage))
			FrontlineToolTipManager.Show(tooltipMessage, rectTransform, wasHoveringBefore ? 0 : delay);
	}

	/// <summary>
	/// Checks if the text component is fully visible within the bounds of the RectTransform component.
	/// </summary>
	private bool IsTextFullyVisible()
	{
		// Forces a mesh rebuild so the rendered size and character count reflect the current text.
		frontlineText.ForceMeshUpdate();

		Vector2 renderedTextSize = frontlineText.GetRenderedValues();
		Rect rectTransformRect = rectTransform.rect;

		bool isTextWidthSmallerThanRect = renderedTextSize.x > rectTransformRect.width;
		bool isTextHeightSmallerThanRect = renderedTextSize.y > rectTransformRect.height;

		bool isTyped = frontlineText.textInfo.characterCount < frontlineText.text.Length;

		// True only when the rendered width and height both lie within the rect and textInfo
		// counts at least as many characters as the string holds. Example: text rendered 120 wide
		// in a 100-wide rect returns false, so the tooltip is shown.
		return !(isTextWidthSmallerThanRect | isTextHeightSmallerThanRect | isTyped);
	}

	/// <summary>
	/// Displays the tooltip when the pointer enters the game object.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		ShowTooltip();

		//if the object this script is attached to is a mobile button, set the wasHoveringBefore flag to true
		//so that when the user drags from one button to another, the tooltip will be displayed according to the previous branch's flag result
		if (ApplicationConfig.IsMobile())
			wasHoveringBefore = true;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (ApplicationConfig.IsMobile())
			ShowTooltip();
		// Set on every platform, so after a press the next tooltip to show skips its delay until
		// the pointer is released.
		wasHoveringBefore = true;
	}

	/// <summary>
	/// Hides the tooltip when the pointer is released.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (ApplicationConfig.IsMobile())
			FrontlineToolTipManager.Hide();
		wasHoveringBefore = false;
	}

	/// <summary>
	/// Hides the tooltip when the pointer exits the game object.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		// Exit hides on every platform, while release hides only on mobile.
		FrontlineToolTipManager.Hide();
	}
}
