/*
 * Picks the bold or regular TextMeshPro font for a text style, and carries a character spacing
 * value.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class AppFont
{
    public TMP_FontAsset Regular;
    public TMP_FontAsset Bold;
    public int characterSpacing = 0;

    public TMP_FontAsset Get(TextStyle style)
    {
        if (style.Bold)
        {
            return Bold;
        }

        return Regular;
    }
}
