/*
 * Keeps a collapsible list of quick access items in step with a dictionary of item data. Draw
 * destroys viewers whose keys are gone, then creates a viewer for each new procedure identifier at
 * the top of the list. Each new viewer's click and more options events are forwarded through this
 * panel's own events. Start wires the collapse toggle, which shows the content and turns the
 * arrow, and then opens it.
 */
using System.Collections.Generic;
using DG.Tweening;
using Frontline.ScriptableData.Utils;
using UnityEngine;

namespace InnovationJam.UI.ScriptableData
{
    public class QuickAccessPanelData
    {
        public Dictionary<string, QuickAccessPanelItemData> AllItems;
    }

    public class QuickAccessPanelViewer : Viewer<QuickAccessPanelData, QuickAccessPanelItemEvents>
    {
        private static readonly Quaternion openRotation = Quaternion.identity;
        /// <summary>
        /// With the list closed, the arrow is turned 90 degrees about Z; with it open, the arrow
        /// has no rotation.
        /// </summary>
        private static readonly Quaternion closeRotation = Quaternion.Euler(0f, 0f, 90f);

        [SerializeField] private FrontlineButton collapseToggle;
        [SerializeField] private GameObject contentHolder;
        [SerializeField] private Transform content;
        [SerializeField] private Transform collapseArrow;
        private Dictionary<string, QuickAccessPanelItemViewer> quickAccessItems =
            new Dictionary<string, QuickAccessPanelItemViewer>();

        private void Start()
        {
            collapseToggle.onValueChanged += state => contentHolder.SetActive(state);
            collapseToggle.onValueChanged += state =>
                collapseArrow.transform.localRotation = state ? openRotation : closeRotation;
            // The toggle is set on after the handlers are added, so they run and show the content
            // and the open arrow.
            collapseToggle.isOn = true;
        }

        public override void Draw(QuickAccessPanelData data)
        {
            if (events == null)
            {
                // Forwarding lambdas read events when an item fires, so events must be non-null
                // before any item is wired.
                events = new QuickAccessPanelItemEvents();
            }

            List<string> toDelete = new List<string>();
            // Viewers are keyed by procedure identifier while the check uses AllItems keys, so the
            // two match only when AllItems is keyed by ProcedureIdentifier.
            Dictionary<string, QuickAccessPanelItemViewer>.KeyCollection toCheck = quickAccessItems.Keys;
            if (toCheck != null)
            {
                foreach (string key in toCheck)
                {
                    if (data.AllItems == null || !data.AllItems.ContainsKey(key))
                    {
                        Destroy(quickAccessItems[key].gameObject);
                        toDelete.Add(key);
                    }
                }

                // Removal waits until the loop over the keys ends, because changing a dictionary
                // while enumerating it throws.
                foreach (string key in toDelete)
                {
                    quickAccessItems.Remove(key);
                }
            }

            // Null AllItems clears every viewer above and then returns before any are added.
            if (data.AllItems == null)
            {
                return;
            }

            foreach (KeyValuePair<string, QuickAccessPanelItemData> kv in data.AllItems)
            {
                // Items already shown are not redrawn, so changed data for an existing identifier
                // does not reach its viewer.
                if (!quickAccessItems.ContainsKey(kv.Value.ProcedureIdentifier))
                {
                    QuickAccessPanelItemViewer QAItemViewer = ViewersManager.GetViewer<QuickAccessPanelItemViewer>(content);
                    // Moving each new viewer to the first sibling puts the most recently added
                    // item at the top.
                    QAItemViewer.transform.SetAsFirstSibling();
                    quickAccessItems[kv.Value.ProcedureIdentifier] = QAItemViewer;
                    QAItemViewer.Draw(kv.Value);
                    var eventRef = QAItemViewer.GetEvents();
                    eventRef.OnItemClicked += (id, project) => events.OnItemClicked?.Invoke(id, project);
                    eventRef.onMoreOptionsClicked +=
                        (id, project) => events.onMoreOptionsClicked?.Invoke(id, project);
                }
            }
        }

        protected override void InitEvents()
        {
            /* Defaulted*/
        }
    }
}
