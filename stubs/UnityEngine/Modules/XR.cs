// Stand-in for the Unity engine's XR modules (UnityEngine.XR, XR Plug-in Management and the Magic Leap
// plug-in's types): there is no headset. XRSettings.isDeviceActive is false and the XR manager has no
// loaders unless a test sets them (XRSettings.isDeviceActive = true; add an XRLoader to
// XRGeneralSettings.Instance.Manager.activeLoaders). Both go back to "no device" on Player.Reset.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A position and rotation (the engine's Pose).</summary>
    public struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        static XRSettings()
        {
            StandIn.Player.Resetting += () => isDeviceActive = false;
        }

        /// <summary>Whether a headset is connected and running; the engine only reads it, a test may set it.</summary>
        public static bool isDeviceActive { get; set; }
    }
}

namespace UnityEngine.XR.Management
{
    /// <summary>An XR plug-in's loader. Initialize and Start succeed: a loader in the list is a device there.</summary>
    public class XRLoader : ScriptableObject
    {
        public virtual bool Initialize() => true;

        public virtual bool Start() => true;
    }

    public sealed class XRManagerSettings : ScriptableObject
    {
        /// <summary>The loaders to try, in order; empty: no XR plug-in, no device.</summary>
        public List<XRLoader> activeLoaders { get; } = new List<XRLoader>();

        public XRLoader activeLoader { get; private set; }

        public bool isInitializationComplete { get; private set; }

        /// <summary>Takes the first loader that initializes (none when the list is empty), over a frame.</summary>
        public IEnumerator InitializeLoader()
        {
            yield return null;
            activeLoader = activeLoaders.Find(loader => loader != null && loader.Initialize());
            isInitializationComplete = activeLoader != null;
        }

        public void StartSubsystems() => activeLoader?.Start();

        /// <summary>The stand-in's subsystems run nothing, so there is nothing to stop.</summary>
        public void StopSubsystems()
        {
        }

        /// <summary>Lets go of the active loader; the manager is then uninitialized again.</summary>
        public void DeinitializeLoader()
        {
            activeLoader = null;
            isInitializationComplete = false;
        }
    }

    public sealed class XRGeneralSettings : ScriptableObject
    {
        private static XRGeneralSettings s_Instance;

        static XRGeneralSettings()
        {
            StandIn.Player.Resetting += () => s_Instance = null;
        }

        public static XRGeneralSettings Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = CreateInstance<XRGeneralSettings>();
                    s_Instance.Manager = CreateInstance<XRManagerSettings>();
                }
                return s_Instance;
            }
        }

        public XRManagerSettings Manager { get; set; }
    }
}

namespace UnityEngine.XR.MagicLeap
{
    /// <summary>The Magic Leap permission a scene setting names; no value is named in code.</summary>
    public enum PermissionType
    {
    }
}
