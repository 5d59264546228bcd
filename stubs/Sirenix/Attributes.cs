// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes the scripts carry.
// They only hold their values.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class LabelTextAttribute : Attribute
    {
        public string Text;

        public LabelTextAttribute(string text)
        {
            Text = text;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class InlinePropertyAttribute : Attribute
    {
    }
}
