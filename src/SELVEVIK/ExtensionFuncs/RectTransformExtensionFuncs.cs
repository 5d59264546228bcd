/*
 * Extension helpers for Unity transforms and UI rectangles. One helper moves a transform's parent
 * so the child can take a new local pose without moving in the world. The others write anchors,
 * pivot, offsets and size straight onto a RectTransform, and a null argument keeps that
 * component's current value. The size helper then asks a shared rebuild function to lay out the
 * parent again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.ExtensionFuncs
{
    public static class RectTransformExtensionFuncs
    {
        // Sets the local transform to the specified value, while updating the parent object
        // position and rotation to preserve the object world space transform.
        public static void SetLocalTransformPreservingWorld(this Transform fixedObject, Vector3 localPosition, Quaternion localRotation)
        {
            // The parent is the object that moves, so the transform must have one; the child's own
            // world pose stays fixed.
            Transform movingObject = fixedObject.parent;

            // The world pose is read before the parent moves, because moving the parent would
            // carry the child along with it.
            Vector3 savedPosition = fixedObject.position;
            Quaternion savedRotation = fixedObject.rotation;

            // World rotation is parent times local, so parent equals world times inverse(local);
            // for example, a world rotation of 90° about Y with a local rotation of 30° about Y
            // gives a parent rotation of 60° about Y.
            Quaternion parentRotation = savedRotation * Quaternion.Inverse(localRotation);
            // World position is the parent position plus the parent rotation times the local
            // position, solved here for the parent; for example, a saved position of (5,0,0), a
            // local position of (1,0,0) and an identity rotation put the parent at (4,0,0).
            Vector3 parentPosition = savedPosition - (parentRotation * localPosition);

            movingObject.position = parentPosition;
            movingObject.rotation = parentRotation;

            // The local values are applied only after the parent has moved, so parent times local
            // again gives the saved world pose.
            fixedObject.localPosition = localPosition;
            fixedObject.localRotation = localRotation;
        }

        public static void SetLocalTransformPreservingWorld(this Transform fixedObject, Vector3 localPosition, Vector3 localEulerAngles)
        {
            SetLocalTransformPreservingWorld(fixedObject, localPosition, Quaternion.Euler(localEulerAngles));
        }

        /// <summary>
        /// True maps to 1 and false to 0, and null leaves that axis alone; for example, right=true
        /// with top=null sets the x anchors to 1 and keeps the y anchors.
        /// </summary>
        public static void SetAnchors(this RectTransform rect, bool? right = null, bool? top = null, bool pivotToo = false)
        {
            float? _right = null;
            float? _top = null;

            if (right.HasValue)
            {
                _right = right.Value ? 1f : 0f;
            }

            if(top.HasValue)
            {
                _top = top.Value ? 1f : 0f;
            }
            SetAnchors(rect, _right, _top, pivotToo);
        }

        public static void SetAnchors(this RectTransform rect, float? right = null, float? top = null, bool pivotToo = false)
        {
            // On any axis that is given, min and max get the same value, which pins the anchors to
            // one line on that axis.
            rect.anchorMin = new(right ?? rect.anchorMin.x, top ?? rect.anchorMin.y);
            rect.anchorMax = new(right ?? rect.anchorMax.x, top ?? rect.anchorMax.y);
            
            if (pivotToo)
            {
                rect.pivot = new(right ?? rect.pivot.x, top ?? rect.pivot.y);
            }
        }

        /// <summary>
        /// x writes the y range of the anchors to 0..1, and y writes the x range to 0..1.
        /// </summary>
        public static void SetStretch(this RectTransform rect, bool x = false, bool y = false)
        {
            if (x)
            {
                rect.anchorMin = new(rect.anchorMin.x, 0);
                rect.anchorMax = new(rect.anchorMax.x, 1);
            }
            if (y)
            {
                rect.anchorMin = new(0, rect.anchorMin.y);
                rect.anchorMax = new(1, rect.anchorMax.y);
            }
        }

        /// <summary>
        /// offsetMin holds left and bottom, offsetMax holds right and top, each measured from its
        /// anchor corner.
        /// </summary>
        public static void SetOffsets(this RectTransform rect, float? top = null, float? bottom = null, float? left = null, float? right = null)
        {
            rect.offsetMin = new(left ?? rect.offsetMin.x, bottom ?? rect.offsetMin.y);
            rect.offsetMax = new(right ?? rect.offsetMax.x, top ?? rect.offsetMax.y);
        }

        /// <summary>
        /// Non-nullable overload that sets both axes and pins min, max and optionally the pivot to
        /// one point.
        /// </summary>
        public static void SetAnchors(this RectTransform rect, float right, float top, bool pivotToo = false)
        {
            var v2 = new Vector2(right, top);
            rect.anchorMin = v2;
            rect.anchorMax = v2;
            
            if (pivotToo)
            {
                rect.pivot = v2;
            }
        }

        public static void SetCentered(this RectTransform rect, bool pivotToo = false)
        {
            var v2 = new Vector2(0.5f, 0.5f);
            rect.anchorMin = v2;
            rect.anchorMax = v2;

            if (pivotToo)
            {
                rect.pivot = v2;
            }
        }

        /// <summary>
        /// Anchors span the whole parent and the offsets are zero, so the rect fills its parent
        /// exactly.
        /// </summary>
        public static void SetStretched(this RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }

        public static void SetWidthHeight(this RectTransform rect, float? width = null, float? height = null)
        {
            // sizeDelta is the size beyond the anchor span, so on stretched anchors it adds to the
            // parent's size.
            rect.sizeDelta = new(width ?? rect.sizeDelta.x, height ?? rect.sizeDelta.y);
            if (rect.parent != null && rect.parent.TryGetComponent(out RectTransform parentRT))
            {
                Tools.Functions.ForceRebuild(parentRT);
            }
        }
    }
}
