// Stand-in for DOTween (DG.Tweening): the UI module's shortcut tweens the project calls (canvas group
// fade, graphic colour, anchored position, layout element size).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> tween = DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration);
            tween.target = target;
            return tween;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(() => target.color, x => target.color = x, endValue, duration, c => c, Color.LerpUnclamped) { target = target };

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            AnchorPos(target, endValue, duration, AxisConstraint.None);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            AnchorPos(target, new Vector2(endValue, 0f), duration, AxisConstraint.X);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            AnchorPos(target, new Vector2(0f, endValue), duration, AxisConstraint.Y);

        /// <summary>Tweens minWidth and minHeight together.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOMinSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> tween = DOTween.To(() => new Vector2(target.minWidth, target.minHeight), x =>
            {
                target.minWidth = x.x;
                target.minHeight = x.y;
            }, endValue, duration);
            tween.target = target;
            return tween;
        }

        private static TweenerCore<Vector2, Vector2, VectorOptions> AnchorPos(RectTransform target, Vector2 endValue, float duration, AxisConstraint axis)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> tween = DOTween.To(() => target.anchoredPosition, x =>
            {
                Vector2 current = target.anchoredPosition;
                target.anchoredPosition = (Vector2)ShortcutExtensions.Axis(current, x, axis);
            }, endValue, duration);
            tween.target = target;
            tween.plugOptions.axisConstraint = axis;
            return tween;
        }
    }
}
