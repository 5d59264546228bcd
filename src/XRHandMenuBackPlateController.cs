/*
 * Scales the back plate to cover the button grid whenever the grid reports an update, treating
 * each column as holding up to Rows buttons.
 */
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;

public class XRHandMenuBackPlateController : MonoBehaviour
{
    [SerializeField]
    private GridObjectCollection buttonCollection;
    [SerializeField]
    private float zDepth;

    private void Awake()
    {
        buttonCollection.OnCollectionUpdated += CalculateSize;
    }

    private void OnDestroy()
    {
        buttonCollection.OnCollectionUpdated -= CalculateSize;
    }

    private void CalculateSize(BaseObjectCollection collection)
    {
        int rows = buttonCollection.Rows;
        float width = buttonCollection.CellWidth;
        float height = buttonCollection.CellHeight;

        int amount = buttonCollection.transform.childCount;
        // Ceiling of amount / rows. With 3 rows, 7 buttons give 2 + 1 = 3 columns and a height of
        // 3 cells, while 2 buttons give 1 column and a height of 2. Rows must not be 0, or the
        // division throws.
        int columns = (int)(amount / rows + Mathf.Clamp01(amount % rows));
        Vector3 scale = new()
        {
            z = zDepth,
            y = Mathf.Clamp(amount, 0, rows) * height,
            x = columns * width
        };

        transform.localScale = scale;
    }


}
