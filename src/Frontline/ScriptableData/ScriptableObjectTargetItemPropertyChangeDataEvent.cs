/*
 * Fixes the scriptable event's payload to object target property change data; the attribute below
 * lists it in Unity's create-asset menu.
 */
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Events/object target/Event<ObjectTargetItemPropertyChangeData>")]
    public class ScriptableObjectTargetItemPropertyChangeDataEvent :
        ScriptableEvent<ObjectTargetItemPropertyChangeData>
    {
    }
}
