/*
 * Variable asset holding one DateTime value, created from the Variables asset menu section.
 */
using Frontline.ScriptableData.Variables;
using System;
using UnityEngine;

namespace Frontline.ScriptableData
{
    [CreateAssetMenu(menuName = "Scriptable Data/Variables/DateTime Variable")]
    public class ScriptableDateTimeVariable : ScriptableVariable<DateTime>
    {

    }
}
