using SELVEVIK.Data.Users;

namespace Frontline.ScriptableData
{
    /// <summary>
    /// Template for creating Events of <see cref="AppUserShort"/> type <br/>
    /// <b>Usage</b>: create an object from CreateAssetMenu (ex AppUserShort event): Scriptable Events/Event <AppUserShort> -> adjust as needed.
    /// </summary>
    [UnityEngine.CreateAssetMenu (menuName = "Scriptable Events/Event<AppUserShort>")]
    public class ScriptableAppUserShortEvent : Events.ScriptableEvent<AppUserShort>
    {
    }
}
