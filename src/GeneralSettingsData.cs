/*
 * Settings category holding the flag for viewing unpublished data.
 */
using System;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[Serializable]
public class GeneralSettingsData : CategorySettingsData
{
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
}
