/*
 * Rotates a UI element around its Z axis by a relative number of degrees, and recolours its Image
 * from a hex colour string; both are public and take one argument, so UI events can call them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManipulateGameObject : MonoBehaviour
{
    public void RotateRectTransform(float degree)
    {
        RectTransform t = (RectTransform) transform;
        t.eulerAngles += new Vector3(0, 0, degree);
    }

    public void SetImageColor(string colorString)
    {
        if (string.IsNullOrEmpty(colorString))
        {
            return;
        }
        // A hex string is accepted with or without its leading hash, so both forms parse the same
        // way.
        if (colorString[0] != '#')
        {
            colorString = "#" + colorString;
        }
        
        Image i = GetComponent<Image>();
        if (i == null)
        {
            return;
        }
        if (!ColorUtility.TryParseHtmlString(colorString, out Color color))
        {
            return;
        }
        i.color = color;
    }
}
