/*
 * Wraps screen and quality settings for the app. Initialize (through GetResolutions) copies
 * Screen.resolutions into a list, and SetResolution(int) later picks from that list by index, so
 * one of those two must run first, since the list starts empty. SetFullScreen writes
 * Screen.fullScreen directly. SetGeneralQuality maps a quality level to one of the MemoryHelper
 * presets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELVEVIK.QualitySettings
{
    public class QualitySettingsHandler
    {
        private List<Resolution> resolutions = new List<Resolution>();

        public void Initialize()
        {
            GetResolutions();
        }

        public void GetResolutions()
        {
            resolutions = Screen.resolutions.ToList();
        }

        public void SetFullScreen(bool value)
        {
            // Set full screen mode

            Debug.Log(string.Format("---> Set Full Screen Mode to {0}", value));
            Screen.fullScreen = value;
        }

        public void SetVolumes()
        {

        }

        public void SetSSR(int value)
        {

        }

        public void SetAO(int value)
        {

        }

        public void SetResolution(Resolution res)
        {

        }

        public void SetResolution(int resIndex)
        {
            // -1 means no selection and is ignored; any other index must lie inside the cached
            // list, or the List indexer throws.
            if (resIndex == -1)
                return;

            var res = resolutions[resIndex];
            SetResolution(res);
        }

        public void SetGeneralQuality(ScriptableQualityEnumVariable.Quality quality)
        {
            // Nothing changes when no MemoryHelper singleton instance exists.
            if (!SingletonMonoBehavior<MemoryHelper>.HasInstance)
                return;

            // This step runs on non-mobile platforms only, before any preset is applied.
            if(!SELVEVIK.Static.ApplicationConfig.IsMobile())
                DisableScreenSpaceReflections();

            switch (quality)
            {
                case ScriptableQualityEnumVariable.Quality.HIGH:
                    SetAOQuality(false);
                    SingletonMonoBehavior<MemoryHelper>.Instance.SetHighQualitySettings();
                    break;
                // MEDIUM, LOW and any other value land here: MEDIUM gets the medium preset, every
                // other level the low preset.
                default:
                    SetAOQuality(true);

                    if (quality == ScriptableQualityEnumVariable.Quality.MEDIUM)
                        SingletonMonoBehavior<MemoryHelper>.Instance.SetMediumQualitySettings();
                    else
                        SingletonMonoBehavior<MemoryHelper>.Instance.SetLowQualitySettings();
                    break;
            }
        }

        void SetAOQuality(bool isLow)
        {

        }

        private void DisableScreenSpaceReflections()
        {

        }

        public void SetOriginalAOQuality()
        {

        }
    }
}
