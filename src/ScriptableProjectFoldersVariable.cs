/*
 * Declares a ScriptableVariable asset type holding a string-keyed dictionary of Folder, listed in
 * the Create menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using UnityEngine;



[CreateAssetMenu (menuName = "Scriptable Data/General/Project Folders Variable")]
public class ScriptableProjectFoldersVariable : ScriptableVariable<Dictionary<string, Folder>> { }
