/*
 * Scales a whole canvas by shrinking or growing its scaler's reference resolution relative to the
 * value captured in Awake. A scale requested before Awake has run is held in delayedScale and
 * applied there.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScale : MonoBehaviour
{
    private CanvasScaler canvasScaler;
    private Vector2 origResRef;

    private float? delayedScale = null;

    private void Awake()
    {
        if (!TryGetComponent(out canvasScaler))
        {
            Debug.LogError("No Canvas scaler on object");
            Destroy(this);
            return;
        }

        origResRef = canvasScaler.referenceResolution;
        if (delayedScale.HasValue)
        {
            SetScale(delayedScale.Value);
            delayedScale = null;
        }
    }

    /// <param name="scale">1 = 100%, 0.5 = 50%, 2 = 200%</param>
    public void SetScale(float scale)
    {
        if (canvasScaler != null)
        {
            // Dividing the captured original rather than the current value keeps repeated calls
            // from compounding: 1920x1080 at scale 2 gives 960x540.
            canvasScaler.referenceResolution = origResRef / scale;
        }
        else
        {
            delayedScale = scale;
        }
    }
}
