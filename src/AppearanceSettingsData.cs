/*
 * Settings category that groups the UI scale, the lower and upper bounds for that scale, and the
 * dark mode flag as serialized scriptable variables.
 */
using System;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[Serializable]
public class AppearanceSettingsData : CategorySettingsData
{
    [SerializeField] private ScriptableVariable<float> uiScale;
    [SerializeField] private ScriptableVariable<float> maximumUiScale;
    [SerializeField] private ScriptableVariable<float> minimumUiScale;

    [SerializeField] private ScriptableVariable<bool> isDarkModeEnabled;
}
