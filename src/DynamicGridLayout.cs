/*
 * Keeps a GridLayoutGroup filling its parent's width after screen size changes. It does this
 * either by widening the horizontal spacing between cells of unchanged size or by resizing the
 * cells so a whole number of them fits per row. Awake caches the grid, its starting cell width and
 * its height-to-width ratio. Update polls the screen size and, on any change, starts a coroutine
 * that runs one of the two fit methods two frames later. The fit methods read the RectTransform
 * width and padding at call time, so Awake must have run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// It is used to adaptive design of grid layout.
/// </summary>
[RequireComponent(typeof(GridLayoutGroup))]
public class DynamicGridLayout : MonoBehaviour
{
    /// <summary>
    /// Approach types of the layout.
    /// </summary>
    [SerializeField] private bool fitByResize = false;

    private GridLayoutGroup grid;
    private Vector2 prevScreenSz = Vector2.zero;
    /// <summary>
    /// Subtracted from each computed spacing or cell size, so the filled row ends up one unit
    /// narrower than the available width.
    /// </summary>
    private const float safetyWidth = 1f;
    /// <summary>
    /// Upper bound of the FitByResize search; the loop tries 1 to 19 cells per row.
    /// </summary>
    private const float maxCellsPerRow = 20f;

    /// <summary>
    /// Min spacing between two cells in one row.
    /// </summary>
    [SerializeField] private float minSpacing = 10f;

    private float origCellWidth;
    private float cellRatio;

    /// <summary>
    /// Caching the needed attributes like the initial width and height of the cell.
    /// </summary>
    private void Awake()
    {
        transform.TryGetComponent<GridLayoutGroup>(out grid);
        // Height over width; for example, a 100x150 cell gives 1.5, so resized cells keep their
        // proportions.
        cellRatio = grid.cellSize.y / grid.cellSize.x;
        origCellWidth = grid.cellSize.x;
    }

    /// <summary>
    /// Using spacing approach.
    /// </summary>
    public void FitBySpacing()
    {
        // available the width of the current parent component
        float parentWidth = grid.transform.GetComponent<RectTransform>().sizeDelta.x;
        // actual width
        float realWidth = grid.padding.left + grid.padding.right;
        // potential size of a single cell
        float origCellWidth = grid.cellSize.x;
        // the largest number of elements fit into a single row
        int fitCells = Mathf.FloorToInt((parentWidth - realWidth + minSpacing) / (origCellWidth + minSpacing));

        // Example: parent width 500, padding 20, cell 100 and minSpacing 10 give floor(490 / 110)
        // = 4 cells and a spacing of (500 - 20 - 400) / 3 - 1 ≈ 25.67. With one cell or none the
        // spacing is left unchanged, which also keeps the division by fitCells - 1 away from zero.
        // The cell width used here is the grid's current cell size, not the cached field.
        if (fitCells > 1)
        {
            // calculating the spacing that is going to be applied
            float newSpacing = (parentWidth - realWidth - fitCells * origCellWidth) / (fitCells - 1) - safetyWidth;
            grid.spacing = new Vector2(newSpacing, grid.spacing.y);
        }
    }

    /// <summary>
    /// Using resize approach.
    /// </summary>
    public void FitByResize()
    {
        float parentWidth = grid.transform.GetComponent<RectTransform>().sizeDelta.x;
        float realWidth = grid.padding.left + grid.padding.right;
        float spacing = grid.spacing.x;
        // Starting at infinity makes the first candidate always win.
        float closestValue = float.PositiveInfinity;
        for (int i = 1; i < maxCellsPerRow; i++)
        {
            // Size of element
            // padding + spacing * (n-1) + n * s = a  - safetyWidth
            // s = (a - padding + spacing - safetyWidth) / n - spacing
            float s = (parentWidth - realWidth + spacing - safetyWidth) / i - spacing;
            // Candidates shrink as i grows, so once one is no closer to origCellWidth than the
            // best so far, no later one will be. Example: width 500, padding 20 and spacing 10
            // give 479, 234.5, 153, 112.25, 87.8 and 71.5; against 100 the search stops at 71.5
            // and keeps 87.8.
            if (Mathf.Abs(s - origCellWidth) >= Mathf.Abs(closestValue - origCellWidth))
                break;

            closestValue = s;
        }

        grid.cellSize = new Vector2(closestValue, closestValue * cellRatio);
    }

    public void FitNextFrame(bool bySpacing)
    {
        StartCoroutine(FitNextFrameCo(bySpacing));
    }

    private System.Collections.IEnumerator FitNextFrameCo(bool bySpacing)
    {
        // Waits two frames before fitting, so the width is measured after layout has had frames to
        // respond to the new screen size.
        yield return null;
        yield return null;
        if (bySpacing)
        {
            FitBySpacing();
        }
        else
        {
            FitByResize();
        }
    }

    private void Update()
    {
        Vector2 screenSz = new Vector2(Screen.width, Screen.height);
        // prevScreenSz starts at zero, so the first Update also triggers a fit; fitByResize false
        // selects the spacing approach.
        if (prevScreenSz != screenSz)
        {
            FitNextFrame(!fitByResize);
            prevScreenSz = screenSz;
        }
    }
}
