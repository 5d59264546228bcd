/*
 * Fixes the scriptable event's payload to one object target item, letting Unity create it as an
 * asset.
 */
using SELVEVIK.Data.ObjectTarget;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Events/object target/Event<ObjectTargetItem>")]
    public class ScriptableObjectTargetItemEvent :
        ScriptableEvent<ObjectTargetItem>
    {
    }
}
