/*
 * Declares a ScriptableVariable asset type holding one Language value, listed in the Create menu.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using static MultiLanguage;
using UnityEngine;



[CreateAssetMenu (menuName = "Scriptable Data/Procedures/Language Variable")]
public class ScriptableLanguageVariable : ScriptableVariable<Language> { }
