/*
 * Variable asset holding one SearchSettingsData, created from the Parts Catalog asset menu
 * section.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Parts Catalog/Search Settings Variable")]
    public class ScriptableSearchSettingsDataVariable : ScriptableVariable<SearchSettingsData>
    {

    }
}
