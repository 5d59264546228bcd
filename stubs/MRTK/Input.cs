// Stand-in for the Mixed Reality Toolkit's input system (Microsoft.MixedReality.Toolkit.Input): no
// hands, controllers or gaze are tracked. The input system exists while a MixedRealityToolkit
// component is active in the scene (CoreServices.InputSystem). A test acts as the user through its
// Raise* methods: the event goes to the handlers registered with RegisterHandler, then to the target
// object's handlers, bubbling up its parents to the first object that handles it, as MRTK does.
// Hand joints are tracked only where a test puts them (HandJointUtils.TrackedJoints); input sources
// only where a test adds them (DetectedInputSources).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Microsoft.MixedReality.Toolkit.Utilities
{
    [Flags]
    public enum Handedness : byte
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = Left | Right,
        Other = 4,
        Any = Other | Left | Right,
    }

    public enum TrackedHandJoint
    {
        None = 0,
        Wrist,
        Palm,
        ThumbMetacarpalJoint,
        ThumbProximalJoint,
        ThumbDistalJoint,
        ThumbTip,
        IndexMetacarpal,
        IndexKnuckle,
        IndexMiddleJoint,
        IndexDistalJoint,
        IndexTip,
        MiddleMetacarpal,
        MiddleKnuckle,
        MiddleMiddleJoint,
        MiddleDistalJoint,
        MiddleTip,
        RingMetacarpal,
        RingKnuckle,
        RingMiddleJoint,
        RingDistalJoint,
        RingTip,
        PinkyMetacarpal,
        PinkyKnuckle,
        PinkyMiddleJoint,
        PinkyDistalJoint,
        PinkyTip,
    }

    [Serializable]
    public struct MixedRealityPose
    {
        public MixedRealityPose(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
    }
}

namespace Microsoft.MixedReality.Toolkit.Input
{
    using Microsoft.MixedReality.Toolkit.Utilities;

    public enum InputSourceType
    {
        Other = 0,
        Hand,
        Controller,
        Voice,
        Head,
        Eyes,
        Pen,
        Finger,
        Touch,
    }

    /// <summary>Where a pointer's ray hits.</summary>
    public struct FocusDetails
    {
        public Vector3 Point { get; set; }
        public Vector3 Normal { get; set; }
        public GameObject Object { get; set; }
        public float RayDistance { get; set; }
    }

    public interface IPointerResult
    {
        FocusDetails Details { get; }
        GameObject CurrentPointerTarget { get; }
    }

    public interface IMixedRealityCursor
    {
        Vector3 Position { get; }
    }

    public interface IMixedRealityPointer
    {
        string PointerName { get; }
        Vector3 Position { get; }
        IPointerResult Result { get; }
        IMixedRealityCursor BaseCursor { get; }
    }

    public interface IMixedRealityNearPointer : IMixedRealityPointer
    {
    }

    public interface IMixedRealityInputSource
    {
        uint SourceId { get; }
        string SourceName { get; }
        InputSourceType SourceType { get; }
        IMixedRealityPointer[] Pointers { get; }
    }

    /// <summary>A pointer a test aims: its position and what it hits.</summary>
    public class StandInPointer : IMixedRealityPointer, IPointerResult, IMixedRealityCursor
    {
        public string PointerName { get; set; } = "Pointer";
        public Vector3 Position { get; set; }
        public FocusDetails Details { get; set; }
        public GameObject CurrentPointerTarget => Details.Object;
        public IPointerResult Result => this;
        public IMixedRealityCursor BaseCursor => this;
    }

    /// <summary>A near (poke or grab) pointer a test aims.</summary>
    public class StandInNearPointer : StandInPointer, IMixedRealityNearPointer
    {
    }

    /// <summary>A hand or controller a test reports as detected, with its pointers.</summary>
    public class StandInInputSource : IMixedRealityInputSource
    {
        private static uint s_NextId;

        public uint SourceId { get; } = ++s_NextId;
        public string SourceName { get; set; } = "Input Source";
        public InputSourceType SourceType { get; set; } = InputSourceType.Other;
        public Handedness Handedness { get; set; } = Handedness.None;
        public IMixedRealityPointer[] Pointers { get; set; } = new IMixedRealityPointer[0];
    }

    #region Event data

    public class BaseInputEventData : BaseEventData
    {
        public BaseInputEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public IMixedRealityInputSource InputSource { get; set; }
        public uint SourceId => InputSource?.SourceId ?? 0;
        public bool used { get; private set; }

        public void Use() => used = true;
    }

    public class InputEventData : BaseInputEventData
    {
        public InputEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Handedness Handedness { get; set; }
    }

