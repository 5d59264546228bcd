/*
 * Each frame with keepProportions set, sets one uniform local scale so the element's rect, under
 * its parent's world scale, fits inside maxPercent of the screen on both axes. The scale is
 * clamped to the range 0.1 to 1.
 */
using UnityEngine;

[ExecuteAlways]
public class ScaleFitter : MonoBehaviour
{
    public float maxPercent = 0.9f;
    public bool keepProportions = true;
    
    private RectTransform rectTrans;
    private Vector2 origSize;

    private void Awake()
    {
        rectTrans = (RectTransform)transform;
        origSize = new Vector2(Width, Height);
    }

    void Update()
    {
        if (keepProportions)
        {
            FitScale();
        }
        else
        {
            FitWidthHeight();
        }
    }

    private void FitWidthHeight()
    {
        
    }

    private float Width
    {
        get
        {
            return rectTrans.rect.width * transform.lossyScale.x;
        }
    }

    private float Height
    {
        get
        {
            return rectTrans.rect.height * transform.lossyScale.y;
        }
    }

    private void FitScale()
    {
        float w = Width / Screen.width;
        // Example: screen 1920 by 1080, maxPercent 0.9, rect 1000 by 1200, parent scale 1 gives hw
        // 1.728 and hh 0.81, so the scale is 0.81.
        float hw = (Screen.width * maxPercent) / (rectTrans.rect.width * transform.parent.lossyScale.x);
        float h = Height / Screen.height;
        float hh = (Screen.height * maxPercent) / (rectTrans.rect.height * transform.parent.lossyScale.y);
        float newScaleRatio = Mathf.Min(hw, hh);
        newScaleRatio = Mathf.Clamp(newScaleRatio, 0.1f, 1f);
        // Only the x scale is compared, which is enough because the scale is always set uniformly.
        if (transform.localScale.x != newScaleRatio)
        {
            Debug.Log($"Scaling {gameObject.name} to {newScaleRatio}");
            transform.localScale = Vector3.one * newScaleRatio;
        }
    }
}
