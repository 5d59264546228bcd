/*
 * Scriptable event asset that carries ProcedureCameraService.MoveCameraParams values to its
 * listeners, created from the asset menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Events/Procedures/Event<MoveCameraParams>")]
    public class ScriptableMoveCameraParamsEvent : ScriptableEvent<ProcedureCameraService.MoveCameraParams> { }
}
