/*
 * Scriptable event asset that carries a ThreeDProceduresMod value to its listeners, created from
 * the asset menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<ThreeDProceduresMod>")]
    public class ScriptableProcedureModeEvent : ScriptableEvent<ThreeDProceduresMod> { }
}