    public class InputEventData<T> : InputEventData
    {
        public InputEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public T InputData { get; set; }
    }

    public class MixedRealityPointerEventData : InputEventData
    {
        public MixedRealityPointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public IMixedRealityPointer Pointer { get; set; }
        public int Count { get; set; }
    }

    public class FocusEventData : BaseEventData
    {
        public FocusEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public IMixedRealityPointer Pointer { get; set; }
        public GameObject OldFocusedObject { get; set; }
        public GameObject NewFocusedObject { get; set; }
    }

    /// <summary>A near touch: InputData is the touch point.</summary>
    public class HandTrackingInputEventData : InputEventData<Vector3>
    {
        public HandTrackingInputEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    #endregion

    #region Handlers

    public interface IMixedRealityPointerHandler : IEventSystemHandler
    {
        void OnPointerDown(MixedRealityPointerEventData eventData);
        void OnPointerDragged(MixedRealityPointerEventData eventData);
        void OnPointerUp(MixedRealityPointerEventData eventData);
        void OnPointerClicked(MixedRealityPointerEventData eventData);
    }

    public interface IMixedRealityFocusHandler : IEventSystemHandler
    {
        void OnFocusEnter(FocusEventData eventData);
        void OnFocusExit(FocusEventData eventData);
    }

    public interface IMixedRealityTouchHandler : IEventSystemHandler
    {
        void OnTouchStarted(HandTrackingInputEventData eventData);
        void OnTouchCompleted(HandTrackingInputEventData eventData);
        void OnTouchUpdated(HandTrackingInputEventData eventData);
    }

    #endregion

    /// <summary>The hand joint data provider: none runs here (CoreServices hands out none).</summary>
    public interface IMixedRealityHandJointService
    {
    }

    public static class HandJointUtils
    {
        /// <summary>The joints a test tracks; empty: no hand in view.</summary>
        public static readonly Dictionary<(TrackedHandJoint joint, Handedness handedness), MixedRealityPose> TrackedJoints =
            new Dictionary<(TrackedHandJoint, Handedness), MixedRealityPose>();

        static HandJointUtils()
        {
            UnityEngine.StandIn.Player.Resetting += () => TrackedJoints.Clear();
        }

        public static bool TryGetJointPose(TrackedHandJoint joint, Handedness handedness, out MixedRealityPose pose)
        {
            return TrackedJoints.TryGetValue((joint, handedness), out pose);
        }
    }

    public static class PointerUtils
    {
        /// <summary>The first pointer of that type on a detected source of that hand (any hand it names).</summary>
        public static T GetPointer<T>(Handedness handedness) where T : class, IMixedRealityPointer
        {
            MixedRealityInputSystem inputSystem = CoreServices.InputSystem;
            if (inputSystem == null)
            {
                return null;
            }
            foreach (IMixedRealityInputSource source in inputSystem.DetectedInputSources)
            {
                Handedness sourceHand = source is StandInInputSource s ? s.Handedness : Handedness.None;
                if ((sourceHand & handedness) == 0 && handedness != Handedness.Any)
                {
                    continue;
                }
                T pointer = source.Pointers?.OfType<T>().FirstOrDefault();
                if (pointer != null)
                {
                    return pointer;
                }
            }
            return null;
        }
    }

    /// <summary>The focus provider: the camera MRTK raycasts the UI from.</summary>
    public class FocusProvider
    {
        public Camera UIRaycastCamera { get; internal set; }
    }

    public class MixedRealityPointerProfile : ScriptableObject
    {
        public LayerMask[] PointingRaycastLayerMasks { get; set; } = { Physics.DefaultRaycastLayers };
    }

    public class MixedRealityInputSystemProfile : ScriptableObject
    {
        public MixedRealityPointerProfile PointerProfile { get; set; }
    }

    /// <summary>The input system (MRTK's IMixedRealityInputSystem).</summary>
    public class MixedRealityInputSystem
    {
        private readonly List<(Type type, IEventSystemHandler handler)> m_Handlers = new List<(Type, IEventSystemHandler)>();

        internal MixedRealityInputSystem()
        {
            MixedRealityPointerProfile pointers = ScriptableObject.CreateInstance<MixedRealityPointerProfile>();
            InputSystemProfile = ScriptableObject.CreateInstance<MixedRealityInputSystemProfile>();
            InputSystemProfile.PointerProfile = pointers;
            GameObject cameraObject = new GameObject("UIRaycastCamera");
            FocusProvider = new FocusProvider { UIRaycastCamera = cameraObject.AddComponent<Camera>() };
        }

