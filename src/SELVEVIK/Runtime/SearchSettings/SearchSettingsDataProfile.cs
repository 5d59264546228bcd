/*
 * A serializable category settings entry that holds a serialized reference to the shared current
 * search settings variable.
 */
using SELVEVIK.Data;
using Frontline.ScriptableData.Variables;

namespace SELVEVIK.Runtime.SearchSettings
{
    [System.Serializable]
    public class SearchSettingsDataProfile : CategorySettingsData
    {
        [UnityEngine.SerializeField]
        private ScriptableVariable<SearchSettingsData> currentSearchSettingsData;

    }
}
