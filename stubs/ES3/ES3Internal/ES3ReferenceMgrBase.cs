// Stand-in for Easy Save 3 (ES3Internal.ES3ReferenceMgrBase, ES3ReferenceMgr): the reference ids of
// engine objects. A saved reference is an object's id; a load gives the object known under it, and
// registers under the saved id each object it makes. One table for the program (as the scene's
// manager holds it); Current is the manager in the scene, made on first use when the scene has
// none. Not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ES3Internal
{
    public abstract class ES3ReferenceMgrBase : MonoBehaviour
    {
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<long, UnityEngine.Object> s_Objects = new Dictionary<long, UnityEngine.Object>();
        private static readonly Dictionary<UnityEngine.Object, long> s_Ids = new Dictionary<UnityEngine.Object, long>(ReferenceEqualityComparer.Instance);
        private static readonly System.Random s_Random = new System.Random();
        private static ES3ReferenceMgrBase s_Current;

        public static ES3ReferenceMgrBase Current
        {
            get
            {
                if (s_Current == null)
                {
                    ES3ReferenceMgr[] managers = FindObjectsByType<ES3ReferenceMgr>(FindObjectsSortMode.None);
                    s_Current = managers.Length > 0 ? managers[0] : new GameObject("Easy Save 3 Manager").AddComponent<ES3ReferenceMgr>();
                }
                return s_Current;
            }
        }

        /// <summary>Forgets every reference.</summary>
        public void Clear() => ClearReferences();

        public long Add(UnityEngine.Object obj) => IdOf(obj);

        public void Add(UnityEngine.Object obj, long id) => Register(obj, id);

        public UnityEngine.Object Get(long id) => Find(id);

        public long Get(UnityEngine.Object obj)
        {
            lock (s_Lock)
            {
                return obj != null && s_Ids.TryGetValue(obj, out long id) ? id : -1;
            }
        }

        internal static void ClearReferences()
        {
            lock (s_Lock)
            {
                s_Objects.Clear();
                s_Ids.Clear();
            }
        }

        /// <summary>The object's id, a new random one the first time.</summary>
        internal static long IdOf(UnityEngine.Object obj)
        {
            lock (s_Lock)
            {
                if (!s_Ids.TryGetValue(obj, out long id))
                {
                    do
                    {
                        id = s_Random.NextInt64(1, long.MaxValue);
                    }
                    while (s_Objects.ContainsKey(id));
                    s_Ids[obj] = id;
                    s_Objects[id] = obj;
                }
                return id;
            }
        }

        internal static void Register(UnityEngine.Object obj, long id)
        {
            if (obj == null)
            {
                return;
            }
            lock (s_Lock)
            {
                if (s_Ids.TryGetValue(obj, out long old))
                {
                    s_Objects.Remove(old);
                }
                s_Ids[obj] = id;
                s_Objects[id] = obj;
            }
        }

        /// <summary>The live object known under the id, else null.</summary>
        internal static UnityEngine.Object Find(long id)
        {
            lock (s_Lock)
            {
                return s_Objects.TryGetValue(id, out UnityEngine.Object obj) && obj != null ? obj : null;
            }
        }
    }
}

/// <summary>The reference manager a scene holds.</summary>
public class ES3ReferenceMgr : ES3Internal.ES3ReferenceMgrBase
{
}
