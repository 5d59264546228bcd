/*
 * Reads the render settings saved under "EnvironmentSettings" in the extracted scene file and
 * applies fog, skybox and lightmaps to the running scene.
 */
using System;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public static class DigitalTwinImporterEnvironmentUtils
    {
        internal static void LoadEnvironmentSettings(DigitalTwinImportingData data)
        {
            try
            {
                var environmentSettingsData = ES3.Load<EnvironmentSettingsData>("EnvironmentSettings", data.ExtractedScenePath, data.Settings);
                // With no stored record the current render settings are left as they are.
                if (environmentSettingsData == null)
                {
                    return;
                }
                
                RenderSettings.fog = environmentSettingsData.UseFog;
                RenderSettings.fogColor = environmentSettingsData.FogColor;
                RenderSettings.fogDensity = environmentSettingsData.FogDensity;
                RenderSettings.skybox = environmentSettingsData.SkyBoxMaterial;
                LightmapSettings.lightmaps = environmentSettingsData.LightmapData;
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the import continues with the current
                // settings.
                Debug.LogError($"Failed to load environment settings: {e.Message}");
            }
        }
    }
}
