// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager). The scenes are those the
// host registers with Player.RegisterScene (build index = order of registration), and those outside
// the build list it registers with Player.RegisterSceneOutsideBuild (as an asset bundle's: loaded by
// name, before a build-list scene of that name, and with build index -1). A load or unload
// happens at the start of the next frame: loading alone destroys the old scenes' objects (not the
// DontDestroyOnLoad ones), runs the scene's builder, sends Awake/OnEnable and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<(string Name, Action Build)> s_Registered = new List<(string, Action)>();
        private static readonly List<(string Name, Action Build)> s_Outside = new List<(string, Action)>();
        private static readonly List<Scene> s_Loaded = new List<Scene>();
        private static readonly List<Func<bool>> s_Pending = new List<Func<bool>>();
        private static Scene s_Active;
        private static Scene s_Loading;

        static SceneManager()
        {
            Reset();
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Where DontDestroyOnLoad puts an object.</summary>
        internal static Scene DontDestroyOnLoadScene { get; private set; }

        /// <summary>The scene a new object belongs to: the one being built, else the active one.</summary>
        internal static Scene SceneForNewObjects => s_Loading.IsValid() ? s_Loading : s_Active;

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetActiveScene() => s_Active;

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Scene previous = s_Active;
            s_Active = scene;
            if (previous != scene)
            {
                activeSceneChanged?.Invoke(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneAt(int index) => s_Loaded[index];

        public static Scene GetSceneByName(string name) => s_Loaded.FirstOrDefault(s => Matches(s.name, name));

        public static Scene GetSceneByBuildIndex(int buildIndex) => s_Loaded.FirstOrDefault(s => s.buildIndex == buildIndex);

        private static bool Matches(string sceneName, string nameOrPath)
        {
            return sceneName == nameOrPath || sceneName == Path.GetFileNameWithoutExtension(nameOrPath);
        }

        #region Loading

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => QueueLoad(ByName(sceneName), sceneName, mode, null);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => QueueLoad(ByIndex(sceneBuildIndex), "#" + sceneBuildIndex, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return QueueLoad(ByName(sceneName), sceneName, mode, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return QueueLoad(ByIndex(sceneBuildIndex), "#" + sceneBuildIndex, mode, new AsyncOperation());
        }

        internal static int IndexOf(string sceneName) => s_Registered.FindIndex(r => Matches(r.Name, sceneName));

        private static (string Name, Action Build, int BuildIndex)? ByIndex(int index)
        {
            return index >= 0 && index < s_Registered.Count ? (s_Registered[index].Name, s_Registered[index].Build, index) : null;
        }

        /// <summary>A scene outside the build list of that name first, else the build list's.</summary>
        private static (string Name, Action Build, int BuildIndex)? ByName(string sceneName)
        {
            int outside = s_Outside.FindIndex(r => Matches(r.Name, sceneName));
            return outside >= 0 ? (s_Outside[outside].Name, s_Outside[outside].Build, -1) : ByIndex(IndexOf(sceneName));
        }

        private static AsyncOperation QueueLoad((string Name, Action Build, int BuildIndex)? registered, string what, LoadSceneMode mode, AsyncOperation operation)
        {
            if (registered == null)
            {
                Player.LogError($"Scene '{what}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            // An asynchronous load takes a frame of loading before its scene can activate.
            bool loaded = operation == null;
            s_Pending.Add(() =>
            {
                if (operation != null && (!loaded || !operation.allowSceneActivation))
                {
                    operation.progress = 0.9f;
                    loaded = true;
                    return false;
                }
                Load(registered.Value, mode);
                operation?.SetDone();
                return true;
            });
            return operation;
        }

        private static void Load((string Name, Action Build, int BuildIndex) registered, LoadSceneMode mode)
        {
            Scene scene = new Scene(new SceneData { Name = registered.Name, BuildIndex = registered.BuildIndex });
            Scene previous = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in s_Loaded.ToArray())
                {
                    Unload(old);
                }
                s_Active = scene;
                Time.LevelLoaded();
            }
            s_Loaded.Add(scene);
            s_Loading = scene;
            Player.BeginDefer();
            try
            {
                registered.Build();
            }
            catch (Exception exception)
            {
                Player.LogException(exception, null);
            }
            finally
            {
                s_Loading = default;
                scene.m_Data.Loaded = true;
                Player.EndDefer();
            }
            Raise(() => sceneLoaded?.Invoke(scene, mode));
            if (mode == LoadSceneMode.Single)
            {
                Raise(() => activeSceneChanged?.Invoke(previous, scene));
            }
        }

        #endregion

        #region Unloading

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || !s_Loaded.Contains(scene))
            {
                Player.LogError("Scene to unload is invalid");
                return null;
            }
            if (s_Loaded.Count == 1)
            {
                Player.LogError("Unloading the last loaded scene " + scene.name + ", is not supported.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            s_Pending.Add(() =>
            {
                if (s_Loaded.Contains(scene))
                {
                    Unload(scene);
                }
                operation.SetDone();
                return true;
            });
            return operation;
        }

        /// <summary>Destroys the scene's objects and raises sceneUnloaded; another scene becomes active if need be.</summary>
        private static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                Player.DestroyNow(root);
            }
            s_Loaded.Remove(scene);
            scene.m_Data.Loaded = false;
            scene.m_Data.Unloaded = true;
            if (s_Active == scene && s_Loaded.Count > 0)
            {
                SetActiveScene(s_Loaded[0]);
            }
            Raise(() => sceneUnloaded?.Invoke(scene));
        }

        #endregion

        #region Player

        /// <summary>Runs the loads and unloads asked for since the last frame (a load may wait for allowSceneActivation).</summary>
        internal static void RunPending()
        {
            Func<bool>[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Func<bool> operation in pending)
            {
                if (!operation())
                {
                    s_Pending.Add(operation);
                }
            }
        }

        internal static void Register(string name, Action build, bool inBuild = true)
        {
            List<(string Name, Action Build)> registered = inBuild ? s_Registered : s_Outside;
            int index = registered.FindIndex(r => r.Name == name);
            if (index >= 0)
            {
                registered[index] = (name, build);
            }
            else
            {
                registered.Add((name, build));
            }
        }

        /// <summary>No scenes registered or loaded but an empty, unnamed one; no listeners.</summary>
        internal static void Reset()
        {
            s_Registered.Clear();
            s_Outside.Clear();
            s_Pending.Clear();
            s_Loaded.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            s_Loading = default;
            s_Active = new Scene(new SceneData { Name = "", BuildIndex = -1, Loaded = true });
            s_Loaded.Add(s_Active);
            DontDestroyOnLoadScene = new Scene(new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true });
        }

        private static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception exception)
            {
                Player.LogException(exception, null);
            }
        }

        #endregion
    }
}
