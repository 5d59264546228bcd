using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Context menu class. Has all of the context menu data including position and items.
/// </summary>
public class ContextMenuData
{
	public Canvas ParentCanvas;
	public List<ContextMenuItemData> Items;
    public bool UseMouseLocation;
    public RectTransform ClickedUIElement;

    public bool OpenFromToggle;
}

public class ContextMenuEvents
{
    public System.Action OnContextMenuClicked;
    public System.Action OnPressedOutsideContextMenu;
}

/// <summary>
/// Script for managing the context menu and its items. This manages the drawing and creation of the items.
/// </summary>
public class ContextMenuViewer : Viewer<ContextMenuData, ContextMenuEvents>, IPointerEnterHandler, IPointerExitHandler
{
	#region Unity
	
	[SerializeField] private Viewer<ContextMenuItemData, ContextMenuEvents> contextMenuItemPrefab = default;
	[SerializeField] private GameObject dividerPrefab = default;
	[SerializeField] private Transform content = default;

	#endregion Unity

	#region Variables

	private Canvas parentCanvas;
	private bool isFocused;
	private bool isToggle;
	private bool lastItemWasDivider;
	private Vector2 positionPercents;
	private RectTransform uiTarget;
	private List<Viewer<ContextMenuItemData, ContextMenuEvents>> allItems = new List<Viewer<ContextMenuItemData, ContextMenuEvents>>();

	#endregion Variables

	#region Methods

	#region Public Methods
	
	/// <summary>
	/// Draws the context menu and moves it to a position passed to it.
	/// </summary>
	public override void Draw(ContextMenuData data)
	{
		// Checks if the context menu has any items and removes them
		DestroyAllChildren();
        // Toggle mode lets Update ignore clicks on the opening element, so the toggle itself can
        // close the menu.
        isToggle = data.OpenFromToggle;
        parentCanvas = data.ParentCanvas;

		// Consecutive empty-text items collapse into one divider. The divider check runs before
		// IsVisible, so an empty-text item draws a divider whatever its visibility.
		foreach (ContextMenuItemData item in data.Items)
		{
			// Draws a divider for items without text
			if (string.IsNullOrEmpty(item.Text?.Invoke()))
			{
				// lastItemWasDivider keeps its value between draws, so the first divider of a new
				// draw is skipped if the previous draw ended on a divider.
				if (!lastItemWasDivider)
				{
					Instantiate(dividerPrefab, content);
					lastItemWasDivider = true;
				}

				continue;
			}

			// Dynamically changes the context menu items based on logic.
			// If the conditions defined are true it will show the button otherwise not.
			if (item.IsVisible != null && !item.IsVisible.Invoke())
			{
				continue;
			}

			// Creates an item in the context menu based on data passed to it
			var menuItem = Instantiate(contextMenuItemPrefab, content);

            // Text is invoked again here, so each visible item's Text runs at least three times
            // per draw.
            menuItem.gameObject.name = $"{item.Text?.Invoke()} Option";
			// Draws the menu items
			menuItem.Draw(item);
			allItems.Add(menuItem);
			lastItemWasDivider = false;
		}

		// Resizes the context menu to the size of the canvas
		if (TryGetComponent<CopyRectSize>(out var copyRectSize))
		{
			copyRectSize.CopyWidth = true;
		}

        // Mouse placement without an element, element placement when the mouse is not used, and
        // mouse placement beside an element otherwise.
        if (data.UseMouseLocation && data.ClickedUIElement == null)
        {
			// Sets the position of the context menu to the mouse position when the button is clicked.
            uiTarget = null;
            MoveToMousePosition();
        }
        else if(data.UseMouseLocation == false)
        {
            MoveToUIPosition(data.ClickedUIElement);
        }
        else
        {
            MoveToMousePositionAndAvoidUIElement(data.ClickedUIElement);
        }

    }
	
	/// <summary>
	/// Moves the context menu to the bottom of the app window and makes it stretch the width of the app window.
	/// </summary>
	private void OpenMobileContextMenu()
    {
        var rectTransform = GetComponent<RectTransform>();

        if (content.TryGetComponent<ContentSizeFitter>(out var sizeFitter))
        {
            sizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        }
        // wait for next frame to apply ContentSizeFitter
        StartCoroutine(MoveUp(rectTransform));
    }

