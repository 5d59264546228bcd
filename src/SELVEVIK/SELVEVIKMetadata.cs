using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELVEVIK
{
    /// <summary>
    /// Ordered list of string pairs editable in the inspector. Keys are not forced to be unique.
    /// </summary>
    public class SELVEVIKMetadata : MonoBehaviour
    {
        [System.Serializable]
        public class KeyValue
        {
            public string key;
            public string value;
        }

        /// <summary>
        /// KeyValue objects
        /// </summary>
        public List<KeyValue> Properties = new List<KeyValue>();

        /// <summary>
        /// Removes all properties
        /// </summary>
        public void ClearProperties()
        {
            Properties.Clear();
        }

        /// <summary>
        /// Add propery to metadata component
        /// </summary>
        /// <param name="key">dictionary key value</param>
        /// <param name="value">dictionary value</param>
        public void AddProperty(string key, string value)
        {
            var kv = new KeyValue()
            {
                key = key,
                value = value
            };
            // Appends without checking for an existing key, so the same key can appear more than
            // once.
            Properties.Add(kv);
        }

        /// <summary>
        /// Gets a property value for a given key
        /// </summary>
        /// <param name="key">for the specific property dictionary</param>
        /// <returns>the specific property dictionary value</returns>
        public string GetProperty(string key)
        {
            foreach (var property in Properties)
            {
                // The first matching entry wins. A missing key returns null, the same result as a
                // stored null value.
                if (property.key == key)
                {
                    return property.value;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all the properties as a dictionary
        /// </summary>
        /// <returns>all properties as a dictionary keys/values</returns>
        public Dictionary<string, string> GetProperties()
        {
            Dictionary<string, string> PropertiesDictionary = new Dictionary<string, string>();
            // Dictionary keys must be non-null. Where a key repeats, the first entry wins, as in
            // GetProperty.
            Properties.ForEach(property =>
            {
                if (!PropertiesDictionary.ContainsKey(property.key))
                {
                    PropertiesDictionary.Add(property.key, property.value);
                }
            });
            return PropertiesDictionary;
        }

        /// <summary>
        /// Checks to see if metadata has specified property key values already
        /// </summary>
        /// <param name="key">dictionary key</param>
        /// <returns>bool for if metadata has a specified property</returns>
        public bool ContainsProperty(string key)
        {            
            return Properties.Any(property => property.key == key);
        }
    }
}
