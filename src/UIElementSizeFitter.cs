/*
 * On start, sets the LayoutElement's preferred width or height from the shorter screen side,
 * converted to canvas units, minus an offset, then forces a layout rebuild after a delay.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Tools;


[RequireComponent(typeof(LayoutElement))]
public class UIElementSizeFitter : MonoBehaviour
{
    enum FitType
    {
        Horizontal,
        Vertical
    }

    LayoutElement layoutElement;
    [SerializeField]
    FitType fitType;
    [SerializeField]
    Vector2 offsets;
    [SerializeField]
    private bool runOnDesktop = true;
    [SerializeField] private bool runOnMobile = true;

    void Start()
    {
        if(!runOnDesktop)
            return;
        layoutElement = GetComponent<LayoutElement>();
        Canvas rootCanvas = layoutElement.GetComponentInParent<Canvas>().rootCanvas;
        // Example: a 2560x1440 screen with a root scaleFactor of 1.5 gives 960; with an offsets.x
        // of 60, horizontal fitting sets a preferred width of 900.
        float smallestScreenSize = Mathf.Min(Screen.width, Screen.height) / rootCanvas.scaleFactor;

        if (fitType == FitType.Horizontal)
        {
            layoutElement.preferredWidth = smallestScreenSize - offsets.x;
        }
        else
        {
            // Height uses the same canvas-unit size as width: 540 stays 540, before the y offset
            // is subtracted.
            layoutElement.preferredHeight =
                smallestScreenSize - offsets.y;
        }
        
        // The rebuild is requested through CallInXFrames with a count of 10.
        Functions.instance.CallInXFrames(() =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
        }, 10);
    }
}
