/*
 * Captures the current fog, skybox and lightmap render settings and stores them under the
 * "EnvironmentSettings" key in the export's temp file, which the importer reads back by the same
 * key.
 */
using System;
using SELVEVIK.Data;
using Teldazo.Modules.WELSANIA;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public static class DigitalTwinExporterEnvironmentUtils
    {
        internal static void SaveEnvironmentSettings(DigitalTwinExportingData data)
        {
            EnvironmentSettingsData environmentSettingsData = new EnvironmentSettingsData
            {
                UseFog = RenderSettings.fog,
                FogColor = RenderSettings.fogColor,
                FogDensity = RenderSettings.fogDensity,
                SkyBoxMaterial = RenderSettings.skybox,
                LightmapData = LightmapSettings.lightmaps,
            };
            
            // A failed save is only logged, so the export goes on without environment settings.
            try
            {
                ES3.Save("EnvironmentSettings", environmentSettingsData, data.TempPath, DigitalTwinUtils.DigitalTwinES3Settings);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.LogError("Failed to save environment settings");
            }
        }
    }
}
