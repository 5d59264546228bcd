// Stand-in for the Unity engine (UnityEngine.SceneManagement.Scene): a handle on a loaded scene, its
// name, build index and root objects.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public int handle => m_Data?.Handle ?? 0;

        public string name => m_Data?.Name;

        public string path => m_Data == null ? null : m_Data.BuildIndex < 0 ? "" : $"Assets/Scenes/{m_Data.Name}.unity";

        public int buildIndex => m_Data?.BuildIndex ?? -1;

        public bool isLoaded => m_Data != null && m_Data.Loaded;

        public bool IsValid() => m_Data != null && !m_Data.Unloaded;

        public GameObject[] GetRootGameObjects()
        {
            Scene scene = this;
            return GameObject.s_All.Where(go => go.m_Transform.m_Parent == null && go.m_Scene == scene).ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Data == rhs.m_Data;

        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Data != rhs.m_Data;

        public override bool Equals(object other) => other is Scene scene && scene.m_Data == m_Data;

        public override int GetHashCode() => handle;
    }

    /// <summary>What the player keeps of a scene.</summary>
    internal sealed class SceneData
    {
        private static int s_LastHandle;

        public readonly int Handle = ++s_LastHandle;
        public string Name;
        public int BuildIndex;
        public bool Loaded;
        public bool Unloaded;
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public enum UnloadSceneOptions
    {
        None = 0,
        UnloadAllEmbeddedSceneObjects = 1
    }
}
