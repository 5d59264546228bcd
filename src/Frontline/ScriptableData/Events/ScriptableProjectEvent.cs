/*
 * Concrete ScriptableEvent for a Project, listed under the Knowledge Base asset menu.
 */
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Knowledge Base/Project")]
    public class ScriptableProjectEvent : ScriptableEvent<Project> { }
}
