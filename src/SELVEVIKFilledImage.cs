/*
 * A write-only property that sets the fill amount of the Image on the same object, caching that
 * component on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class SELVEVIKFilledImage : MonoBehaviour
{
    private Image filledImage;

    public float UpdateFill
    {
        set
        {
            if (filledImage == null)
            {
                filledImage = GetComponent<Image>();
            }

            filledImage.fillAmount = value;
        }
    }
}
