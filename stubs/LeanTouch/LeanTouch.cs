// Stand-in for Lean Touch (Lean.Touch): fingers on the screen and the gestures computed from them. The
// fingers are the engine stand-in's touches (Input.touches, by fingerId) and those a test puts down
// itself (LeanTouch.SetFinger / LiftFinger); a LeanTouch component in the scene moves them on each
// frame before other scripts run (last state, age, up, tap) and drops them the frame after they lift.
// Gestures are computed from the fingers' positions now and last frame. Selectables are selected by a
// test (Select) and raise OnSelectUpdate while their finger is down.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public float Age;
        public bool Set;
        public bool LastSet;
        public bool Tap;
        public bool StartedOverGui;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        internal bool m_InputSet;
        internal Vector2 m_InputPosition;
        internal bool m_Seen;
        internal bool m_FromInput;

        /// <summary>Still in LeanTouch's list of fingers.</summary>
        public bool IsActive => LeanTouch.Fingers.Contains(this);

        public bool Up => !Set && LastSet;

        public Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;
    }

    [Serializable]
    public class LeanFingerEvent : UnityEvent<LeanFinger>
    {
    }

    [DefaultExecutionOrder(-100)]
    public class LeanTouch : MonoBehaviour
    {
        public static readonly List<LeanTouch> Instances = new List<LeanTouch>();

        /// <summary>The fingers on the screen.</summary>
        public static readonly List<LeanFinger> Fingers = new List<LeanFinger>();

        static LeanTouch()
        {
            UnityEngine.StandIn.Player.Resetting += () =>
            {
                Instances.Clear();
                Fingers.Clear();
            };
        }

        [Tooltip("Pixels (at the reference DPI) a finger must move to count as a swipe.")]
        public float SwipeThreshold = 100f;

        [Tooltip("Seconds a finger may stay down and still count as a tap.")]
        public float TapThreshold = 0.2f;

        public static LeanTouch Instance => Instances.Count > 0 ? Instances[0] : null;

        /// <summary>Scales screen pixels to the reference DPI; the stand-in screen is at it.</summary>
        public static float ScalingFactor => 1f;

        /// <summary>Puts a finger down at a screen position, or moves it there; it counts from the next frame.</summary>
        public static LeanFinger SetFinger(int index, Vector2 screenPosition)
        {
            LeanFinger finger = Fingers.Find(f => f.Index == index);
            if (finger == null)
            {
                finger = new LeanFinger { Index = index, StartScreenPosition = screenPosition, LastScreenPosition = screenPosition, ScreenPosition = screenPosition };
                Fingers.Add(finger);
            }
            finger.m_InputSet = true;
            finger.m_InputPosition = screenPosition;
            return finger;
        }

        /// <summary>Lifts a finger: it is Up on the next frame and gone the frame after.</summary>
        public static void LiftFinger(int index)
        {
            LeanFinger finger = Fingers.Find(f => f.Index == index);
            if (finger != null)
            {
                finger.m_InputSet = false;
            }
        }

        /// <summary>The engine's touches put their fingers down, move them, and lift them when they end or go.</summary>
        private static void ReadTouches()
        {
            List<LeanFinger> touched = new List<LeanFinger>();
            foreach (UnityEngine.Touch touch in Input.touches)
            {
                bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                if (ended && !Fingers.Exists(f => f.Index == touch.fingerId))
                {
                    continue;
                }
                LeanFinger finger = SetFinger(touch.fingerId, touch.position);
                finger.m_FromInput = true;
                finger.m_InputSet = !ended;
                touched.Add(finger);
            }
            foreach (LeanFinger finger in Fingers)
            {
                if (finger.m_FromInput && !touched.Contains(finger))
                {
                    finger.m_InputSet = false;
                }
            }
        }

        public static List<LeanFinger> GetFingers(bool ignoreIfStartedOverGui)
        {
            return Fingers.FindAll(f => !(ignoreIfStartedOverGui && f.StartedOverGui));
        }

        private void OnEnable() => Instances.Add(this);

        private void OnDisable() => Instances.Remove(this);

        private void Update()
        {
            if (Instance != this)
            {
                return;
            }
            // A finger that was up (or never down) last frame is gone.
            Fingers.RemoveAll(f => f.m_Seen && !f.Set);
            ReadTouches();
            foreach (LeanFinger finger in Fingers)
            {
                finger.LastSet = finger.Set;
                finger.LastScreenPosition = finger.ScreenPosition;
                finger.Set = finger.m_InputSet;
                finger.ScreenPosition = finger.m_InputPosition;
                if (finger.Set && finger.m_Seen)
                {
                    finger.Age += Time.deltaTime;
                }
                finger.m_Seen = true;
                finger.Tap = finger.Up && finger.Age <= TapThreshold && finger.SwipeScreenDelta.magnitude * ScalingFactor < SwipeThreshold;
            }
        }
    }

    /// <summary>Which fingers a component uses.</summary>
    [Serializable]
    public struct LeanFingerFilter
    {
        public bool IgnoreStartedOverGui;

        public LeanFingerFilter(bool ignoreStartedOverGui)
        {
            IgnoreStartedOverGui = ignoreStartedOverGui;
        }

        public List<LeanFinger> GetFingers(bool ignoreUpFingers = false)
        {
            List<LeanFinger> fingers = LeanTouch.GetFingers(IgnoreStartedOverGui);
            if (ignoreUpFingers)
            {
                fingers.RemoveAll(f => f.Up);
            }
            return fingers;
        }
    }

    public static class LeanGesture
    {
        /// <summary>How much the fingers spread since last frame: above 1 apart, below 1 together, 1 with fewer than two.</summary>
        public static float GetPinchScale(float wheelSensitivity = 0f) => GetPinchScale(LeanTouch.GetFingers(true), wheelSensitivity);

        public static float GetPinchScale(List<LeanFinger> fingers, float wheelSensitivity = 0f)
        {
            if (fingers == null || fingers.Count < 2)
            {
                return 1f;
            }
            float spread = Spread(fingers, f => f.ScreenPosition);
            float lastSpread = Spread(fingers, f => f.LastScreenPosition);
            return lastSpread > 0f ? spread / lastSpread : 1f;
        }

        /// <summary>How far the fingers turned round their centre since last frame, in degrees (anticlockwise positive).</summary>
        public static float GetTwistDegrees(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count < 2)
            {
                return 0f;
            }
            Vector2 center = Center(fingers, f => f.ScreenPosition);
            Vector2 lastCenter = Center(fingers, f => f.LastScreenPosition);
            float total = 0f;
            foreach (LeanFinger finger in fingers)
            {
                total += Vector2.SignedAngle(finger.LastScreenPosition - lastCenter, finger.ScreenPosition - center);
            }
            return total / fingers.Count;
        }

        private static Vector2 Center(List<LeanFinger> fingers, Func<LeanFinger, Vector2> position)
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger finger in fingers)
            {
                sum += position(finger);
            }
            return sum / fingers.Count;
        }

        private static float Spread(List<LeanFinger> fingers, Func<LeanFinger, Vector2> position)
        {
            Vector2 center = Center(fingers, position);
            float sum = 0f;
            foreach (LeanFinger finger in fingers)
            {
                sum += Vector2.Distance(position(finger), center);
            }
            return sum / fingers.Count;
        }
    }

    public class LeanSelectable : MonoBehaviour
    {
        public LeanFingerEvent OnSelect = new LeanFingerEvent();
        public LeanFingerEvent OnSelectUpdate = new LeanFingerEvent();

        public bool IsSelected { get; private set; }

        public LeanFinger SelectingFinger { get; private set; }

        public void Select(LeanFinger finger)
        {
            IsSelected = true;
            SelectingFinger = finger;
            OnSelect.Invoke(finger);
        }

        public void Deselect()
        {
            IsSelected = false;
            SelectingFinger = null;
        }

        private void Update()
        {
            if (IsSelected && SelectingFinger != null && SelectingFinger.Set)
            {
                OnSelectUpdate.Invoke(SelectingFinger);
            }
        }
    }

    /// <summary>Scales its object by the fingers' pinch.</summary>
    public class LeanPinchScale : MonoBehaviour
    {
        public LeanFingerFilter Use = new LeanFingerFilter(true);

        private void Update()
        {
            float scale = LeanGesture.GetPinchScale(Use.GetFingers());
            if (scale != 1f)
            {
                transform.localScale *= scale;
            }
        }
    }

    /// <summary>Turns its object round an axis by the fingers' twist.</summary>
    public class LeanTwistRotateAxis : MonoBehaviour
    {
        public LeanFingerFilter Use = new LeanFingerFilter(true);
        public Vector3 Axis = Vector3.down;
        public Space Space = Space.Self;

        private void Update()
        {
            float degrees = LeanGesture.GetTwistDegrees(Use.GetFingers());
            if (degrees != 0f)
            {
                transform.Rotate(Axis, degrees, Space);
            }
        }
    }
}
