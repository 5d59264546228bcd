/*
 * Concrete ScriptableEvent carrying ToolsCreationData, creatable as an asset from Unity's Create
 * menu.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Events/ToolsCreationDataEvent")]
    public class ScriptableToolsCreationDataEvent : ScriptableEvent<ToolsCreationData>
    {
    }
}
