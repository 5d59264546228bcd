/*
 * Declares a scriptable variable asset that maps string keys to
 * ObjectTrackingManagerLegacyIntegrator instances, so components can share one dictionary by
 * referencing the asset.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.ObjectTarget.ScriptableData.Variables
{
    
    [CreateAssetMenu(menuName = "Scriptable Data/object target/Dictionary<string, ObjectTrackingManagerLegacyIntegrator>")]
    public class ScriptableStringObjectTrackingManagerLegacyHelperDictionaryVariable : ScriptableVariable<Dictionary<string, ObjectTrackingManagerLegacyIntegrator>> { }
}
