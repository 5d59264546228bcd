/*
 * Concrete ScriptableEvent carrying OpenProcedureLobbyData, listed under the Knowledge Base asset
 * menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Events/Knowledge Base/Event<OpenProcedureLobbyData>")]
    public class ScriptableOpenProcedureLobbyDataEvent : ScriptableEvent<OpenProcedureLobbyData> { }
}
