// Stand-in for the Unity engine (UnityEngine.ScriptableObject): a data object outside the scenes.
// CreateInstance sends Awake and OnEnable; Destroy sends OnDisable and OnDestroy.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class ScriptableObject
    {
        /// <summary>The live scriptable objects, in creation order.</summary>
        internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();

        public ScriptableObject()
        {
            s_All.Add(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Player.LogError($"Instance of {type} couldn't be created because it is not a ScriptableObject class.");
                return null;
            }
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(instance);
            instance.Awaken();
            return instance;
        }

        /// <summary>Sends Awake and OnEnable, as the engine does when it creates or loads the asset.</summary>
        internal void Awaken()
        {
            ScriptMessages messages = ScriptMessages.Of(GetType());
            Player.Call(this, messages.Awake);
            if (!m_Destroyed)
            {
                Player.Call(this, messages.OnEnable);
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            ScriptMessages messages = ScriptMessages.Of(GetType());
            Player.Call(this, messages.OnDisable);
            Player.Call(this, messages.OnDestroy);
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }
}
