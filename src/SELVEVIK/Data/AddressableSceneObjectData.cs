/*
 * Links an addressable asset guid and a scene object guid to a GameObject, with delete and
 * guid-setting callbacks.
 */
using System;
using UnityEngine;

namespace SELVEVIK.Data
{
    public class AddressableSceneObjectData
    {
        public string AddressableGuid;
        public string SceneObjectGuid;
        public GameObject AddressableObject;
        public Action OnDelete;
        public Action<string> SetGuid;
    }
}
