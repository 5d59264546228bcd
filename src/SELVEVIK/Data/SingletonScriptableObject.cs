using UnityEngine;

namespace SELVEVIK.Data
{
    /// <summary>
    /// Settings asset that stands once: Instance is the first T found in Resources, kept until it is
    /// destroyed, and null when the project ships none.
    /// </summary>
    public abstract class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    T[] assets = Resources.LoadAll<T>(string.Empty);
                    instance = assets.Length > 0 ? assets[0] : null;
                }
                return instance;
            }
        }
    }
}
