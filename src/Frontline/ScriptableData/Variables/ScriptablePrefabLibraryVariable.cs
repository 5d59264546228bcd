/*
 * Prefab library variable keyed by item name. Unity does not serialize dictionaries, so the item
 * list _values carries the entries through serialization and the dictionary is rebuilt from it
 * afterwards.
 */
using SELVEVIK.Data.AssetManagement;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin Editor/Dictionary<string, PrefabLibraryItem>")]
    public class ScriptablePrefabLibraryVariable : ScriptableVariable<Dictionary<string, PrefabLibraryItem>>, ISerializationCallbackReceiver
    {
        public List<PrefabLibraryItem> _values = new List<PrefabLibraryItem>();
        public GameObject GetPrefab(string name)
        {
            // Throws KeyNotFoundException when no item has this name.
            return Value[name].prefab;
        }

        public void OnBeforeSerialize()
        {
            if (Value != null)
            {
                _values = Value.Values.ToList();
            }
        }

        public void OnAfterDeserialize()
        {
            // Starts from an empty dictionary without notifying listeners, so repeated
            // deserialization never merges with old entries.
            SetWithoutNotify(new Dictionary<string, PrefabLibraryItem>());

            foreach (var LibraryItem in _values)
            {
                // A clashing name gets the suffix until it is unique; for example a second "Pump" becomes
                // "Pump_new_". This renames the item itself.
                while (Value.ContainsKey(LibraryItem.name))
                {
                    LibraryItem.name = LibraryItem.name + "_new_";
                }
                Value[LibraryItem.name] = LibraryItem;
            }
            // After clearing, the dictionary holds the only copy of the items until
            // OnBeforeSerialize refills the list.
            _values.Clear();
        }
    }

}
