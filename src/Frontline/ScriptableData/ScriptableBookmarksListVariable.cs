/*
 * Variable asset holding a list of ShortBookmarkData entries, created from the Bookmarks asset
 * menu section.
 */
using Frontline.ScriptableData.Variables;
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Bookmarks/Bookmarks List")]
    public class ScriptableBookmarksListVariable : ScriptableVariable<List<ShortBookmarkData>>
    {

    }
}
