/*
 * Makes a ScriptableVariable that holds a list of AppUserShort creatable as an editor asset. Every
 * member is inherited from ScriptableVariable.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using UnityEngine;


namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Immersive Room/List<AppUserShort> Variable")]
    public class ScriptableListAppUserShortVariable : ScriptableVariable<List<AppUserShort>>
    {
    }
}
