using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    /// <summary>
    /// Viewer for the environment thumbnail picker; opening, closing and selection are all driven
    /// through scriptable variables.
    /// </summary>
    public class SelectEnvironmentPanelViewer : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField] private GameObject contentPanel;
        [SerializeField] private GameObject panelHolder;
        [SerializeField] private EnvironmentThumbnailViewer environmentThumbnailPrefab;

        [SerializeField] private FrontlineButton panelCloserButton;

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isSelectEnvironmentsPanelOpen;

        [SerializeField] private ScriptableVariable<string> selectedEnvironmentAddress;

        [SerializeField] private ScriptableVariable<List<EnvironmentThumbnailData>> environmentThumbnails;

        private void Awake()
        {
            // Add listeners
            environmentThumbnails.OnValueChanged += OnEnvironmentThumbnailsChanged;
            panelCloserButton.clicked += OnPanelCloserButtonClicked;
            isSelectEnvironmentsPanelOpen.OnValueChanged += TogglePanel;
            // Any change of the selected environment closes the panel, whatever the new address
            // is.
            selectedEnvironmentAddress.OnValueChanged += OnEnvironmentAddressThumbnailClicked;

            // Make sure the panel is initially closed
            TogglePanel(false);
        }

        /// <summary>
        /// Clearing the list here changes the shared contents in place without raising
        /// OnValueChanged, so later listeners see an empty list.
        /// </summary>
        private void OnDestroy()
        {
            // Remove listeners
            environmentThumbnails.OnValueChanged -= OnEnvironmentThumbnailsChanged;
            isSelectEnvironmentsPanelOpen.OnValueChanged -= TogglePanel;
            selectedEnvironmentAddress.OnValueChanged -= OnEnvironmentAddressThumbnailClicked;

            // Clean thumbnails on module end
            environmentThumbnails.Value.Clear();
        }

        private void OnEnvironmentThumbnailsChanged(List<EnvironmentThumbnailData> envThumbnails)
        {
            // Remove all old items
            foreach (Transform child in contentPanel.transform)
            {
                // Destroy is deferred, so old thumbnails stay in the hierarchy until the end of
                // the frame.
                Destroy(child.gameObject);
            }

            // Add new items
            foreach (var envThumbnail in envThumbnails)
            {
                // Instantiate thumbnail prefab
                EnvironmentThumbnailViewer thumbnailView = 
                    Instantiate(environmentThumbnailPrefab, contentPanel.transform);
                // Initialize the values of that thumbnail with the data
                thumbnailView.Initialize(envThumbnail);
            }
        }

        private void OnEnvironmentAddressThumbnailClicked(string a)
        {
            // Close thumbnails panel
            isSelectEnvironmentsPanelOpen.Value = false;
        }

        private void OnPanelCloserButtonClicked()
        {
            // Close Panel
            isSelectEnvironmentsPanelOpen.Value = false;
        }

        /// <summary>
        /// Shows or hides only panelHolder, so this component stays active and keeps receiving
        /// events while the panel is closed.
        /// </summary>
        private void TogglePanel(bool state)
        {
            // Toggle selection options visibility
            panelHolder.SetActive(state);

            if (state)
            {
                // Positioning only matters when opening, since a hidden panel is not seen.
                SetPanelPosition();
            }
            
            // Keeps the variable in step when TogglePanel is called directly, as in Awake, without
            // calling the listeners again.
            isSelectEnvironmentsPanelOpen.SetWithoutNotify(state);
        }

        /// <summary>
        /// When the mouse is in the lower half of the screen, pivot y 0 makes the panel grow
        /// upward; otherwise pivot y 1 makes it hang downward. With a screen height of 1080, a
        /// mouse y below 540 opens it above.
        /// </summary>
        private void SetPanelPosition()
        {
            // Determine if we should display the panel above or below the mouse
            bool showPanelAbove = Input.mousePosition.y < Screen.height / 2;

            // Get the RectTransform component of the panel
            RectTransform panelRectTransform = panelHolder.GetComponent<RectTransform>();

            // Set the pivot of the panel based on the desired position
            panelRectTransform.pivot = new Vector2(panelRectTransform.pivot.x, showPanelAbove ? 0 : 1);

            // Rebuild the layout to apply the new position
            LayoutRebuilder.ForceRebuildLayoutImmediate(panelRectTransform);
        }
    }
}
