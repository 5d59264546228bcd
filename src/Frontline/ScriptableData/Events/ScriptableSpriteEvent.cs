/*
 * Event asset whose handlers each take one Sprite argument.
 */
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<Sprite>")]
    public class ScriptableSpriteEvent : ScriptableEvent<Sprite> { }
}
