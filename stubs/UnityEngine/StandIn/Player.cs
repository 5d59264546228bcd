// Stand-in for the Unity engine's player: what the engine itself would do to run a scene. The start
// (Program.Main) and the tests drive frames through this class; the project's code never names it.
// A frame runs in the engine's order: posted actions and await continuations, scene loads, Start of
// new scripts, FixedUpdate, Update, Invoke calls, coroutines, LateUpdate, end-of-frame coroutines,
// pending Destroy calls. A script's exception is logged and the loop goes on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
        private static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        private static readonly MainThreadContext s_Context = new MainThreadContext();
        private static readonly List<MonoBehaviour> s_Enabled = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static readonly List<Component> s_PendingActivation = new List<Component>();
        private static readonly List<(Object Target, float Time)> s_Destroys = new List<(Object, float)>();
        private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        private static MonoBehaviour[] s_Sorted = new MonoBehaviour[0];
        private static bool s_SortedDirty;
        private static int s_DeferDepth;
        private static int s_MainThreadId;
        private static volatile bool s_QuitRequested;

        /// <summary>Frames run since the last Reset.</summary>
        public static int FrameCount { get; private set; }

        /// <summary>True on the thread that runs the frames.</summary>
        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == s_MainThreadId;

        /// <summary>Raised by Reset, so that each part of the stand-in clears its own state.</summary>
        public static event Action Resetting;

        #region Running

        /// <summary>Destroys every object, clears the scenes and the clocks: a new, empty player.</summary>
        public static void Reset()
        {
            TakeMainThread();
            s_DeferDepth = 0;
            s_PendingActivation.Clear();
            // Objects made while the others are torn down (a singleton asked for in an OnDestroy)
            // go as well, so none outlives the run.
            for (int pass = 0; pass < 10 && GameObject.s_All.Any(go => go.m_Transform.m_Parent == null); pass++)
            {
                foreach (GameObject go in GameObject.s_All.Where(go => go.m_Transform.m_Parent == null).ToArray())
                {
                    DestroyNow(go);
                }
            }
            foreach (ScriptableObject asset in ScriptableObject.s_All.ToArray())
            {
                DestroyNow(asset);
            }
            GameObject.s_All.Clear();
            ScriptableObject.s_All.Clear();
            Coroutine.s_Running.Clear();
            s_Enabled.Clear();
            s_Sorted = new MonoBehaviour[0];
            s_StartQueue.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            while (s_Posted.TryDequeue(out _))
            {
            }
            SceneManager.Reset();
            Time.Reset();
            FrameCount = 0;
            s_QuitRequested = false;
            Resetting?.Invoke();
        }

        /// <summary>Runs one frame: Start of new behaviours, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            TakeMainThread();
            Time.BeginFrame();
            // A frame lasts long enough for the work queued on the thread pool to start.
            SpinWait.SpinUntil(() => ThreadPool.PendingWorkItemCount == 0, 16);
            RunPosted();
            SceneManager.RunPending();
            RunStarts();
            ForEachStarted(m => m.FixedUpdate);
            Coroutine.Resume(Coroutine.Phase.FixedUpdate);
            RunStarts();
            ForEachStarted(m => m.Update);
            RunInvokes();
            Coroutine.Resume(Coroutine.Phase.AfterUpdate);
            ForEachStarted(m => m.LateUpdate);
            Coroutine.Resume(Coroutine.Phase.EndOfFrame);
            RunDestroys();
            FrameCount++;
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the condition holds (true) or the bound is reached (false).</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
                Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>Runs frames until Application.Quit or the bound (negative: none); returns the frames run.
        /// The scripts then get OnApplicationQuit, as when the application ends.</summary>
        public static int Run(int maxFrames = -1)
        {
            int frames = 0;
            while (!s_QuitRequested && (maxFrames < 0 || frames < maxFrames))
            {
                Step();
                frames++;
                Thread.Sleep(1);
            }
            SendToScripts(m => m.OnApplicationQuit);
            return frames;
        }

        /// <summary>Queues an action to run on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => s_Posted.Enqueue(action);

        /// <summary>Asks the player loop to end after this frame (Application.Quit).</summary>
        public static void RequestQuit() => s_QuitRequested = true;

        public static bool QuitRequested => s_QuitRequested;

        /// <summary>Names what a scene holds: SceneManager.LoadScene(name) destroys the old scene's objects and runs this.</summary>
        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>Names a scene outside the build list, as an asset bundle's: loaded by name only, with build index -1.</summary>
        public static void RegisterSceneOutsideBuild(string name, Action build) => SceneManager.Register(name, build, false);

        /// <summary>Makes the root object and its hierarchy a prefab asset, as a scene's serialized fields name
        /// one: in no scene, never active (its scripts get no messages), left alone by scene loads; Instantiate
        /// copies it into the active scene. Make it a prefab before adding its scripts.</summary>
        public static GameObject AsPrefab(GameObject root)
        {
            foreach (Component component in root.activeInHierarchy ? root.ActiveHierarchyComponents() : new List<Component>())
            {
                Deactivate(component);
            }
            root.transform.SetParent(null, false);
            root.m_IsPrefab = true;
            root.m_Scene = default;
            return root;
        }

        /// <summary>An asset as the editor saved it, as the engine loads it: its saved fields set first (by
        /// <paramref name="saved"/>), then Awake and OnEnable.</summary>
        public static ScriptableObject LoadAsset(Type type, Action<ScriptableObject> saved)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(asset);
            saved(asset);
            asset.Awaken();
            return asset;
        }

        /// <summary>The thread that runs the frames is the main thread; awaits there come back to it.</summary>
        private static void TakeMainThread()
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            if (SynchronizationContext.Current != s_Context)
            {
                SynchronizationContext.SetSynchronizationContext(s_Context);
            }
        }

        private static void RunPosted()
        {
            for (int count = s_Posted.Count; count > 0 && s_Posted.TryDequeue(out Action action); count--)
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    LogException(exception, null);
                }
            }
        }

        /// <summary>Sends Start to the scripts enabled since, in execution order.</summary>
        private static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                MonoBehaviour[] starting = s_StartQueue.OrderBy(ScriptMessages.OrderOf).ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour behaviour in starting)
                {
                    if (!behaviour.m_Destroyed && behaviour.m_EnableSent && !behaviour.m_Started)
                    {
                        behaviour.m_Started = true;
                        behaviour.SendStart();
                    }
                }
            }
        }

        /// <summary>Sends a message to the enabled, started scripts in execution order.</summary>
        private static void ForEachStarted(Func<ScriptMessages, MethodInfo> message)
        {
            if (s_SortedDirty)
            {
                s_Sorted = s_Enabled.OrderBy(ScriptMessages.OrderOf).ToArray();
                s_SortedDirty = false;
            }
            foreach (MonoBehaviour behaviour in s_Sorted)
            {
                MethodInfo method = message(behaviour.Messages);
                if (method != null && behaviour.m_Started && behaviour.m_EnableSent && !behaviour.m_Destroyed)
                {
                    Call(behaviour, method);
                }
            }
        }

        /// <summary>Sends a message to every awoken script of the live objects.</summary>
        private static void SendToScripts(Func<ScriptMessages, MethodInfo> message, params object[] args)
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                foreach (MonoBehaviour behaviour in go.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    MethodInfo method = message(behaviour.Messages);
                    if (method != null && behaviour.m_Awoken && !behaviour.m_Destroyed)
                    {
                        Call(behaviour, method, method.GetParameters().Length == 0 ? null : args);
                    }
                }
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>Calls a script's method; what it throws is logged.</summary>
        internal static object Call(Object target, MethodInfo method, object[] args = null)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException exception)
            {
                LogException(exception.InnerException ?? exception, target);
            }
            return null;
        }

        /// <summary>Until the matching EndDefer, new scripts wait for their Awake/OnEnable (a scene being built, a copy being made).</summary>
        internal static void BeginDefer() => s_DeferDepth++;

        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0 || s_PendingActivation.Count == 0)
            {
                return;
            }
            List<Component> pending = s_PendingActivation.ToList();
            s_PendingActivation.Clear();
            Activate(pending);
        }

        /// <summary>The components are now in an active hierarchy: Awake (once) then OnEnable, script by script in execution order.</summary>
        internal static void Activate(List<Component> components)
        {
            if (s_DeferDepth > 0)
            {
                s_PendingActivation.AddRange(components);
                return;
            }
            foreach (Component component in components.OrderBy(ScriptMessages.OrderOf).ToArray())
            {
                if (component.m_Destroyed || component.m_GameObject == null || !component.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!component.m_Awoken)
                {
                    component.m_Awoken = true;
                    component.SendAwake();
                    if (component.m_Destroyed || !component.m_GameObject.activeInHierarchy)
                    {
                        continue;
                    }
                }
                if (component is Behaviour behaviour && behaviour.m_Enabled)
                {
                    Enable(behaviour);
                }
            }
        }

        /// <summary>The component's hierarchy went inactive (or it is destroyed): OnDisable, its coroutines stop.</summary>
        internal static void Deactivate(Component component)
        {
            if (component is Behaviour behaviour)
            {
                Disable(behaviour);
            }
            if (component is MonoBehaviour script)
            {
                script.StopAllCoroutines();
            }
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (behaviour.m_EnableSent)
            {
                return;
            }
            behaviour.m_EnableSent = true;
            if (behaviour is MonoBehaviour script)
            {
                s_Enabled.Add(script);
                s_SortedDirty = true;
                if (!script.m_Started)
                {
                    s_StartQueue.Add(script);
                }
            }
            behaviour.SendOnEnable();
        }

        internal static void Disable(Behaviour behaviour)
        {
            if (!behaviour.m_EnableSent)
            {
                return;
            }
            behaviour.m_EnableSent = false;
            if (behaviour is MonoBehaviour script)
            {
                s_Enabled.Remove(script);
                s_SortedDirty = true;
            }
            behaviour.SendOnDisable();
        }

        #endregion

        #region Destroy and Invoke

        internal static void QueueDestroy(Object target, float time) => s_Destroys.Add((target, time));

        /// <summary>Destroys now; what the scripts throw is logged.</summary>
        internal static void DestroyNow(Object target)
        {
            try
            {
                target.DestroyNow();
            }
            catch (Exception exception)
            {
                LogException(exception, target);
            }
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                (Object Target, float Time)[] due = s_Destroys.Where(d => d.Time <= Time.time).ToArray();
                if (due.Length == 0)
                {
                    return;
                }
                s_Destroys.RemoveAll(d => d.Time <= Time.time);
                foreach ((Object target, float _) in due)
                {
                    if (!target.m_Destroyed)
                    {
                        DestroyNow(target);
                    }
                }
            }
        }

        private sealed class InvokeCall
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Time;
            public float RepeatRate;
            public bool Cancelled;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (repeatRate >= 0f && repeatRate <= 0.00001f)
            {
                LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            s_Invokes.Add(new InvokeCall { Owner = owner, MethodName = methodName, Time = Time.time + time, RepeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeCall call in s_Invokes.Where(c => c.Owner == owner && (methodName == null || c.MethodName == methodName)))
            {
                call.Cancelled = true;
            }
            s_Invokes.RemoveAll(c => c.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_Invokes.Any(c => !c.Cancelled && c.Owner == owner && (methodName == null || c.MethodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (call.Cancelled || call.Time > Time.time)
                {
                    continue;
                }
                if (call.Owner.m_Destroyed)
                {
                    call.Cancelled = true;
                    continue;
                }
                if (call.RepeatRate > 0f)
                {
                    call.Time += call.RepeatRate;
                }
                else
                {
                    call.Cancelled = true;
                }
                MethodInfo method = ScriptMessages.Find(call.Owner.GetType(), call.MethodName, 0);
                if (method == null)
                {
                    LogError($"Trying to Invoke method: {call.Owner.GetType().Name}.{call.MethodName} couldn't be called.");
                    continue;
                }
                Call(call.Owner, method);
            }
            s_Invokes.RemoveAll(c => c.Cancelled);
        }

        #endregion

        #region Log

        internal static void Log(object message) => Debug.Log(message);

        internal static void LogWarning(string message) => Debug.LogWarning(message);

        internal static void LogError(string message) => Debug.LogError(message);

        /// <summary>A script's exception, with its type, message and stack, as the engine's console shows it.</summary>
        internal static void LogException(Exception exception, Object context) => Debug.Write(exception, LogType.Exception);

        #endregion

        /// <summary>Brings posted continuations back to the main thread, at the start of the next frame.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => s_Posted.Enqueue(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                Exception error = null;
                using (ManualResetEventSlim done = new ManualResetEventSlim())
                {
                    s_Posted.Enqueue(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception exception)
                        {
                            error = exception;
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
                if (error != null)
                {
                    throw new TargetInvocationException(error);
                }
            }
        }
    }
}
