/*
 * Variable asset holding a Dictionary that maps string keys to FrontlineDigitalTwinMap entries,
 * created from the Digital Twin asset menu section.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Digital Twin/Dictionary<string, FrontlineDigitalTwinMap>")]
    public class ScriptableDictionaryFrontlineDigitalTwinMapVariable : ScriptableVariable<Dictionary<string, FrontlineDigitalTwinMap>>
    {

    }
}
