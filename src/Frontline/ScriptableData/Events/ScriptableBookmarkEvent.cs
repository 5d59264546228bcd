/*
 * Event asset type that carries a single BookmarkData payload to its listeners.
 */
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Bookmarks/Bookmark Event")]
    public class ScriptableBookmarkEvent : ScriptableEvent<BookmarkData>
    {
    }
}
