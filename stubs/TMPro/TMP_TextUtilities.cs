// Stand-in for TextMesh Pro (TMPro.TMP_TextUtilities): which link lies under a screen position, from
// the character boxes of the text's plain layout.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>The index in textInfo.linkInfo of the link whose characters hold the position, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rectTransform = text.rectTransform;
            if (rectTransform == null
                || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, new Vector2(position.x, position.y), camera, out Vector2 local))
            {
                return -1;
            }
            TMP_TextInfo info = text.textInfo;
            for (int i = 0; i < info.linkCount; i++)
            {
                TMP_LinkInfo link = info.linkInfo[i];
                for (int j = link.linkTextfirstCharacterIndex; j < link.linkTextfirstCharacterIndex + link.linkTextLength; j++)
                {
                    TMP_CharacterInfo c = info.characterInfo[j];
                    if (local.x >= c.bottomLeft.x && local.x <= c.topRight.x && local.y >= c.bottomLeft.y && local.y <= c.topRight.y)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
