/*
 * Sizes a tooltip and places it beside a UI element. Draw restores the text style captured in
 * Awake, sets the text, positions the tooltip, then sizes the text field. Sizing repositions the
 * tooltip if the text had to be narrowed to fit the canvas. SetPosition turns the element's
 * corners into screen pixels and picks a pivot from how close the element is to each screen edge.
 * GetPosition then turns that pivot into an anchor point just outside the element.
 */
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls how the tooltip looks and where it is placed.
/// </summary>
public class ToolTipViewer : Viewer<ToolTipData, NoEvents>
{
    #region Unity
	[SerializeField] private FrontlineText textField = null;
    #endregion Unity

	#region Fields

    /// <summary>
    /// Gap between tooltip and element. The borders are pixel distances from a screen edge within
    /// which the tooltip flips to the opposite side.
    /// </summary>
    private const float padding = 10f;
    private const float topBottomBorder = 100;
    private const float leftRightBorder = 100;
    private TextStyles.Type originalTextFieldStyle;
    private VerticalLayoutGroup layoutGroup;
    private Vector3[] corners;

    #endregion Fields

    #region Methods

    #region Unity Methods

    private void Awake()
    {
        layoutGroup = GetComponent<VerticalLayoutGroup>();
        // Captured once, so each Draw can undo the Description1 style that SetXRPosition applies.
        originalTextFieldStyle = textField.Style;
    }
    #endregion Unity Methods

    #region Protected Methods

    public override void Draw(ToolTipData data)
    {
        // Restoring the style first makes the text measurement in AdjustTextFieldSize use the
        // original style.
        ApplyTextStyle(originalTextFieldStyle);
        textField.text = data.Text;
        SetPosition(data.UiElement);
        AdjustTextFieldSize(data);
    }

    #endregion Protected Methods

    #region Private Methods

    /// <summary>
    /// Centers the tooltip under the element's bottom edge in world space, using corners 0
    /// (bottom-left) and 2 (top-right). It copies the element's rotation and shifts toward negative
    /// z by a tenth of the element's z scale so the tooltip sits in front.
    /// </summary>
    private void SetXRPosition(RectTransform uiElement)
    {
        var pivotY = 1f;
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.pivot = new Vector2(0.5f, pivotY);
        corners = new Vector3[4];
        uiElement.GetWorldCorners(corners);

        var v1 = corners[0];
        var v2 = corners[2];
        var height = v1.y;
        var width = v1.x + (v2.x - v1.x) / 2f;
        var position = new Vector3(width, height, v1.z - 0.1f * uiElement.lossyScale.z);
        rectTransform.position = position;
        rectTransform.eulerAngles = uiElement.eulerAngles;
        ApplyTextStyle(TextStyles.Type.Description1);
    }

    private void ApplyTextStyle(TextStyles.Type textStyle)
    {
        textField.Style = textStyle;
        textField.ApplyStyle();
    }

    private void AdjustTextFieldSize(ToolTipData data)
    {
        var canvasRect = textField.canvas.GetComponent<RectTransform>();
        var canvasWidth = canvasRect.rect.width;
        var canvasHeight = canvasRect.rect.height;
        var idealValues = textField.GetPreferredValues(textField.text, canvasWidth, canvasHeight);
        // Example: with canvas width 800 and preferred width 900, width becomes min(900, 800 - 20
        // - 50) = 730 and hasAdjustedWidth is true, since 900 + 20 > 800.
        var width = Mathf.Min(idealValues.x, canvasWidth - padding * 2 - 50f);
        var hasAdjustedWidth = idealValues.x + padding * 2 > canvasWidth;
        if (hasAdjustedWidth)
        {
            SetPosition(data.UiElement);
        }

        // While the width is clamped, the layout group stops controlling the child's width so the
        // sizeDelta below is kept.
        layoutGroup.childControlWidth = !hasAdjustedWidth;

        textField.rectTransform.sizeDelta = new Vector2(width, idealValues.y);
    }