    private IEnumerator MoveUp(RectTransform rectTransform)
    {
        // wait for next frame to apply ContentSizeFitter
        yield return null;
        var originalHeight = rectTransform.rect.height;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.right;
        rectTransform.offsetMin = new Vector2(0, rectTransform.offsetMin.y);
        rectTransform.offsetMax = new Vector2(0, rectTransform.offsetMax.y);
        rectTransform.pivot = new Vector2(0.5f, 1);
        var targetPosition = new Vector2(0, originalHeight);
        // t rises by five per second, so the slide takes about 0.2 seconds. The final assignment
        // snaps to the exact target because t usually stops short of 1.
        for (float t = 0; t <= 1f; t += Time.deltaTime * 5)
        {
            rectTransform.anchoredPosition = Vector2.Lerp(Vector2.zero, targetPosition, t);
            yield return null;
        }

        rectTransform.anchoredPosition = targetPosition;
    }

    /// <summary>
    /// Destroys the button items contained in the context menu
    /// </summary>
    private void DestroyAllChildren()
    {
        // Destroy is deferred to the end of the frame, so the old children still exist while the
        // new items are instantiated.
        foreach (Transform child in content)
        {
            if (child != content)
            {
                Destroy(child.gameObject);
            }
        }
    }
    #endregion Public Methods

    #region Protected Methods
    
    /// <summary>
    /// Subscribes to events on different buttons contained in the context menu.
    /// </summary>
    protected override void InitEvents()
    {
        foreach (var item in allItems)
        {
            item.GetEvents().OnContextMenuClicked += () =>
            {
                events.OnContextMenuClicked?.Invoke();
            };
        }
    }

    #endregion Protected Methods

    #region Private Methods

    /// <summary>
    /// Method to handle moving to the mouse position
    /// </summary>
    private void MoveToMousePosition()
    {
        MoveToPosition(Input.mousePosition);
    }

    /// <summary>
    /// Each corner scores the distance to its nearest side edge plus the distance to its nearest
    /// top or bottom edge, and the lowest score wins. On a 1920x1080 canvas, a corner at (100,1000)
    /// scores 100+80=180.
    /// </summary>
    private (int cornerNumber, Vector2 corner) GetCornerThatClosestToScreenEdges(RectTransform uiElement)
    {
        var corners = new Vector3[4];
        uiElement.GetWorldCorners(corners);

        // For an overlay canvas, world corners are already screen pixels; other render modes are
        // projected through the canvas camera.
        if (uiElement.GetRootCanvas().renderMode != RenderMode.ScreenSpaceOverlay)
        {
            corners = corners.Select(corner => uiElement.GetRootCanvas().worldCamera.WorldToScreenPoint(corner)).ToArray();
        }

        var closestPoint = 0;
        var sumOfDistanceClosestPoint = float.MaxValue;

        for (var i = 0; i < 4; i++)
        {
            var currentSumOfDistance = Mathf.Min(corners[i].x, parentCanvas.pixelRect.width - corners[i].x) +
                    Mathf.Min(corners[i].y, parentCanvas.pixelRect.height - corners[i].y);

            if (currentSumOfDistance < sumOfDistanceClosestPoint)
            {
                closestPoint = i;
                sumOfDistanceClosestPoint = currentSumOfDistance;
            }
        }


        return (closestPoint, corners[closestPoint]);
    }

    /// <summary>
    /// Method to handle moving to UI position
    /// </summary>
    private void MoveToUIPosition(RectTransform uiElement)
    {
        uiTarget = uiElement;
        var (closePoint, closestPointPosition) = GetCornerThatClosestToScreenEdges(uiElement);
        var elementPixelHeight = uiElement.rect.height * parentCanvas.scaleFactor;

        // Corner indices follow GetWorldCorners: 0 bottom left, 1 top left, 2 top right, 3 bottom
        // right.
        switch (closePoint)
        {
            // open up
            case 1: // top left
            case 2: // top right
                {
                    // An element near the top shifts the target down by its height; one near the
                    // bottom shifts it up.
                    MoveToPosition(closestPointPosition - elementPixelHeight * Vector2.up);
                    break;
                }
            // open down
            case 0: // bottom left
            case 3: // bottom right
                {
                    MoveToPosition(closestPointPosition + elementPixelHeight * Vector2.up);
                    break;
                }
        }
    }

