/*
 * Variable asset holding one BookmarkData, created from the Bookmarks section of the asset menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Bookmarks/Bookmark Variable")]
    public class ScriptableBookmarkVariable : ScriptableVariable<BookmarkData>
    {

    }
}
