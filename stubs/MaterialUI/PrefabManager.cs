// Stand-in for MaterialUI's PrefabManager: the prefabs it hands out are Resources assets (a test
// hands one in with Player.AddResource under its path); each call makes a new copy.
using UnityEngine;

namespace MaterialUI
{
    public static class PrefabManager
    {
        /// <summary>A new copy of the prefab at the Resources path, under parent; null when there is none.</summary>
        public static GameObject InstantiateGameObject(string resourcePath, Transform parent)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            return prefab == null ? null : Object.Instantiate(prefab, parent);
        }
    }
}
