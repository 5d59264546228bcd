// Stand-in for the Mixed Reality Toolkit's core (Microsoft.MixedReality.Toolkit): the toolkit component
// and its services. The active toolkit holds its profile; while one is active the input system exists
// (with its UI raycast camera). There is no spatial mapping device and no hand-joint data provider.
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.SpatialAwareness;
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit
{
    public class MixedRealityToolkitConfigurationProfile : ScriptableObject
    {
    }

    public class MixedRealityToolkit : MonoBehaviour
    {
        private static MixedRealityToolkit s_Active;
        private static MixedRealityInputSystem s_InputSystem;

        [SerializeField]
        private MixedRealityToolkitConfigurationProfile activeProfile;

        static MixedRealityToolkit()
        {
            UnityEngine.StandIn.Player.Resetting += () =>
            {
                s_Active = null;
                s_InputSystem = null;
            };
        }

        /// <summary>The active toolkit, or the first one in the scene.</summary>
        public static MixedRealityToolkit Instance
        {
            get
            {
                if (s_Active == null)
                {
                    MixedRealityToolkit found = FindObjectOfType<MixedRealityToolkit>();
                    if (found != null)
                    {
                        SetActiveInstance(found);
                    }
                }
                return s_Active;
            }
        }

        public static bool IsInitialized => s_Active != null;

        /// <summary>The input system of the active toolkit; null without one.</summary>
        public static MixedRealityInputSystem InputSystem
        {
            get
            {
                if (Instance == null || !s_Active.isActiveAndEnabled)
                {
                    return null;
                }
                return s_InputSystem ??= new MixedRealityInputSystem();
            }
        }

        public MixedRealityToolkitConfigurationProfile ActiveProfile
        {
            get => activeProfile;
            set => activeProfile = value;
        }

        public static void SetActiveInstance(MixedRealityToolkit toolkit)
        {
            if (s_Active != toolkit)
            {
                DropInputSystem();
            }
            s_Active = toolkit;
        }

        private static void DropInputSystem()
        {
            if (s_InputSystem?.FocusProvider.UIRaycastCamera != null)
            {
                Destroy(s_InputSystem.FocusProvider.UIRaycastCamera.gameObject);
            }
            s_InputSystem = null;
        }

        private void Awake()
        {
            if (s_Active == null)
            {
                SetActiveInstance(this);
            }
        }

        private void OnDestroy()
        {
            if (s_Active == this)
            {
                DropInputSystem();
                s_Active = null;
            }
        }
    }

    public static class CoreServices
    {
        public static MixedRealityInputSystem InputSystem => MixedRealityToolkit.InputSystem;

        public static IMixedRealitySpatialAwarenessSystem SpatialAwarenessSystem => null;

        /// <summary>No input data provider runs here.</summary>
        public static T GetInputSystemDataProvider<T>() where T : class => null;
    }
}

namespace Microsoft.MixedReality.Toolkit.SpatialAwareness
{
    /// <summary>The spatial awareness (spatial mapping) system; none runs here.</summary>
    public interface IMixedRealitySpatialAwarenessSystem
    {
        void SuspendObservers();
        void ResumeObservers();
        void ClearObservations();
    }
}
