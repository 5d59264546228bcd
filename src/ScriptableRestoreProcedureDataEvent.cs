/*
 * Declares a ScriptableEvent asset type over RestoreProcedureData, listed in the Create menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;


[CreateAssetMenu(menuName = "Scriptable Data/Events/Event<RestoreProcedureData>")]
public class ScriptableRestoreProcedureDataEvent : ScriptableEvent<RestoreProcedureData> { }
