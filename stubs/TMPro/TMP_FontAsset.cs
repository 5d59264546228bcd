// Stand-in for TextMesh Pro (TMPro.TMP_FontAsset): a font asset, held by reference; nothing renders.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
