/*
 * Declares a scriptable variable asset type that holds a list of ObjectTrackingManager instances
 * and can be created from the asset menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/object target/List<ObjectTrackingManager>")]
    public class ScriptableListObjectTrackingManagerVariable : ScriptableVariable<List<global::ObjectTrackingManager>> {}
}
