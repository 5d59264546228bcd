using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Runtime.SelectionTools
{
    /// <summary>
    /// The "Select by volume" panel the parts list's tools menu opens (isFindPartsByVolumePanelOpen):
    /// the user sets the smallest and the largest part size on its sliders and selects, which hands
    /// the range to FindPartsByVolumeController (selectPartsByVolumeEvent, as the sliders give it).
    /// </summary>
    public class FindPartsByVolumePanelViewer : MonoBehaviour
    {
        #region Unity references

        [Header("UI")]
        [SerializeField] private GameObject panelHolder;
        [SerializeField] private Slider minVolumeSlider;
        [SerializeField] private Slider maxVolumeSlider;
        [SerializeField] private FrontlineButton selectButton;
        [SerializeField] private FrontlineButton closeButton;

        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isFindPartsByVolumePanelOpen;

        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventInvoker<Vector2> selectPartsByVolumeEvent;

        #endregion

        private void Awake()
        {
            panelHolder.SetActive(isFindPartsByVolumePanelOpen.Value);
            isFindPartsByVolumePanelOpen.Connect(this, panelHolder.SetActive);
            selectButton.clicked += () => selectPartsByVolumeEvent.Invoke(new Vector2(minVolumeSlider.value, maxVolumeSlider.value));
            closeButton.clicked += () => isFindPartsByVolumePanelOpen.Value = false;
        }
    }
}