        public FocusProvider FocusProvider { get; }
        public MixedRealityInputSystemProfile InputSystemProfile { get; }

        /// <summary>The hands and controllers in view; a test adds them.</summary>
        public HashSet<IMixedRealityInputSource> DetectedInputSources { get; } = new HashSet<IMixedRealityInputSource>();

        public void RegisterHandler<T>(IEventSystemHandler handler) where T : IEventSystemHandler
        {
            if (handler != null && !m_Handlers.Contains((typeof(T), handler)))
            {
                m_Handlers.Add((typeof(T), handler));
            }
        }

        public void UnregisterHandler<T>(IEventSystemHandler handler) where T : IEventSystemHandler
        {
            m_Handlers.Remove((typeof(T), handler));
        }

        #region The user's acts (for tests)

        public void RaisePointerDown(GameObject target, IMixedRealityPointer pointer = null, Handedness handedness = Handedness.Right)
            => Raise<IMixedRealityPointerHandler, MixedRealityPointerEventData>(target, PointerData(target, pointer, handedness), (h, d) => h.OnPointerDown(d));

        public void RaisePointerUp(GameObject target, IMixedRealityPointer pointer = null, Handedness handedness = Handedness.Right)
            => Raise<IMixedRealityPointerHandler, MixedRealityPointerEventData>(target, PointerData(target, pointer, handedness), (h, d) => h.OnPointerUp(d));

        public void RaiseFocusEnter(GameObject target, IMixedRealityPointer pointer = null)
            => Raise<IMixedRealityFocusHandler, FocusEventData>(target, new FocusEventData(null) { Pointer = pointer, NewFocusedObject = target }, (h, d) => h.OnFocusEnter(d));

        public void RaiseFocusExit(GameObject target, IMixedRealityPointer pointer = null)
            => Raise<IMixedRealityFocusHandler, FocusEventData>(target, new FocusEventData(null) { Pointer = pointer, OldFocusedObject = target }, (h, d) => h.OnFocusExit(d));

        public void RaiseTouchStarted(GameObject target, Vector3 point, Handedness handedness = Handedness.Right)
            => Raise<IMixedRealityTouchHandler, HandTrackingInputEventData>(target, TouchData(point, handedness), (h, d) => h.OnTouchStarted(d));

        public void RaiseTouchCompleted(GameObject target, Vector3 point, Handedness handedness = Handedness.Right)
            => Raise<IMixedRealityTouchHandler, HandTrackingInputEventData>(target, TouchData(point, handedness), (h, d) => h.OnTouchCompleted(d));

        #endregion

        private static MixedRealityPointerEventData PointerData(GameObject target, IMixedRealityPointer pointer, Handedness handedness)
        {
            pointer ??= new StandInPointer
            {
                Position = target != null ? target.transform.position : Vector3.zero,
                Details = new FocusDetails { Object = target, Point = target != null ? target.transform.position : Vector3.zero }
            };
            return new MixedRealityPointerEventData(null)
            {
                Pointer = pointer,
                Handedness = handedness,
                Count = 1,
                InputSource = new StandInInputSource { Handedness = handedness, Pointers = new[] { pointer } }
            };
        }

        private static HandTrackingInputEventData TouchData(Vector3 point, Handedness handedness)
        {
            return new HandTrackingInputEventData(null)
            {
                InputData = point,
                Handedness = handedness,
                InputSource = new StandInInputSource { SourceType = InputSourceType.Hand, Handedness = handedness }
            };
        }

        /// <summary>To the global handlers, then up the target's hierarchy to the first object with a handler.</summary>
        private void Raise<THandler, TData>(GameObject target, TData data, Action<THandler, TData> call)
            where THandler : class, IEventSystemHandler
            where TData : BaseEventData
        {
            foreach (var (type, handler) in m_Handlers.ToList())
            {
                if (type == typeof(THandler) && handler is THandler h && !(handler is UnityEngine.Object o && o == null))
                {
                    call(h, data);
                }
            }
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                List<THandler> handlers = t.GetComponents<Component>()
                    .Where(c => c is THandler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    .Cast<THandler>()
                    .ToList();
                if (handlers.Count == 0)
                {
                    continue;
                }
                foreach (THandler handler in handlers)
                {
                    call(handler, data);
                }
                break;
            }
        }
    }

    /// <summary>MRTK's gaze provider component (on the main camera).</summary>
    public class GazeProvider : MonoBehaviour
    {
    }

    /// <summary>MRTK's input module, which feeds its pointers to the uGUI event system.</summary>
    public class MixedRealityInputModule : MonoBehaviour
    {
    }
}
