/*
 * Scriptable variable asset whose value is a Quality preset: HIGH, MEDIUM or LOW.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Settings/Quality Enum Variable")]
public class ScriptableQualityEnumVariable : ScriptableVariable<ScriptableQualityEnumVariable.Quality>
{
    public enum Quality
    {
        HIGH,
        MEDIUM,
        LOW
    }
}
