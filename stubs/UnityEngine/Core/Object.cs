// Stand-in for the Unity engine (UnityEngine.Object): the base of every engine object. Unity's null
// rules (a destroyed object equals null), Destroy at the end of the frame, Instantiate as a copy of
// the serialized state, the Find functions over the live objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Object
    {
        private static int s_LastInstanceID;

        private readonly int m_InstanceID = --s_LastInstanceID;
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() => m_Name;

        internal virtual void SetName(string value) => m_Name = value;

        public int GetInstanceID() => m_InstanceID;

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            // A destroyed object is == null, so the type is checked with "is".
            if (otherObject == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, otherObject);
        }

        public override string ToString() => m_Destroyed ? "null" : $"{name} ({GetType().FullName})";

        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);

        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null) || lhs.m_Destroyed;
            bool rhsNull = ReferenceEquals(rhs, null) || rhs.m_Destroyed;
            if (lhsNull || rhsNull)
            {
                return lhsNull && rhsNull;
            }
            return ReferenceEquals(lhs, rhs);
        }

        #region Destroy

        /// <summary>Destroys the object at the end of the frame (or once t seconds have passed).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj == null || obj.m_DestroyQueued)
            {
                return;
            }
            if (obj is Transform)
            {
                Player.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            obj.m_DestroyQueued = t <= 0f;
            Player.QueueDestroy(obj, Time.time + Math.Max(0f, t));
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Transform)
            {
                Player.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            obj.DestroyNow();
        }

        /// <summary>Runs the object's OnDisable/OnDestroy and marks it destroyed.</summary>
        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        /// <summary>Keeps the root object (and its hierarchy) alive when a new scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Player.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = SceneManager.DontDestroyOnLoadScene;
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return Serializer.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Serializer.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serializer.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Serializer.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        #endregion

        #region Find

        /// <summary>The live objects of the type: components on (active) game objects, and scriptable objects.</summary>
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in GameObject.s_All.ToArray())
                {
                    if (!go.m_Destroyed && !go.transform.root.gameObject.m_IsPrefab && (includeInactive || go.activeInHierarchy))
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in ScriptableObject.s_All.ToArray())
                {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    {
                        yield return so;
                    }
                }
            }
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.m_Destroyed || go.transform.root.gameObject.m_IsPrefab || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                foreach (Component component in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);

        public static Object FindObjectOfType(Type type, bool includeInactive) => FindAll(type, includeInactive).FirstOrDefault();

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);

        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => FindAll(type, includeInactive).ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindAll(typeof(T), includeInactive).Cast<T>().ToArray();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object
        {
            T[] found = FindObjectsOfType<T>(false);
            return sortMode == FindObjectsSortMode.InstanceID ? found.OrderBy(o => o.GetInstanceID()).ToArray() : found;
        }

        #endregion
    }
}
