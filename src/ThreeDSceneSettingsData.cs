/*
 * Settings category for the 3D scene. It holds the screen resolution, the quality preset, the
 * zoom, rotation and pan sensitivities, the tooltip visibility flag and the selection colour, each
 * as a serialized scriptable variable.
 */
using System;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[Serializable]
public class ThreeDSceneSettingsData : CategorySettingsData
{
    [SerializeField] private ScriptableVariable<Resolution> screenResolutionScriptableVariable;
    [SerializeField] private ScriptableVariable<ScriptableQualityEnumVariable.Quality> qualityScriptableVariable;
    [SerializeField] private ScriptableVariable<float> zoomSensitivityScriptableVariable;
    [SerializeField] private ScriptableVariable<float> rotationSensitivityScriptableVariable;
    [SerializeField] private ScriptableVariable<float> panSensitivityScriptableVariable;
    [SerializeField] private ScriptableVariable<bool> isTooltipActive;
    [SerializeField] private ScriptableVariable<Color> selectionColor;
}
