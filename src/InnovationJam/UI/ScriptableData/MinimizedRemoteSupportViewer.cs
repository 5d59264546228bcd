/*
 * Drives the minimized remote support panel from a shared bool variable. While the variable is
 * true, the content holder is shown. The maximize button clears the variable, and a video toggle
 * collapses the video area and rotates its arrow icon.
 */
using DG.Tweening;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace InnovationJam.UI.ScriptableData
{
    public class MinimizedRemoteSupportViewer : MonoBehaviour
    {
        [SerializeField] private FrontlineButton toggleVideoButton = default;
        [SerializeField] private FrontlineButton maximizeVideoButton = default;
        [SerializeField] private GameObject contentHolder = default;
        [SerializeField] private GameObject videoHolder = default;

        [SerializeField]
        private ScriptableVariable<bool> isRemoteSupportMinimized = default;

        private void Awake()
        {
            InitEvents();
            // Subscribing first and then resetting without notify clears the shared flag without
            // running the handler, and Start applies the value directly.
            isRemoteSupportMinimized.SetWithoutNotify(false);
        }

        private void InitEvents()
        {
            isRemoteSupportMinimized.OnValueChanged += TogglePanelVisibility;
        }

        private void OnDestroy()
        {
            isRemoteSupportMinimized.OnValueChanged -= TogglePanelVisibility;
        }

        private void TogglePanelVisibility(bool state) => contentHolder.SetActive(state);

        private void Start()
        {
            toggleVideoButton.onValueChanged += OnVideoToggled;
            // Setting the variable to false goes through OnValueChanged, which hides the minimized
            // content.
            maximizeVideoButton.clicked += () => isRemoteSupportMinimized.Value = false;
            TogglePanelVisibility(isRemoteSupportMinimized.Value);
        }

        private void OnVideoToggled(bool state)
        {
            // A toggle that is on hides the video and turns the icon to 180 degrees over 0.3
            // seconds, and turning it off reverses both.
            videoHolder.SetActive(!state);
            float angle = state ? 180f : 0f;
            toggleVideoButton.iconRef.rectTransform.DOLocalRotate(new Vector3(0, 0, angle), 0.3f);
        }
    }
}
