/*
 * Lays out children in a square grid of ceil(sqrt(childCount)) columns, placing them during the
 * vertical input pass because both SetLayout methods are empty. Cell height is scaled by gridSize
 * over the rows actually used, and a partly filled last row is shifted right by half the missing
 * cells' width.
 */
using UnityEngine;using UnityEngine.UI;

/// <summary>
/// Custom LayoutGroup component, allows the grid to have a square/adaptive cell/tile size.
/// </summary>
public class AdaptiveGrid : LayoutGroup
{
    public int spacing;

    private Vector2 cellSize;
    private int gridSize;
    private int childCount;

    public override void CalculateLayoutInputVertical()
    {
        // The base horizontal call refreshes rectChildren, which every later step reads.
        base.CalculateLayoutInputHorizontal();

        if (!TryCalculatedSizes())return;

        for (var i = 0; i < gridSize; i++)
        {
            // Full rows hold gridSize children and the last row holds the remainder; with 5
            // children and gridSize 3, row 1 holds 2 and offset is half a cell width.
            var count = childCount - i * gridSize >= gridSize ? gridSize : childCount % gridSize;
            var offset = ((gridSize - count) * cellSize.x) / 2f;

            for (var j = 0; j < gridSize; j++)
            {
                var index = i * gridSize + j;
                if (index >= childCount)
                {
                    return;
                }

                var x = j * (cellSize.x + spacing) + padding.left + offset;
                var y = i * (cellSize.y + spacing) + padding.top;

                var child = rectChildren[index];
                SetChildAlongAxis(child, 0, x, cellSize.x);
                SetChildAlongAxis(child, 1, y, cellSize.y);
            }
        }
    }

    private bool TryCalculatedSizes()
    {
        childCount = rectChildren.Count;
        if (childCount == 0) return false;
        CalculateGridSize();
        CalculateCellSize();
        return true;
    }
    private void CalculateGridSize()
    {
        gridSize = Mathf.CeilToInt(Mathf.Sqrt(childCount));
    }

    private void CalculateCellSize()
    {
        var width = (rectTransform.rect.width - padding.right - padding.left - (gridSize - 1) * spacing) / gridSize;
        var height = (rectTransform.rect.height - padding.top - padding.bottom - (gridSize - 1) * spacing) / gridSize;

        // Rows used is ceil(childCount/gridSize) by integer division; 5 children give 2 rows and
        // ratio 1.5, so a cell is half the usable height.
        var ratio = (float) gridSize/((childCount + gridSize-1)/gridSize);

        cellSize = new Vector2(width, ratio*height);
	}

	public override void SetLayoutHorizontal() { }
	public override void SetLayoutVertical() { }
}
