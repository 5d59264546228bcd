/*
 * Scriptable variable asset holding TranslationLinesHolderData, created from the Remote Support
 * menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Remote Support/TranslationLinesHolderData")]
public class ScriptableTranslationLinesHolderDataVariable : ScriptableVariable<TranslationLinesHolderData>
{
}
