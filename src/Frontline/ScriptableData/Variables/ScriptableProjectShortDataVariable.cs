/*
 * Variable asset holding one ProjectShortData, created from the Knowledge Base section of the
 * asset menu.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.KnowledgeBase;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Knowledge Base/ProjectShortData Variable")]
    public class ScriptableProjectShortDataVariable : ScriptableVariable<ProjectShortData> {  }
}
