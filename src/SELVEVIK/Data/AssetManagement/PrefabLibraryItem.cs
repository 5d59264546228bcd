/*
 * Serializable pairing of a name string with a prefab GameObject.
 */
using System;
using UnityEngine;

namespace SELVEVIK.Data.AssetManagement
{
    [Serializable]
    public class PrefabLibraryItem
    {
        public string name;
        public GameObject prefab;
    }
}
