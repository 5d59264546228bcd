/*
 * Fills a parent transform with one button per string, built from a prefab, and tags each button
 * with its index so a selection can be reported as that index. Spawned items are tracked in
 * Locations, so each rebuild first destroys the previous set. Selections are passed on through a
 * serializable int UnityEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Button = UnityEngine.UI.Button;

namespace SELVEVIK.UI
{   
    [System.Serializable]
    public class ItemSelected : UnityEvent<int> { }

    public class UIListManager : MonoBehaviour 
    {
        public GameObject ListItemPrefab;
        public List<GameObject> Locations;
        public Transform LocationParent;
        public bool CreateListOnStart;
        public ItemSelected ItemSelectedEvent;

        public void OnLocationPressed(int id)
        {
            // Passes on the given id unchanged, so it matches the item's index when wired to a
            // list button.
            ItemSelectedEvent.Invoke(id);
        }

        /// <summary>
        /// Spawned items are added to Locations, so ResetList removes them; each
        /// item's Id is its index in ButtonList.
        /// </summary>
        public void CreatelocationList(List<string> ButtonList)
        {
            ResetList();
            for (int i = 0; i < ButtonList.Count; i++)
            {
                GameObject go = Instantiate(ListItemPrefab);
                // Assigning transform.parent keeps the world pose, so the local scale and position
                // are reset right after to fit the parent.
                go.transform.parent = LocationParent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.gameObject.SetActive(true);
                Locations.Add(go);

                // The prefab must carry a UIButton, because its Id and header are set without a
                // null check.
                var ib = go.GetComponent<UIButton>();
                ib.Id = i;
                ib.SetHeader(ButtonList[i]);
            }
        }

        public void ResetList()
        {
            foreach (GameObject g in Locations)
			{
				// Destroy takes effect at the end of the frame, but the list is cleared at once,
				// so a rebuild in the same frame starts from an empty list.
				UnityEngine.Object.Destroy(g);
			}
			Locations.Clear();
        }

        void Start()
        {
            if (CreateListOnStart)
            {
                Invoke("CreatelocationList", 1f);
            }
        }

        void Update()
        {

        }
    }
}