    /// <summary>
    /// Sets the where the tooltip should be shown.
    /// </summary>
    private void SetPosition(RectTransform uiElement)
    {
        // With no element, the tooltip keeps its previous position.
        if (uiElement == null) return;
        var thisRectTransform = GetComponent<RectTransform>();

        var corners = new Vector3[4];
        uiElement.GetWorldCorners(corners);

        var min = corners[0];
        var max = corners[2];
        var rootCanvas = uiElement.GetRootCanvas();

        // Corners of an overlay canvas are already in screen pixels. Other render modes are
        // projected through the canvas camera.
        if (rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            min = rootCanvas.worldCamera.WorldToScreenPoint(min);
            max = rootCanvas.worldCamera.WorldToScreenPoint(max);
        }

        var leftSpace = min.x;
        var rightSpace = Screen.width - max.x;

        // Screen y grows upward, so min.y is the distance to the bottom edge. A small value gives
        // pivot y 0, which opens the tooltip above the element.
        var topSpace = min.y;
        var bottomSpace = Screen.height - max.y;

        var pivotX = leftSpace < leftRightBorder? 0 : rightSpace < leftRightBorder ? 1 : 0.5f;
        var pivotY = topSpace < topBottomBorder? 0 : bottomSpace < topBottomBorder? 1 : 0.5f;
        
        // An element away from every edge gets pivot y 1, which places the tooltip below it.
        if (pivotX == 0.5f && pivotY == 0.5f)
        {
            pivotY = 1;
        }
        thisRectTransform.pivot = new Vector2(pivotX, pivotY);
        thisRectTransform.position = GetPosition(thisRectTransform.pivot, min.x, max.x, min.y, max.y);
    }

    private Vector2 GetPosition(Vector2 pivot, float minX, float maxX, float minY, float maxY)
    {
        // Example: min (50, 500) and max (150, 540) on a 1920x1080 screen give pivot (0, 0.5).
        // That yields x = 150 + 10 = 160 and y = 520, so the tooltip opens to the element's right,
        // vertically centered.
        var positionX = pivot.y == 0.5f
            ? pivot.x == 0
                ? maxX
                : pivot.x == 0.5f
                    ? (maxX + minX) / 2f
                    : minX
            : pivot.x == 1
                ? maxX
                : pivot.x == 0.5f
                    ? (maxX + minX) / 2f
                    : minX;

        var positionY = pivot.y == 0
            ? maxY + padding
            : pivot.y == 0.5f
                ? (maxY + minY) / 2f
                : minY - padding;

        if (pivot.y == 0.5f)
        {
            positionX += pivot.x == 1 ? -padding : padding;
        }

        return new Vector2(positionX, positionY);
    }

    /// <summary>
    /// Maps an explicit direction to the pivot edge facing the element. Auto gives a centered
    /// pivot.
    /// </summary>
    private Vector2 DirectionToPivot(ToolTipData.Direction direction)
    {
        return direction switch
        {
            ToolTipData.Direction.Top => new Vector2(0.5f, 0),
            ToolTipData.Direction.Right => new Vector2(0, 0.5f),
            ToolTipData.Direction.Left => new Vector2(1, 0.5f),
            ToolTipData.Direction.Bottom => new Vector2(0.5f, 1),
            _ => 0.5f * Vector2.one
        };
    }

    /// <summary>
    /// Anchor point padding beyond the matching element edge. Auto returns (0.5, 0.5), not a point
    /// derived from the element.
    /// </summary>
    private Vector2 DirectionToPosition(ToolTipData.Direction direction, float minX, float maxX, float minY, float maxY)
    {
        return direction switch
        {
            ToolTipData.Direction.Top => new Vector2((minX + maxX) / 2f, maxY + padding),
            ToolTipData.Direction.Right => new Vector2(maxX + padding, (minY + maxY) / 2f),
            ToolTipData.Direction.Left => new Vector2(minX - padding, (minY + maxY) / 2f),
            ToolTipData.Direction.Bottom => new Vector2((minX + maxX) / 2f, minY - padding),
            _ => 0.5f * Vector2.one
        };
    }

    #endregion Private Methods

    #region Not Events
    protected override void InitEvents()
    {
    }

    /// <summary>
    /// The tooltip raises no events: a new NoEvents is returned each call and InitEvents subscribes
    /// nothing.
    /// </summary>
    public override NoEvents GetEvents()
    {
        return new NoEvents();
    }
    #endregion
    #endregion Methods
}
