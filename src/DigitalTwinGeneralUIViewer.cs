/*
 * Hides this canvas group while the isPlacingAr variable is true, making it invisible and letting
 * clicks pass through. It shows the group again when the variable turns false, and nothing changes
 * until the variable first reports a change.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class DigitalTwinGeneralUIViewer : MonoBehaviour
{
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isPlacingAr;
    
    private CanvasGroup canvasGroup;
    
    private void Awake()
    {
        isPlacingAr.OnValueChanged += ToggleAllUIVisibilityOpposite;
        TryGetComponent(out canvasGroup);
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the variable from calling into a destroyed component.
        isPlacingAr.OnValueChanged -= ToggleAllUIVisibilityOpposite;
    }

    private void ToggleAllUIVisibilityOpposite(bool state) =>
        ToggleAllUIVisibility(!state);

    private void ToggleAllUIVisibility(bool state)
    {
        canvasGroup.alpha = state ? 1 : 0;
        canvasGroup.interactable = state;
        canvasGroup.blocksRaycasts = state;
    }
}