    private void MoveToMousePositionAndAvoidUIElement(RectTransform uiElement)
    {
        Debug.LogError("move to mouse position + ui element not implemented", uiElement.gameObject);
    }

    private void MoveToPosition(Vector2 targetPosition)
    {
        var scaleFactor = parentCanvas.scaleFactor;
        var parentCanvasWidth = parentCanvas.pixelRect.width;
        var parentCanvasHeight = parentCanvas.pixelRect.height;

        // Get position on screen from position in pixels.
        positionPercents = new Vector2(targetPosition.x / Screen.width, targetPosition.y / Screen.height);

        // Find out the ratio of the screen this point is on and round it to 0 (left / bottom) or 1 (right / top).
        var xEdge = Mathf.RoundToInt(positionPercents.x);
        // Rounding picks the nearest edge: 0.75 rounds to 1, so the pivot sits on the right and
        // the menu extends left, away from that edge.
        var yEdge = Mathf.RoundToInt(positionPercents.y);

        // Get position in pixels on the parent canvas.
        // This way the canvases scale factor is taken into account when getting the anchored position.
        // this fixes the issue where the context menu was not in the correct position within the app window.
        var xPosition = positionPercents.x * parentCanvasWidth / scaleFactor;
        // Example: 0.75 * 1920 / 1.5 scale factor gives 960 canvas units.
        var yPosition = positionPercents.y * parentCanvasHeight / scaleFactor;

        // Make context menu open in correct direction based on its position on the screen.
        var thisRectTransform = (RectTransform)transform;
        thisRectTransform.pivot = new Vector2(xEdge, yEdge);

        // Set all anchors to 0 because we already put the correct offset into the pivot.
        var anchorTransform = thisRectTransform;
        // Anchors at the bottom left make anchoredPosition measured from the canvas corner,
        // matching the computed position.
        anchorTransform.anchorMin = anchorTransform.anchorMax = Vector2.zero;

        // Move context menu to position!
        thisRectTransform.anchoredPosition = new Vector2(xPosition, yPosition);
    }

    private void Update()
    {
        // Clicks while the pointer is over the menu never count as outside presses.
        if (isFocused)
        {
            return;
        }

        if (events == null)
        {
            return;
        }

        if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2)) // 0 = left 1 = right 2 = middle
        {
            return;
        }

        if (isToggle && uiTarget != null && EventSystem.current.currentSelectedGameObject == uiTarget.gameObject)
        {
            return;
        }

        events.OnPressedOutsideContextMenu?.Invoke();
        // Clearing uiTarget stops LateUpdate from following the element after the menu is
        // dismissed.
        uiTarget = null;
    }

    private void LateUpdate()
    {
        // While an element is targeted, the menu is re-placed every frame so it tracks a moving
        // element; otherwise the stored fractions are rescaled to the current canvas.
        if (uiTarget != null)
        {
            MoveToUIPosition(uiTarget);
            return;
        }

        var scaleFactor = parentCanvas.scaleFactor;
        var parentCanvasWidth = parentCanvas.pixelRect.width;
        var parentCanvasHeight = parentCanvas.pixelRect.height;


        // Get position in pixels on the parent canvas.
        // This way the canvases scale factor is taken into account when getting the anchored position.
        // this fixes the issue where the context menu was not in the correct position within the app window.
        var xPosition = positionPercents.x * parentCanvasWidth / scaleFactor;
        var yPosition = positionPercents.y * parentCanvasHeight / scaleFactor;

        ((RectTransform)transform).anchoredPosition = new Vector2(xPosition, yPosition);
    }
    #endregion Private Methods

    #region Unity Events

    /// <summary>
    /// Method to handle if mouse is hovering over the context menu
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isFocused = true;
    }

    /// <summary>
    /// Method to handle if mouse is not hovering over the context menu
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isFocused = false;
    }

    #endregion Unity Events

    #endregion Methods
}
