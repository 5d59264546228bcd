/*
 * Settings category holding the selected camera feed and the chosen virtual background index.
 */
using System;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[Serializable]
public class AudioVideoSettingsData : CategorySettingsData
{
    [SerializeField] private ScriptableVariable<FeedItem> selectedCameraDevice;
    [SerializeField] private ScriptableVariable<int> selectedVirtualBackgroundIndex;
}
