/*
 * Scriptable event asset that carries a Procedure to its listeners, created from the asset menu.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<Procedure>")]
    public class ScriptableProcedureEvent : ScriptableEvent<Procedure> { }
}
