// Stand-in for the Unity engine (UnityEngine): Animator. No state machine runs: the animator holds its
// parameters (by name hash) and the state last asked for by Play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

        public float speed { get; set; } = 1f;

        /// <summary>The hash of the state last played, 0 before any.</summary>
        internal int PlayedState { get; private set; }

        /// <summary>A stable hash of the name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? string.Empty)
            {
                h = (h ^ c) * 16777619;
            }
            return (int)h;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => m_Parameters[id] = value;

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => m_Parameters.TryGetValue(id, out var v) && v is bool b && b;

        public void SetFloat(string name, float value) => m_Parameters[StringToHash(name)] = value;

        public float GetFloat(string name) => m_Parameters.TryGetValue(StringToHash(name), out var v) && v is float f ? f : 0f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => PlayedState = StringToHash(stateName);
    }
}
