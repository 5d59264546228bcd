/*
 * Event asset whose handlers take one FileData, created from the Create asset menu.
 */
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData.Events
{
	[CreateAssetMenu(menuName = "Scriptable Events/FileData Event")]
	public class ScriptableFileDataEvent : ScriptableEvent<FileData> { }
}
