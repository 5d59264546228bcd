/*
 * Event asset that passes a List of Material to each handler; every handler receives the same list
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<List<.../Event<List<Material>>")]
    public class ScriptableMaterialEvent : ScriptableEvent<List<Material>> { }
}
