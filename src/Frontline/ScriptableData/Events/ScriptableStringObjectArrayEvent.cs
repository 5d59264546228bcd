/*
 * Closes the two-argument ScriptableEvent over a string and an object array, making the pair
 * creatable as an asset.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;


namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<string, object[]>")]
    public class ScriptableStringObjectArrayEvent : ScriptableEvent<string,object[]>
    {

    }
}
