// Stand-in for DOTween (DG.Tweening): the shortcut tweens on the engine's components that the project
// calls (moves, rotations, scales, punch, shake, path), and DOKill of a component's tweens.
using System;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(DOTween.TweensOf(target), complete);

        #region Move

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, x => target.position = x, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, x => target.localPosition = Axis(target.localPosition, x, AxisConstraint.Z), new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z);

        #endregion

        #region Rotate

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotation(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotation(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            new TweenerCore<Quaternion, Quaternion, NoOptions>(() => target.rotation, x => target.rotation = x, endValue, duration, q => q, Quaternion.SlerpUnclamped) { target = target };

        #endregion

        #region Scale

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localScale, x => target.localScale = Axis(target.localScale, x, AxisConstraint.X), new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            Vector(target, () => target.localScale, x => target.localScale = Axis(target.localScale, x, AxisConstraint.Y), new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y);

        #endregion

        #region Punch, shake, path

        /// <summary>Pushes the scale by punch and lets it swing back (vibrato swings, each smaller) to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, punch, duration, v => v,
                (start, p, t) => start + p * (Mathf.Sin(t * Mathf.PI * Mathf.Max(1, vibrato)) * (1f - t) * Mathf.Clamp01(elasticity + 0.5f)))
            { target = target, easeType = Ease.OutQuad };

        /// <summary>Moves the position by random offsets of up to strength, fading out, and back to where it was.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, x => target.position = x, Vector3.zero, duration, v => v,
                (start, _, t) => t >= 1f ? start : start + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * strength * (fadeOut ? 1f - t : 1f))
            { target = target, easeType = Ease.Linear };

        /// <summary>Moves the local position through the path's points (straight or on a Catmull-Rom curve).</summary>
        public static TweenerCore<Vector3, Vector3[], PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] waypoints = path.ToArray();
            return new TweenerCore<Vector3, Vector3[], PathOptions>(() => target.localPosition, x => target.localPosition = x, waypoints, duration,
                v => new[] { v }, (start, end, t) => PathPoint(start.Concat(end).ToArray(), t, pathType))
            { target = target, plugOptions = new PathOptions { pathType = pathType, mode = pathMode } };
        }

        private static Vector3 PathPoint(Vector3[] points, float t, PathType pathType)
        {
            int segments = points.Length - 1;
            if (segments < 1)
            {
                return points[0];
            }
            float s = Mathf.Clamp01(t) * segments;
            int i = Math.Min((int)s, segments - 1);
            float u = s - i;
            if (pathType == PathType.Linear)
            {
                return Vector3.LerpUnclamped(points[i], points[i + 1], u);
            }
            Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, segments)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }

        #endregion

        #region Helpers

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, AxisConstraint axis = AxisConstraint.None) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, v => v, Vector3.LerpUnclamped)
            { target = target, plugOptions = new VectorOptions { axisConstraint = axis } };

        /// <summary>The current vector with only the constrained axis taken from the tweened one.</summary>
        internal static Vector3 Axis(Vector3 current, Vector3 tweened, AxisConstraint axis)
        {
            switch (axis)
            {
                case AxisConstraint.X: current.x = tweened.x; break;
                case AxisConstraint.Y: current.y = tweened.y; break;
                case AxisConstraint.Z: current.z = tweened.z; break;
                default: return tweened;
            }
            return current;
        }

        /// <summary>A rotation to Euler angles: the shortest way (Fast) or through the angles as given.</summary>
        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotation(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode) =>
            new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration, q => q.eulerAngles,
                (start, end, t) => mode == RotateMode.Fast
                    ? Quaternion.SlerpUnclamped(Quaternion.Euler(start), Quaternion.Euler(end), t)
                    : Quaternion.Euler(Vector3.LerpUnclamped(start, end, t)))
            { target = target, plugOptions = new QuaternionOptions { rotateMode = mode } };

        #endregion
    }
}
