using System.Collections.Generic;
using SELVEVIK.Data;

namespace Frontline.ScriptableData {
    /// <summary>
    /// Template for creating Events of <see cref="bool"/>, <see cref="List{T}"/> of <see cref="string"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex Render WELSANIA event): Scriptable Events/Event <bool, List<string>> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<bool,List<string>>")]
    public class ScriptableBoolStringListEvent : Events.ScriptableEvent<bool, List< string>> { }
}
