using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Lets ContentSizeFitter size the rect first, then clamps the result to a min and max size on each
/// axis.
/// </summary>
public class CustomContentSizeFitter : ContentSizeFitter
{
    public float minWidth;
    public float maxWidth = 500; // Adjust this to your desired maximum width.

    public float minHeight;
    public float maxHeight = 500; // Adjust this to your desired maximum height.

    private RectTransform rectTransform;

    protected override void Awake()
    {
        base.Awake();
        rectTransform = transform as RectTransform;
    }

    // Override this method to customize the fit width behavior.
    public override void SetLayoutHorizontal()
    {
        base.SetLayoutHorizontal();

        // Get the current size of the RectTransform.
        Vector2 currentSize = rectTransform.sizeDelta;

        // Apply the maximum width constraint.
        currentSize.x = Mathf.Clamp(currentSize.x, minWidth, maxWidth);

        // Set the modified width back to the RectTransform.
        rectTransform.sizeDelta = currentSize;
    }

    public override void SetLayoutVertical()
    {
        base.SetLayoutVertical();

        // Get the current size of the RectTransform.
        Vector2 currentSize = rectTransform.sizeDelta;

        // Apply the maximum height constraint.
        currentSize.y = Mathf.Clamp(currentSize.y, minHeight, maxHeight);

        // Set the modified height back to the RectTransform.
        rectTransform.sizeDelta = currentSize;
    }
}
