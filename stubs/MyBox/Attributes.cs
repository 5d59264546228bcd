// Stand-in for MyBox (MyBox): the inspector attribute the scripts carry. It only marks the field.
using UnityEngine;

namespace MyBox
{
    /// <summary>Shows the field greyed out in the inspector.</summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
