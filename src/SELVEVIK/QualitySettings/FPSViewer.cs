using TMPro;
using UnityEngine;

namespace SELVEVIK.QualitySettings
{
    public class FPSViewer : MonoBehaviour
    {
        // It calculates frame rate every half second and displays the
        // value in the text. This means that it consumes virtually
        // no processing power, and is fully usable in the built player too,
        // so you can use it to get accurate measurements of your frame rate.
        public float RefreshTime = 0.5f;

        public TextMeshProUGUI frameRateText;

        /// <summary>
        /// Shows 0 FPS until the first RefreshTime window has passed.
        /// </summary>
        void Update()
        {
            if (timeCounter < RefreshTime)
            {
                timeCounter += Time.deltaTime;
                frameCounter++;
            }
            else
            {
                // Averages over the window: 30 frames in 0.5 s gives 60. The frame that closes the
                // window is neither counted nor timed.
                lastFrameRate = (float)frameCounter / timeCounter;
                frameCounter = 0;
                timeCounter = 0.0f;
            }

            if (frameRateText != null)
            {
                frameRateText.text = "Frame Rate: " + ((int)lastFrameRate).ToString() + " FPS";
            }
        }

        float lastFrameRate = 0.0f;
        int frameCounter = 0;
        float timeCounter = 0.0f;
    }
}
