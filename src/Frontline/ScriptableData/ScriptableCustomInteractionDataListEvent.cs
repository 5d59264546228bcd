/*
 * Concrete ScriptableEvent carrying a List of CustomInteractionData so such event assets can be
 * created in the editor.
 */
using Frontline.ScriptableData.Events;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<List<CustomInteractionData>>")]
    public class ScriptableCustomInteractionDataListEvent : ScriptableEvent<List<CustomInteractionData>>
    {
    }
}
