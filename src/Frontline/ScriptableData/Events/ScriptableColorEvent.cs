/*
 * Event asset type carrying one Color, creatable from the asset menu.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<Color>")]
    public class ScriptableColorEvent : ScriptableEvent<Color>
    {

    }
}
