/*
 * Keeps one persistent holder of the UI prefab that UIData instantiates; a duplicate removes only
 * its own component.
 */
using UnityEngine;

namespace SELVEVIK
{
    public class UIPrefabHolder : MonoBehaviour
    {
        public GameObject UIPrefab;
        public static UIPrefabHolder Instance;
        public TextAsset gitFile;

        void Awake()
        {
            if(Instance != null)
            {
                Destroy(this);
                return;
            }
            Instance = this;
            // DontDestroyOnLoad works only on root objects, so the holder is detached from its
            // parent first.
            transform.parent = null;
            DontDestroyOnLoad(this);
        }
    }
}
