/*
 * Variable asset holding one KnowledgeBaseItemShortData, created from the Knowledge Base section
 * of the asset menu.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Procedures;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Knowledge Base/KnowledgeBaseItemShortData Variable")]
    public class ScriptableKnowledgeBaseItemShortDataVariable : ScriptableVariable<KnowledgeBaseItemShortData> {  }
}
