/*
 * Event asset whose handlers take a LocalUIMaterialData and a bool, grouped in the
 * LocalUIMaterialData submenu.
 */
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;
namespace Frontline.ScriptableData.Events
{
	[CreateAssetMenu(menuName = "Scriptable Events/Event<LocalUIMaterialData.../Event<LocalUIMaterialData,bool>")]
	public class ScriptableLocalUIMaterialDtaBoolEvent : ScriptableEvent<LocalUIMaterialData, bool> { }
}
