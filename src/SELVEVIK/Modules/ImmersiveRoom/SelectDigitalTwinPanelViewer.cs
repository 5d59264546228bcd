/*
 * Fills a content panel with one prefab instance per knowledge base item and shows or hides itself
 * from a shared bool. Awake subscribes to the bool and the item list, and the close button sets
 * the bool to false, which hides the panel through TogglePanel. The visibility is not applied in
 * Awake, so the panel starts as placed in the scene until the first change.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Procedures;
using UnityEngine;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    public class SelectDigitalTwinPanelViewer : MonoBehaviour
    {
        [SerializeField] private GameObject contentPanel;
        [SerializeField] private FrontlineButton panelCloserButton;
        [SerializeField] private ScriptableVariable<bool> isSelectDigitalTwinPanelOpen;
        [SerializeField] private GameObject knowledgeBaseItemPrefab;
        [SerializeField] private ScriptableVariable<List<KnowledgeBaseItemShortData>> knowledgeBaseItems;

        private void Awake()
        {
            // Add listeners
            panelCloserButton.clicked += OnPanelCloserButtonClicked;
            isSelectDigitalTwinPanelOpen.OnValueChanged += TogglePanel;
            knowledgeBaseItems.OnValueChanged += OnKnowledgeBaseItemsChanged;
        }

        private void OnDestroy()
        {
            // Remove listeners
            isSelectDigitalTwinPanelOpen.OnValueChanged -= TogglePanel;
            knowledgeBaseItems.OnValueChanged -= OnKnowledgeBaseItemsChanged;
        }

        private void OnKnowledgeBaseItemsChanged(List<KnowledgeBaseItemShortData> items)
        {
            // Remove all old items
            foreach (Transform child in contentPanel.transform)
            {
                // Destroy takes effect at the end of the frame, so the old children still exist
                // while the new ones are added.
                Destroy(child.gameObject);
            }

            // Add new items
            foreach (KnowledgeBaseItemShortData item in items)
            {
                // Instances get no item data here; only the item count decides how many rows
                // appear.
                Instantiate(knowledgeBaseItemPrefab, contentPanel.transform);
            }
        }

        private void OnPanelCloserButtonClicked()
        {
            // Close Panel
            isSelectDigitalTwinPanelOpen.Value = false;
        }

        /// <summary>
        /// Deactivating its own GameObject hides this viewer, but its subscriptions stay active.
        /// </summary>
        private void TogglePanel(bool state)
        {
            // Toggle selection options visibility
            gameObject.SetActive(state);
        }
    }
}
