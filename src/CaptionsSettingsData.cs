/*
 * Settings category holding the index of the selected caption language.
 */
using System;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[Serializable]
public class CaptionsSettingsData : CategorySettingsData
{
    [SerializeField] private ScriptableVariable<int> selectedLanguage;
}
