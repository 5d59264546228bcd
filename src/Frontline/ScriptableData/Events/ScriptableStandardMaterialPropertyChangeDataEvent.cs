/*
 * Event asset whose handlers take one StandardMaterialPropertyChangeData, created from the
 * Scriptable Events asset menu.
 */
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;
namespace Frontline.ScriptableData.Events
{
	[CreateAssetMenu(menuName = "Scriptable Events/Event<StandardMaterialPropertyChangeData>")]
    public class ScriptableStandardMaterialPropertyChangeDataEvent : ScriptableEvent<StandardMaterialPropertyChangeData> { }
}
