/*
 * Event asset carrying one ShortBookmarkData, filed under a Bookmarks submenu of Scriptable
 * Events.
 */
using UnityEngine;
using SELVEVIK.Data;
namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Bookmarks/Short Bookmark Event")]
    public class ScriptableShortBookmarkEvent : ScriptableEvent<ShortBookmarkData> { }
}
