using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
	/// <summary>
	/// Template for creating Events of <see cref="PopupData"/> type <br/>
	/// <b>Usage</b>: create an object from CreateAssetMenu (ex PopupData event): Scriptable Events/Popups/Event <PopupData> -> adjust as needed.
	/// </summary>
	[UnityEngine.CreateAssetMenu(menuName = "Scriptable Events/Popups/ScriptableEvent<PopupData>")]
	public class ScriptablePopupDataEvent : Events.ScriptableEvent<PopupData>
	{

	}
}
