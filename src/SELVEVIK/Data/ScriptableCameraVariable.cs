/*
 * Scriptable variable asset holding a camera value, created from the asset menu.
 */
using SELVEVIK.RuntimeManagment;
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Data/camera")]
    public class ScriptableCameraVariable : ScriptableVariable<camera> { }
}
