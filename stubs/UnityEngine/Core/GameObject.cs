// Stand-in for the Unity engine (UnityEngine.GameObject): a named holder of components with a
// Transform, its active state (OnEnable/OnDisable as the hierarchy's state changes), its tag,
// layer and scene, the GetComponent family and the Find functions over the live objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        /// <summary>The live game objects, in creation order.</summary>
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal Scene m_Scene;
        internal bool m_ActiveSelf = true;

        /// <summary>A prefab asset (Player.AsPrefab): in no scene, never active, its scripts never run.</summary>
        internal bool m_IsPrefab;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            m_Scene = SceneManager.SceneForNewObjects;
            s_All.Add(this);
            if (withTransform)
            {
                Attach(new Transform());
            }
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public Scene scene => m_Transform.root.gameObject.m_Scene;

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public string tag
        {
            get => m_Tag;
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        #region Active state

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform t = m_Transform;
                for (; t.m_Parent != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return t.gameObject.m_ActiveSelf && !t.gameObject.m_IsPrefab && !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            HierarchyActiveChanged(wasActive);
        }

        /// <summary>Sends OnEnable/OnDisable through the hierarchy when its active state changed.</summary>
        internal void HierarchyActiveChanged(bool wasActive)
        {
            bool isActive = activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }
            List<Component> components = ActiveHierarchyComponents();
            if (isActive)
            {
                Player.Activate(components);
            }
            else
            {
                foreach (Component component in components)
                {
                    Player.Deactivate(component);
                }
            }
        }

        /// <summary>The components of this object and of the objects below it that are active themselves, parents first.</summary>
        internal List<Component> ActiveHierarchyComponents()
        {
            List<Component> components = new List<Component>(m_Components);
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    components.AddRange(child.gameObject.ActiveHierarchyComponents());
                }
            }
            return components;
        }

        #endregion

        #region Components

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            if (component is Transform transform)
            {
                m_Transform = transform;
                m_Components.Insert(0, transform);
            }
            else
            {
                m_Components.Add(component);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed)
            {
                return null;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Player.LogError($"AddComponent asking for invalid type '{componentType}' on '{name}'.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    m_Transform.ReplaceWith(new RectTransform());
                }
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && !required.IsInterface && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Serializer.FillDefaults(component);
            Attach(component);
            if (activeInHierarchy)
            {
                Player.Activate(new List<Component> { component });
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (type.IsInstanceOfType(component) && !component.m_Destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool TryGetComponent(Type type, out Component component)
        {
            component = GetComponent(type);
            return component != null;
        }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) => m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return InChildren(m_Transform, type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(m_Transform, typeof(T), includeInactive).Cast<T>().ToArray();

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(InChildren(m_Transform, typeof(T), includeInactive).Cast<T>());
        }

        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);

        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => InChildren(m_Transform, type, includeInactive).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);

        public Component GetComponentInParent(Type type, bool includeInactive) => InParents(type, includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive) => InParents(typeof(T), includeInactive).Cast<T>().ToArray();

        /// <summary>The components of the type in t and below, depth first, on active objects unless includeInactive.</summary>
        private static IEnumerable<Component> InChildren(Transform t, Type type, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                yield break;
            }
            foreach (Component component in t.gameObject.m_Components.ToArray())
            {
                if (type.IsInstanceOfType(component) && !component.m_Destroyed)
                {
                    yield return component;
                }
            }
            foreach (Transform child in t.m_Children.ToArray())
            {
                foreach (Component component in InChildren(child, type, includeInactive))
                {
                    yield return component;
                }
            }
        }

        private IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in t.gameObject.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(component) && !component.m_Destroyed)
                    {
                        yield return component;
                    }
                }
            }
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>Calls the method of that name on every script of the (active) object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    MethodInfo method = ScriptMessages.FindMessage(behaviour.GetType(), methodName, value);
                    if (method != null && !behaviour.m_Destroyed)
                    {
                        received = true;
                        Player.Call(behaviour, method, method.GetParameters().Length == 0 ? null : new[] { value });
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Player.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        #endregion

        #region Find

        /// <summary>The active object of that name (or path "a/b").</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.name != path[path.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool matches = true;
                for (int i = path.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.m_Parent;
                    matches = t != null && t.name == path[i];
                }
                if (matches && (!name.StartsWith("/") || t.m_Parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        #endregion

        #region Destroy

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            List<GameObject> hierarchy = new List<GameObject>();
            CollectAll(m_Transform, hierarchy);
            if (activeInHierarchy)
            {
                foreach (Component component in ActiveHierarchyComponents())
                {
                    Player.Deactivate(component);
                }
            }
            foreach (GameObject go in hierarchy)
            {
                foreach (Component component in go.m_Components.ToArray())
                {
                    component.DestroyComponent(false);
                }
            }
            foreach (GameObject go in hierarchy)
            {
                go.m_Destroyed = true;
                s_All.Remove(go);
            }
            m_Transform.m_Parent?.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
        }

        private static void CollectAll(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.m_Children)
            {
                CollectAll(child, all);
            }
        }

        #endregion
    }
}
