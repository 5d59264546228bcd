/*
 * Gives the shared search settings defaults in Awake when none are assigned: a comma separator and
 * multi-word search off. An existing value is left as it is.
 */
using SELVEVIK.Data;
using UnityEngine;
using Frontline.ScriptableData.Variables;

public class SearchSettingsController : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<SearchSettingsData> currentSearchSettingsData;
    private const char DefaultSeparator = ',';
        
    private void Awake()
    {
        //Base editor settings
        if (currentSearchSettingsData.Value == null)
        {
            currentSearchSettingsData.Value = new SearchSettingsData()
            {
                Separator = DefaultSeparator,
                IsSearchMultipleWords = false
            };
        }
    }
}
