/*
 * Checks edits to the active digital twin item's name and description before writing them into a
 * shared scriptable variable. Each method either returns an Error and leaves the settings
 * unchanged, or writes the value, calls Notify so connected listeners see it, and returns the
 * accepted string as a Validation.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    [CreateAssetMenu(menuName = "Scriptable Services/Digital Twin Item Settings Validation Service")]
    public class DigitalTwinItemSettingsValidationService : ScriptableObject
    {
        [SerializeField] private ScriptableVariable<DigitalTwinItemSettings> activeDigitalTwinItemSettings;

        public Validation<string> ChangeItemName(string itemName)
        {
            // Both null and empty names are rejected, but a name made only of spaces passes.
            if (string.IsNullOrEmpty(itemName))
            {
                return new Error { Message = "Digital twin must have a name"};
            }

            activeDigitalTwinItemSettings.Value.ItemName = itemName;
            activeDigitalTwinItemSettings.Notify();
            return itemName;
        }
        
        public Validation<string> ChangeDescription(string description)
        {
            // The limit is inclusive: 10,000 characters are accepted and 10,001 are rejected.
            if (description.Length > 10000)
            {
                return new Error { Message = "Description must have at most 10,000 characters"};
            }

            activeDigitalTwinItemSettings.Value.Description = description;
            activeDigitalTwinItemSettings.Notify();
            return description;
        }
    }
}
