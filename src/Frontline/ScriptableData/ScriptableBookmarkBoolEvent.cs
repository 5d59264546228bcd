using SELVEVIK.Data;

namespace Frontline.ScriptableData {
    /// <summary>
    /// Template for creating Events of <see cref="ShortBookmarkData"/>, <see cref="bool"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex Short Bookmark Bool Event): Scriptable Events/ Bookmarks/ Short Bookmark Bool Event -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Bookmarks/Short Bookmark Bool Event")]
    public class ScriptableBookmarkBoolEvent : Events.ScriptableEvent<ShortBookmarkData, bool>
    {
        
    }
}
