/*
 * Variable asset holding one ShortBookmarkData, created from the Bookmarks section of the asset
 * menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Bookmarks/Short Bookmark Variable")]
    public class ScriptableShortBookmarkVariable : ScriptableVariable<ShortBookmarkData>
    {

    }
}
