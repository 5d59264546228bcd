/*
 * Variable asset holding a List of ProjectShortData entries, created from the Variables asset menu
 * section.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.KnowledgeBase;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/List<ProjectShort>")]
    public class ScriptableProjectShortListVariable : ScriptableVariable<List<ProjectShortData>>
    {

    }
}
