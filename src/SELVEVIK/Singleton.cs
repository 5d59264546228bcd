using UnityEngine;

namespace SELVEVIK
{
    /// <summary>
    /// Scene component found on first use: Instance is the first T in the scene, kept until it is
    /// destroyed, and null when the scene holds none. It adds no Awake, so the deriving class keeps
    /// its own.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static bool HasInstance => Instance != null;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
