// Stand-in for EasyEditor (EasyEditor, and the copy bundled with Heathen's UIX as
// HeathenEngineering.UIX.EasyEditor): the inspector attributes the scripts carry. They only hold their
// values; nothing draws an inspector.
using System;

namespace EasyEditor
{
    /// <summary>Shows a field or a method (as a button) in the inspector, in a group.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class InspectorAttribute : Attribute
    {
        public string group;
        public bool displayHeader;
    }

    /// <summary>Shows the field only while the member named id has the given value (true when none is given).</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class VisibilityAttribute : Attribute
    {
        public string id;
        public object value;

        public VisibilityAttribute(string id)
            : this(id, true)
        {
        }

        public VisibilityAttribute(string id, object value)
        {
            this.id = id;
            this.value = value;
        }
    }
}

namespace HeathenEngineering.UIX.EasyEditor
{
    /// <summary>Shows a field or a method (as a button) in the inspector.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class InspectorAttribute : Attribute
    {
        public string group;
        public bool displayHeader;
    }
}
