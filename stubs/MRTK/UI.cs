// Stand-in for the Mixed Reality Toolkit's UI components (Microsoft.MixedReality.Toolkit.UI): they hold
// their state and raise their events; nothing is drawn or animated. A test presses an Interactable with
// TriggerOnClick (or a pointer click through the input system); a toggle's dimension change raises its
// toggle receivers. ObjectManipulator and BoundingBox raise their events when a test calls the
// manipulation methods named below; the hand itself never moves them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.Events;

namespace Microsoft.MixedReality.Toolkit.UI
{
    #region Interactable

    /// <summary>A behaviour an Interactable drives as its state changes.</summary>
    public abstract class ReceiverBase
    {
        internal virtual void OnDimensionChanged(Interactable source, int dimension)
        {
        }
    }

    /// <summary>Raises OnSelect when the Interactable turns toggled (dimension 1) and OnDeselect when it turns back (0).</summary>
    public class InteractableOnToggleReceiver : ReceiverBase
    {
        public UnityEvent OnSelect = new UnityEvent();
        public UnityEvent OnDeselect = new UnityEvent();

        internal override void OnDimensionChanged(Interactable source, int dimension)
        {
            if (dimension > 0)
            {
                OnSelect.Invoke();
            }
            else
            {
                OnDeselect.Invoke();
            }
        }
    }

    public class Interactable : MonoBehaviour, IMixedRealityPointerHandler
    {
        [SerializeField]
        private bool isEnabled = true;

        [SerializeField]
        private int dimensions = 1;

        [NonSerialized]
        private int dimensionIndex;

        // Receivers stay with the original: the engine stand-in's copy cannot yet rebuild a list of
        // [SerializeReference] items of derived classes.
        [NonSerialized]
        private List<ReceiverBase> m_Receivers = new List<ReceiverBase>();

        public UnityEvent OnClick = new UnityEvent();

        public bool IsEnabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public int CurrentDimension
        {
            get => dimensionIndex;
            set
            {
                if (dimensionIndex == value)
                {
                    return;
                }
                dimensionIndex = value;
                foreach (ReceiverBase receiver in m_Receivers.ToArray())
                {
                    receiver.OnDimensionChanged(this, value);
                }
            }
        }

        public bool IsToggled
        {
            get => dimensionIndex > 0;
            set => CurrentDimension = value ? 1 : 0;
        }

        public T GetReceiver<T>() where T : ReceiverBase => (T)m_Receivers.Find(r => r is T);

        /// <summary>The user's press: a toggle moves to its next dimension, then OnClick is raised.</summary>
        public void TriggerOnClick(bool force = false)
        {
            if (!force && (!isEnabled || !isActiveAndEnabled))
            {
                return;
            }
            if (dimensions > 1)
            {
                CurrentDimension = (dimensionIndex + 1) % dimensions;
            }
            OnClick.Invoke();
        }

        public void OnPointerClicked(MixedRealityPointerEventData eventData) => TriggerOnClick();

        public void OnPointerDown(MixedRealityPointerEventData eventData)
        {
        }

        public void OnPointerDragged(MixedRealityPointerEventData eventData)
        {
        }

        public void OnPointerUp(MixedRealityPointerEventData eventData)
        {
        }
    }

    #endregion

    #region Buttons

    public class PressableButton : MonoBehaviour
    {
    }

    public class PressableButtonHoloLens2 : PressableButton
    {
        /// <summary>Whether the highlight plate is shown (nothing is drawn).</summary>
        public bool IsHighlightPlateShown { get; private set; }

        public void AnimateInHighlightPlate() => IsHighlightPlateShown = true;

        public void AnimateOutHighlightPlate() => IsHighlightPlateShown = false;
    }

    /// <summary>Sets a button's label and icon.</summary>
    public class ButtonConfigHelper : MonoBehaviour
    {
        public string MainLabelText { get; set; }

        public Texture IconQuadTexture { get; private set; }

        public void SetQuadIcon(Texture icon) => IconQuadTexture = icon;
    }

