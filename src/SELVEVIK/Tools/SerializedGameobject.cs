/*
 * Stores a reference to a GameObject in a form that can be saved. It uses the GUID from the
 * object's InteractableObject data when present, otherwise a path of sibling indices. The path
 * starts below the main model when UIDataUIManager has one, or at a root of the active scene
 * otherwise. GetGameObject prefers the GUID and falls back to walking the path.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SELVEVIK.Tools;
using UnityEngine.SceneManagement;

namespace SELVEVIK.Tools
{
    public class SerializedGameobject
    {
        public string guid = null;
        public List<int> hierarchyList = new List<int>();

        public SerializedGameobject()
        {
        }

        public SerializedGameobject(GameObject obj)
        {
            SetGameobject(obj);
        }

        public GameObject GetGameObject()
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetFromGuid();
            }
            return GetFromHierarchy();
        }

        GameObject GetFromGuid()
        {
            InteractableObject output = InteractableObject.Get(guid);

            if (!output) {
                return null;
            }

            return output.gameObject;
        }

        GameObject GetFromHierarchy()
        {
            Transform t = null;
            // Works on a copy, so consuming the root index leaves hierarchyList unchanged.
            List<int> tmpList = new List<int>(hierarchyList);

            if (UIDataUIManager.Instance != null && UIDataUIManager.Instance.UIData.SceneData.MainModel != null)
            {
                t = UIDataUIManager.Instance.UIData.SceneData.MainModel.transform;
            }
            else
            {
                Scene scene = SceneManager.GetActiveScene();
                GameObject[] rootObjs = scene.GetRootGameObjects();
                // Without a main model, the first index picks a root object of the active scene
                // and is then consumed.
                if (tmpList[0] < rootObjs.Length)
                {
                    t = rootObjs[tmpList[0]].transform;
                    tmpList.RemoveAt(0);
                }
            }

            if (t == null)
            {
                return null;
            }

            foreach (int i in tmpList)
            {
                // An out-of-range index is logged and skipped, and the walk continues from the
                // current transform.
                if (i < t.childCount)
                {
                    t = t.GetChild(i);
                    if (t == null)
                    {
                        break;
                    }
                }
                else
                {
                    Debug.LogError("No such child. only " + t.childCount);
                }
            }

            if (!t)
            {
                return null;
            }
            return t.gameObject;
        }

        void SetFromHierarchy(GameObject obj)
        {
            hierarchyList = new List<int>();
            GameObject mainmodel = null;

            if (UIDataUIManager.Instance && UIDataUIManager.Instance.UIData.SceneData.MainModel != null)
            {
                mainmodel = UIDataUIManager.Instance.UIData.SceneData.MainModel;
            }

            // Example: main model > child 2 > child 0 gives [2, 0]. With no main model the walk
            // reaches the scene root, whose sibling index is its position among the scene roots.
            while (obj != null && obj != mainmodel)
            {
                int siblingIndex = obj.transform.GetSiblingIndex();
                hierarchyList.Insert(0, siblingIndex);
                if (obj.transform.parent != null)
                {
                    obj = obj.transform.parent.gameObject;
                }
                else
                {
                    obj = null;
                }
            }
        }

        public void SetGameobject(GameObject obj)
        {
            if (obj.TryGetComponent<InteractableObject>(out var io) && io.ObjectData != null && !string.IsNullOrEmpty(io.ObjectData.GameobjectGUID))
            {
                guid = io.ObjectData.GameobjectGUID;
            }

            // The path is built only when no GUID is set, so GetGameObject uses one source or the
            // other.
            if (guid == null) // else default path from hierarchy
            {
                SetFromHierarchy(obj);
            }
        }

        public string toString()
        {
            StringBuilder output = new StringBuilder();
            // Digits are joined without separators, so [2, 0, 5] gives "205".
            foreach (int i in hierarchyList)
            {
                output.Append(i.ToString());
            }
            return output.ToString();
        }
    }
}
