/*
 * Keeps this object's LayoutElement preferred height in step with another RectTransform's
 * preferred height, capped at MaxSize, and also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class CopyRectSize : MonoBehaviour
{
    public RectTransform CopyFrom;
    public bool CopyHeight;
    public float LastSize;
    public float MinSize;
    public float MaxSize = 500;
    private LayoutElement ThisLayout;
    private float ThreshHold = 0.1f;
    public float Additive = 0;
    private float lastMaxSize;

    void Start()
    {
        if (!ThisLayout)
        {
            ThisLayout = transform.GetComponent<LayoutElement>();
        }
    }

    void Update()
    {
        // This is read before the CopyHeight check, so a MaxSize edit made while copying is off is
        // picked up once copying is turned back on.
        var MaxSizeUpdated = lastMaxSize != MaxSize;
        
        if (!CopyHeight)
        {
            return;
        }
        
        // LastSize stores the source's preferred height but is compared to its current rect
        // height. For example, with LastSize 100 and a rect height of 100.05, nothing updates,
        // while a height of 100.2 does.
        if (Mathf.Abs(CopyFrom.rect.size.y - LastSize) > ThreshHold || MaxSizeUpdated)
        {
            lastMaxSize = MaxSize;
            
            var size = LayoutUtility.GetPreferredHeight(CopyFrom);
            var th = transform.GetComponent<LayoutElement>();
            // With a source preferred height of 650 and MaxSize 500, this height becomes 500 while
            // LastSize records 650.
            th.preferredHeight = Mathf.Min(size, MaxSize);
            LastSize = size;
            
            Debug.Log(size + " : " + LastSize);
        }
    }

    private float GetNewPrefferdHeight(float oldValue)
    {
        var newPrefferedHeight = oldValue + Additive;
        var newPrefferedHeight01 = Mathf.Clamp(newPrefferedHeight, MinSize, MaxSize);
        return newPrefferedHeight01;
    }

}
