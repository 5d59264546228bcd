/*
 * Variable asset holding one Workspace value, created from the Variables asset menu.
 */
using UnityEngine;
using SELVEVIK.Data;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/WorkspaceData Variable")]
    public class ScriptableWorkspaceDataVariable : Variables.ScriptableVariable<Workspace>
    {
    }
}
