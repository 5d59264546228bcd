/*
 * Serializable bundle of GLTF import settings with a minimum and maximum size.
 */
using Frontline.ScriptableData.Events;
using Siccity.GLTFUtility;
using UnityEngine;

[System.Serializable]
public class ModelImportSettings
{
    public ImportSettings ImportSettings;
    
    public float MinSize = 0.1f;

    public float MaxSize = 10f;
}
