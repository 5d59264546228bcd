/*
 * Variable asset holding a Dictionary from string keys to CustomInteractionToolsData, creatable
 * from the Scriptable Data asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData.Variables
{
    [CreateAssetMenu(menuName = "Scriptable Data/dictionary<string,CustomInteractionToolsData>")]
    public class ScriptableDictionaryStringCustomInteractionToolsDataVariable :
        ScriptableVariable<Dictionary<string, CustomInteractionToolsData>> { }
}
