/*
 * Declares a ScriptableVariable asset type holding one Project value.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using UnityEngine;



[CreateAssetMenu (menuName = "Scriptable Data/General/Project Variable")]
public class ScriptableProjectVariable : ScriptableVariable<Project> { }
