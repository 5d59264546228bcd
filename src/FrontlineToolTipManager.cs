using MaterialUI;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Manages tooltips for elements.
/// </summary>
public class FrontlineToolTipManager : SingletonMonoBehavior<FrontlineToolTipManager>
{
	#region Properties

	/// <summary>
	/// Parent for created tooltips; Show does nothing while this is unassigned.
	/// </summary>
	[SerializeField] private Canvas canvas = null;

	#endregion Properties

	#region Fields

	private RectTransform currentUiElement = null;
	private ToolTipViewer currentTooltip = null;
	private Coroutine delayedTooltipOpen = null;
	private Canvas currentUiElementCanvas = null;
	private bool openExternally;
	#endregion Fields

	#region Methods

	#region Public Methods
	/// <summary>
	/// Shows a tooltip.
	/// </summary>
	/// <param name="tooltip">The tooltip message to show.</param>
	/// <param name="uiElement">The UI element to show the tooltip for.</param>
	/// <param name="afterSeconds">The tooltip will show after the seconds has elapsed.</param>
	/// <param name="direction">From which direction the tooltip should open up.</param>
	public static void Show(string tooltip, RectTransform uiElement, float afterSeconds = -1, ToolTipData.Direction direction = ToolTipData.Direction.Auto, bool openExternally = false)
	{
		if (SingletonMonoBehavior<FrontlineToolTipManager>.Instance == null || SingletonMonoBehavior<FrontlineToolTipManager>.Instance.canvas == null) return;

		// Clears any previous tooltip and pending delay first. That also resets openExternally,
		// which is set again just after.
		Hide();

		if (openExternally)
		{
			SingletonMonoBehavior<FrontlineToolTipManager>.Instance.openExternally = true;
		}

		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentUiElement = uiElement;
		// Stored for the mouse hit test, which needs the element's canvas camera.
		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentUiElementCanvas = uiElement.GetRootCanvas();

		// A zero or negative delay, including the default -1, shows the tooltip immediately.
		if (afterSeconds <= 0f)
		{
			SingletonMonoBehavior<FrontlineToolTipManager>.Instance.ShowToolTip(tooltip, uiElement, direction);
			return;
		}

		if (SingletonMonoBehavior<FrontlineToolTipManager>.Instance.delayedTooltipOpen != null)
		{
			SingletonMonoBehavior<FrontlineToolTipManager>.Instance.StopCoroutine(SingletonMonoBehavior<FrontlineToolTipManager>.Instance.delayedTooltipOpen);
		}

		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.delayedTooltipOpen = SingletonMonoBehavior<FrontlineToolTipManager>.Instance.StartCoroutine(SingletonMonoBehavior<FrontlineToolTipManager>.Instance.ShowDelayedTooltip(tooltip, uiElement, afterSeconds, direction));
	}
	
	/// <summary>
	/// Will show the tooltip after a number of seconds.
	/// </summary>
	/// <param name="tooltip">The tooltip message to show.</param>
	/// <param name="uiElement">The UI element to show the tooltip for.</param>
	/// <param name="seconds">The tooltip will show after the seconds has elapsed.</param>
	/// <param name="direction">From which direction the tooltip should open up.</param>
	private System.Collections.IEnumerator ShowDelayedTooltip(string tooltip, RectTransform uiElement, float seconds, ToolTipData.Direction direction)
	{
		yield return new WaitForSeconds(seconds);
		ShowToolTip(tooltip, uiElement, direction);
		// Cleared after showing so a later Hide does not stop a coroutine that has already
		// finished.
		delayedTooltipOpen = null;
	}
	
	/// <summary>
	/// Shows a tooltip.
	/// </summary>
	/// <param name="tooltip">The tooltip message to show.</param>
	/// <param name="uiElement">The UI element to show the tooltip for.</param>
	/// <param name="direction">From which direction the tooltip should open up.</param>
	private void ShowToolTip(string tooltip, RectTransform uiElement, ToolTipData.Direction direction)
	{
		// The tooltip is created under the manager's canvas, not under the element.
		currentTooltip = ViewersManager.GetViewer<ToolTipViewer>(canvas.transform);
		currentTooltip.Draw(new ToolTipData
		{
			Text = tooltip,
			UiElement = uiElement,
			direction = direction
		});
	}

	/// <summary>
	/// Hides the tooltip.
	/// </summary>
	public static void Hide()
	{
		if (SingletonMonoBehavior<FrontlineToolTipManager>.Instance == null) return;
		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.openExternally = false;

		if (SingletonMonoBehavior<FrontlineToolTipManager>.Instance.delayedTooltipOpen != null)
		{
			SingletonMonoBehavior<FrontlineToolTipManager>.Instance.StopCoroutine(SingletonMonoBehavior<FrontlineToolTipManager>.Instance.delayedTooltipOpen);
		}

		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.delayedTooltipOpen = null;

		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentUiElement = null;

		// Destroy is deferred, so the old tooltip remains until the frame ends.
		if (SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentTooltip != null)
			Destroy(SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentTooltip.gameObject);

		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentUiElementCanvas = null;

		SingletonMonoBehavior<FrontlineToolTipManager>.Instance.currentTooltip = null;
	}

	#endregion Public Methods

	#region Unity Methods

	private void Update()
	{
		// Runs every frame and hides the tooltip once the element is inactive, or once the mouse
		// is outside it (the MRTK pointer's focus, for a tooltip opened externally).
		if (currentUiElement == null || currentUiElement.gameObject == null) return;

		if (currentUiElement.gameObject.activeInHierarchy 
		    && (openExternally ? IsMRTKElementFocused() : RectTransformUtility.RectangleContainsScreenPoint(currentUiElement, Input.mousePosition,
			    currentUiElement.GetRootCanvas().worldCamera)))
			return;
		
		Hide();
	}

	#endregion Unity Methods

	#region Private Methods

	private bool IsMRTKElementFocused()
	{
		// Walks up the parents of the MRTK pointer target to see if it lies inside the current
		// element.
		var inputPointer = PointerUtils.GetPointer<IMixedRealityPointer>(Handedness.Any);
		if (inputPointer == null || inputPointer.Result == null) return false;
		var pointerTarget = inputPointer.Result.CurrentPointerTarget;

		if (!pointerTarget) return false;

		for (var transform = pointerTarget.transform; transform != null; transform = transform.transform.parent)
		{
			if (transform == currentUiElement.transform)
				return true;
		}

		return false;
	}
	
	/// <summary>
	/// Checks if mouse is inside the bounds of the current UI Element
	/// </summary>
	private bool IsMouseInsideCurrentUIElement()
	{
		if (!currentUiElement.gameObject.activeInHierarchy)
			return false;
		
		var mousePosition = Input.mousePosition;
		
		// Overlay canvases need no camera for the hit test; other render modes use the canvas
		// camera.
		if (currentUiElementCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
			return RectTransformUtility.RectangleContainsScreenPoint(currentUiElement, mousePosition);

		return RectTransformUtility.RectangleContainsScreenPoint(currentUiElement, mousePosition, currentUiElementCanvas.worldCamera);
	}
	#endregion Private Methods

	#endregion Methods
}
