/*
 * Shows a frame-rate readout averaged over short time windows, plus two SDK version strings read
 * from text assets. The version texts are set once at Start. The FPS text is rewritten every frame
 * from the last completed window.
 */
using SELVEVIK.Tools;
using System;
using TMPro;
using UnityEngine;
using static AppIcons;

namespace SELVEVIK.QualitySettings
{
    [Serializable]
    public class UnityEventDropdown : UnityEngine.Events.UnityEvent<UnityEngine.UI.Dropdown>
    {
    }

    public class SettingsDataViewer : FrontlineUIController
    {
        public FrontlineText frameRateText;
        public FrontlineText sdkVersion;
        /// <summary>
        /// Length of the averaging window, in seconds.
        /// </summary>
        public float RefreshTime = 0.5f;
        public FrontlineText fusionFileSDKVersion;

        private float lastFrameRate;
        private int frameCounter;
        private float timeCounter;
        void Start()
        {
            SetSdkVersionText();

        }

        // Update is called once per frame
        void Update()
        {
            SetFpsText();
        }

        void SetFpsText()
        {
            // Frames are counted until the window is full. For example, 30 frames in 0.5 s gives
            // 60 FPS. The frame that closes a window is not counted. Until the first window
            // closes, the value is 0.
            if (timeCounter < this.RefreshTime)
            {
                timeCounter += Time.deltaTime;
                frameCounter++;
            }
            else
            {
                lastFrameRate = (float)frameCounter / timeCounter;
                frameCounter = 0;
                timeCounter = 0.0f;
            }
            if (frameRateText != null)
            {
                // The cast truncates, so 59.9 shows as 59.
                frameRateText.text = "Frame Rate: " + ((int)lastFrameRate).ToString() + " FPS";
            }
        }


        private void SetSdkVersionText()
        {
            // If the resource is missing, the label is left unchanged.
            TextAsset sdkGitText = Resources.Load<TextAsset>("SDKGitCommit");

            if (sdkGitText != null && sdkVersion != null)
            {
                sdkVersion.text = "SDK version " + sdkGitText.text;
            }

            // Scans the scene once, at Start. If the holder or its file is missing, that label
            // stays unchanged.
            UIPrefabHolder uIPrefabHolder = FindObjectOfType<UIPrefabHolder>();
            if (uIPrefabHolder != null && uIPrefabHolder.gitFile != null && fusionFileSDKVersion != null)
            {
                fusionFileSDKVersion.text = "Fusion file SDK version " + uIPrefabHolder.gitFile.text;
            }
        }
    }
}
