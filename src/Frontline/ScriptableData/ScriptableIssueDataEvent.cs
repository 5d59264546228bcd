/*
 * Scriptable event asset carrying an IssueData payload, created from the Unity asset menu.
 */
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Event<IssueData>")]
    public class ScriptableIssueDataEvent : Events.ScriptableEvent<IssueData>
    {
        
    }
}