    #endregion

    #region Manipulation

    public class ManipulationEventData
    {
        public GameObject ManipulationSource { get; set; }
        public IMixedRealityPointer Pointer { get; set; }
    }

    [Serializable]
    public class ManipulationEvent : UnityEvent<ManipulationEventData>
    {
    }

    /// <summary>Moves, turns and scales its host with the hands; here it only raises its events when a test starts and ends a manipulation.</summary>
    public class ObjectManipulator : MonoBehaviour
    {
        [SerializeField]
        private Transform hostTransform;

        /// <summary>Raised for every manipulator: true when one starts, false when it ends.</summary>
        public static readonly UnityEvent<bool> onManipulationStartedStatic = new UnityEvent<bool>();

        static ObjectManipulator()
        {
            UnityEngine.StandIn.Player.Resetting += () => onManipulationStartedStatic.RemoveAllListeners();
        }

        public ManipulationEvent OnManipulationStarted = new ManipulationEvent();
        public ManipulationEvent OnManipulationEnded = new ManipulationEvent();

        public Transform HostTransform
        {
            get => hostTransform != null ? hostTransform : transform;
            set => hostTransform = value;
        }

        public bool IsManipulated { get; private set; }

        public void StartManipulation(IMixedRealityPointer pointer = null)
        {
            IsManipulated = true;
            OnManipulationStarted.Invoke(new ManipulationEventData { ManipulationSource = gameObject, Pointer = pointer });
            onManipulationStartedStatic.Invoke(true);
        }

        public void EndManipulation(IMixedRealityPointer pointer = null)
        {
            IsManipulated = false;
            OnManipulationEnded.Invoke(new ManipulationEventData { ManipulationSource = gameObject, Pointer = pointer });
            onManipulationStartedStatic.Invoke(false);
        }
    }

    public class MoveAxisConstraint : MonoBehaviour
    {
        public Utilities.AxisFlags ConstraintOnMovement { get; set; }
    }

    public class RotationAxisConstraint : MonoBehaviour
    {
        public Utilities.AxisFlags ConstraintOnRotation { get; set; }
    }

    public class MinMaxScaleConstraint : MonoBehaviour
    {
        public float ScaleMinimum { get; set; } = 0.2f;
        public float ScaleMaximum { get; set; } = 2f;
    }

    /// <summary>The legacy bounds box: Active shows its handles; a test raises the rotate and scale events.</summary>
    public class BoundingBox : MonoBehaviour
    {
        public bool Active { get; set; } = true;

        public UnityEvent RotateStarted = new UnityEvent();
        public UnityEvent RotateStopped = new UnityEvent();
        public UnityEvent ScaleStarted = new UnityEvent();
        public UnityEvent ScaleStopped = new UnityEvent();
    }

    /// <summary>A 3D tooltip: its text (nothing is drawn).</summary>
    public class ToolTip : MonoBehaviour
    {
        [SerializeField]
        private string toolTipText = "";

        public string ToolTipText
        {
            get => toolTipText;
            set => toolTipText = value;
        }
    }

    /// <summary>Connects a tooltip to the object it describes.</summary>
    public class ToolTipConnector : MonoBehaviour
    {
        [SerializeField]
        private GameObject target;

        public GameObject Target
        {
            get => target;
            set => target = value;
        }
    }

    /// <summary>Turns its object to face the camera; nothing moves here.</summary>
    public class Billboard : MonoBehaviour
    {
    }

    /// <summary>The bar of buttons under a bounds control.</summary>
    public class AppBar : MonoBehaviour
    {
        public enum AppBarStateEnum
        {
            Default,
            Adjust,
            Hidden,
        }

        public AppBarStateEnum State { get; set; } = AppBarStateEnum.Default;

        public BoundsControl.BoundsControl Target { get; set; }
    }

    #endregion

    #region Dialog

    public enum DialogButtonType
    {
        None = 0,
        Close = 1,
        Confirm = 2,
        Cancel = 4,
        Accept = 8,
        Yes = 16,
        No = 32,
        OK = 64,
    }

