/*
 * Variable asset holding an Action delegate, creatable from the Scriptable Data menu.
 */
using Frontline.ScriptableData.Variables;
using System;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variable<Action>")]
    public class ScriptableActionVariable : ScriptableVariable<Action>
    {

    }
}
