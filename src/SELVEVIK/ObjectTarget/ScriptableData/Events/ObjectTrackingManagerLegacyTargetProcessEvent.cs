/*
 * Declares two scriptable event asset types for ObjectTrackingManagerLegacyIntegrator. One is
 * raised with only the integrator, and the other is raised with a list of strings alongside it.
 * Both are listed under the object target submenu of the asset creation menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.ObjectTarget.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.ObjectTarget.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/object target/Event<ObjectTrackingManagerLegacyIntegrator>")]
    public class ScriptableObjectTrackingManagerLegacyHelperEvent : ScriptableEvent<ObjectTrackingManagerLegacyIntegrator> { }
    
    [CreateAssetMenu(menuName = "Scriptable Events/object target/Event<List<string>,ObjectTrackingManagerLegacyIntegrator>")]
    public class ScriptableStringListAndObjectTrackingManagerLegacyHelperEvent : ScriptableEvent<List<string>, ObjectTrackingManagerLegacyIntegrator> { } 
}