    public class DialogResult
    {
        public DialogButtonType Result { get; set; } = DialogButtonType.Close;
        public string Title { get; set; }
        public string Message { get; set; }
    }

    #endregion

    #region Progress indicator

    public enum ProgressIndicatorState
    {
        Closed,
        Opening,
        Open,
        Closing,
    }

    public interface IProgressIndicator
    {
        ProgressIndicatorState State { get; }
        string Message { get; set; }
        float Progress { get; set; }
        Task OpenAsync();
        Task CloseAsync();
    }

    /// <summary>A loading bar: opening and closing take no time here; the object is shown while open.</summary>
    public class ProgressIndicatorLoadingBar : MonoBehaviour, IProgressIndicator
    {
        public ProgressIndicatorState State { get; private set; } = ProgressIndicatorState.Closed;
        public string Message { get; set; }
        public float Progress { get; set; }

        public Task OpenAsync()
        {
            gameObject.SetActive(true);
            State = ProgressIndicatorState.Open;
            return Task.CompletedTask;
        }

        public Task CloseAsync()
        {
            State = ProgressIndicatorState.Closed;
            gameObject.SetActive(false);
            return Task.CompletedTask;
        }
    }

    #endregion
}

namespace Microsoft.MixedReality.Toolkit.UI.BoundsControlTypes
{
    public enum BoundsControlActivationType
    {
        ActivateOnStart = 0,
        ActivateByProximity,
        ActivateByPointer,
        ActivateByProximityAndPointer,
        ActivateManually,
    }

    public enum BoundsCalculationMethod
    {
        RendererOverCollider = 0,
        ColliderOverRenderer,
        ColliderOnly,
        RendererOnly,
    }
}

namespace Microsoft.MixedReality.Toolkit.UI.BoundsControl
{
    using Microsoft.MixedReality.Toolkit.UI.BoundsControlTypes;

    [Serializable]
    public class ScaleHandlesConfiguration
    {
        public bool ShowScaleHandles { get; set; } = true;
    }

    [Serializable]
    public class RotationHandlesConfiguration
    {
        public bool ShowHandleForX { get; set; } = true;
        public bool ShowHandleForY { get; set; } = true;
        public bool ShowHandleForZ { get; set; } = true;
    }

    /// <summary>The bounds box with handles round its target: it holds its settings; the wires' highlight is a flag.</summary>
    public class BoundsControl : MonoBehaviour
    {
        [SerializeField]
        private GameObject targetObject;

        public GameObject Target
        {
            get => targetObject != null ? targetObject : gameObject;
            set => targetObject = value;
        }

        public bool Active { get; set; } = true;
        public BoundsControlActivationType BoundsControlActivation { get; set; } = BoundsControlActivationType.ActivateOnStart;
        public Collider BoundsOverride { get; set; }
        public BoundsCalculationMethod CalculationMethod { get; set; } = BoundsCalculationMethod.RendererOverCollider;
        public ScaleHandlesConfiguration ScaleHandlesConfig { get; set; } = new ScaleHandlesConfiguration();
        public RotationHandlesConfiguration RotationHandlesConfig { get; set; } = new RotationHandlesConfiguration();
        public bool WiresHighlighted { get; private set; }

        public void HighlightWires() => WiresHighlighted = true;

        public void UnhighlightWires() => WiresHighlighted = false;
    }
}

namespace Microsoft.MixedReality.Toolkit.UI.PulseShader
{
    /// <summary>Animates a pulse over a surface material; here it holds the origin and whether it pulses.</summary>
    public class PulseShaderHandler : MonoBehaviour
    {
        public bool IsPulsing { get; private set; }
        public Vector3 LocalOrigin { get; private set; }

        public void SetLocalOrigin(Vector3 origin) => LocalOrigin = origin;

        public void StartPulsing() => IsPulsing = true;

        public void StopPulsing(bool finishCurrentPulse = true) => IsPulsing = false;

        public void PulseOnce(bool finishCurrentPulse = true)
        {
        }
    }
}
