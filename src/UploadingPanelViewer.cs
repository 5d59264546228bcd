/*
 * Shows and hides the uploading panel through its CanvasGroup as the shared uploading flag
 * changes, and updates the panel text from progress events. The subscriptions made in Start are
 * removed in OnDestroy.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;

public class UploadingPanelViewer : MonoBehaviour
{
    [Header("UI")]
    public RectTransform UploadingPanel;
    public FrontlineText uploadingPanelText;

    [Header("Scriptables")]
    public ScriptableEventListener<float> uploadingProgressEvent; 
    public ScriptableVariable<bool> isUploading;

    public void Start()
    {
        isUploading.OnValueChanged += OnUploadingChanged;
        uploadingProgressEvent += UpdateUploadingText;
    }
    
    private void OnDestroy()
    {
        isUploading.OnValueChanged -= OnUploadingChanged;
        uploadingProgressEvent -= UpdateUploadingText;
    }

    private void OnUploadingChanged(bool state)
    {
        ToggleUploadingPanel(state);
    }

    private void UpdateUploadingText(float progress)
    {
        // Progress is read as a percentage. At 100 or above the text switches to a loading
        // message; otherwise 42.5 shows as "Uploading 42.50%".
        if(progress >= 100)
        {
            uploadingPanelText.text = $"Loading...";
            return;
        }
        
        uploadingPanelText.text = $"Uploading {progress:F2}%";
    }
    
    private void ToggleUploadingPanel(bool state)
    {
        // If the panel has no CanvasGroup, it is left unchanged.
        if (!UploadingPanel.TryGetComponent<CanvasGroup>(out var canvasGroup)) 
            return;
        
        canvasGroup.alpha = state ? 1 : 0;
        canvasGroup.interactable = state;
        canvasGroup.blocksRaycasts = state;
    }
}
