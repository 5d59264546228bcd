/*
 * Attribute that stores the name of a source field and a hide flag for the editor to read; it
 * holds no logic of its own.
 */
using UnityEngine;

public class ConditionalHideAttribute : PropertyAttribute
{
    public string conditionalSourceField = "";
    public bool hideInInspector = false;

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        this.conditionalSourceField = conditionalSourceField;
        this.hideInInspector = hideInInspector;
    }
}
