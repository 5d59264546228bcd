/*
 * Helpers that walk Unity hierarchies and run callbacks on every object, plus small utilities. The
 * GameObject walk goes depth-first and visits each object before its children, so an object always
 * comes before its descendants. The scene walk and both FindObjectsOfType variants are built on
 * that walk and collect matches into a new list. The other members rebuild a Button's ColorBlock,
 * climb parents to find a component, split a URI query into a dictionary, and compare quaternions
 * or vectors within a fixed tolerance.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using static SELVEVIK.Tools.Functions;

namespace SELVEVIK.ExtensionFuncs
{
    public static class UnityExtensionFuncs
    {
        public static void RunOnChildren(this Scene scene, Action<GameObject> cb)
        {
            foreach(var x in scene.GetRootGameObjects())
            {
                // True makes each root object get the callback as well as its descendants.
                x.RunOnChildren(cb, true);
            }
        }
        public static void RunOnChildren<T>(this T monoBehaviour, Action<T> cb, bool runOnSelf = false) where T : MonoBehaviour
        {
            if(runOnSelf)
            {
                cb(monoBehaviour);
            }
            // GetComponentsInChildren also returns a component on this object itself, and by
            // default it skips inactive objects; the array is typed as MonoBehaviour, so each
            // entry is cast back to T.
            MonoBehaviour[] o = monoBehaviour.gameObject.GetComponentsInChildren<T>();
            foreach (var y in o)
            {
                cb((T)y);
            }
        }

        public static void RunOnChildren(this GameObject go, Action<GameObject> cb, bool runOnSelf = false)
        {
            if(runOnSelf)
            {
                cb(go);
            }
            // Enumerating a Transform yields its direct children, inactive ones included, and the
            // recursive call passes true so each child is visited.
            foreach (Transform child in go.transform)
            {
                RunOnChildren(child.gameObject, cb, true);
            }
        }

        /// <summary>
        /// TryGetComponent returns only the first T on each object, so each GameObject adds at most
        /// one item, and the starting object is included.
        /// </summary>
        public static List<T> FindObjectsOfType<T>(this GameObject go)
        {
            List<T> res = new();
            go.RunOnChildren((curr) =>
            {
                if(curr.TryGetComponent(out T comp))
                {
                    res.Add(comp);
                }
            }, true);
            return res;
        }

        public static List<T> FindObjectsOfType<T>(this Scene go)
        {
            List<T> res = new();
            go.RunOnChildren((curr) =>
            {
                if (curr.TryGetComponent(out T comp))
                {
                    res.Add(comp);
                }
            });
            return res;
        }

        /// <summary>
        /// Helper method for setting button colors
        /// </summary>
        public static void SetColors(this Button button, 
            Color? normalColor = null,
            Color? highlightedColor = null,
            Color? pressedColor = null,
            Color? selectedColor = null,
            Color? disabledColor = null
        )
        {
            // Selectable.colors returns a ColorBlock struct copy, so a whole new block is
            // assigned; the multiplier and fade duration are copied over so they keep their
            // values.
            button.colors = new()
            {
                normalColor = normalColor ?? button.colors.normalColor,
                highlightedColor = highlightedColor ?? button.colors.highlightedColor,
                pressedColor = pressedColor ?? button.colors.pressedColor,
                selectedColor = selectedColor ?? button.colors.selectedColor,
                disabledColor = disabledColor ?? button.colors.disabledColor,
                colorMultiplier = button.colors.colorMultiplier,
                fadeDuration = button.colors.fadeDuration
            };
        }

        /// <summary>
        /// Search from gameObj upwards through its parents for the first object with a `T` component
        /// </summary>
        public static T GetComponentInParentAll<T>(this GameObject gameObj) where T : Component
        {
	        T componentInParentAll;
	        Transform current;
	        // On each pass, the update clause reads T from the current object and then steps to
	        // its parent, starting with gameObj itself; the loop ends when a component is found or
	        // after the root, in which case default is returned.
	        for (componentInParentAll = default, current = gameObj.transform;
		        (componentInParentAll == null) && (current != null);
		        componentInParentAll = current.gameObject.GetComponent<T>(),
		        current = current.parent)
	        {
	        }
	        return componentInParentAll;
        }
        /// <summary>
        /// Splits Uri.Query on '&amp;' and then '=' with no URL decoding; for example,
        /// "?a=1&amp;b=2&amp;a=3" gives a=3 and b=2 because a later key overwrites an earlier one,
        /// "x=1=2" gives "1", and pieces with no '=' are skipped.
        /// </summary>
        public static Dictionary<string, string> GetQueryParams(this Uri uri)
        {
            var queryString = uri.Query;
            if (queryString.StartsWith("?"))
            {
                queryString = queryString.Substring(1);
            }

            var parameters = queryString.Split(new[] { '&' });
            var queryParams = new Dictionary<string, string>();

            foreach (var param in parameters)
            {
                var keyValue = param.Split(new[] { '=' });
                if (keyValue.Length >= 2)
                {
                    var key = keyValue[0];
                    var value = keyValue[1];

                    queryParams[key] = value;
                }
            }

            return queryParams;
        }

        public static bool Similar(this Quaternion me, Quaternion other)
        {
            const float ERROR_TOLERENCE = 0.001f;
            // Each quaternion component must be within 0.001 of the other's.
            return Mathf.Abs(me.x - other.x) <= ERROR_TOLERENCE &&
                Mathf.Abs(me.y - other.y) <= ERROR_TOLERENCE &&
                Mathf.Abs(me.z - other.z) <= ERROR_TOLERENCE &&
                Mathf.Abs(me.w - other.w) <= ERROR_TOLERENCE;
        }

        public static bool Similar(this Vector3 me, Vector3 other)
        {
            const float ERROR_TOLERENCE = 0.001f;
            // Compares Euclidean distance; for example, (0,0,0) against (0.0005,0.0005,0.0005) is
            // about 0.00087 apart, so the two count as similar.
            return Vector3.Distance(me, other) <= ERROR_TOLERENCE;
        }
    }
}
