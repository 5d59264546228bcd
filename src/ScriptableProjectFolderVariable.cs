/*
 * Declares a ScriptableVariable asset type holding one Folder value.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using UnityEngine;



[CreateAssetMenu (menuName = "Scriptable Data/Procedures/Folder")]
public class ScriptableProjectFolderVariable : ScriptableVariable<Folder> { }
