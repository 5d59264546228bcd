/*
 * Fixes the generic scriptable event's payload to a list of object target items, so Unity can
 * create it as an asset.
 */
using SELVEVIK.Data.ObjectTarget;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData;
using UnityEngine;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/object target/Event<List<ObjectTargetItem>>")]
    public class ScriptableListObjectTargetItemEvent :
        ScriptableEvent<List<ObjectTargetItem>>
    {
    }
}
