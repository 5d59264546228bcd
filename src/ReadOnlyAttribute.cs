using UnityEngine;

/// <summary>
/// Marks a serialized field that the inspector shows but does not let the user edit: its value is
/// set by code (ids, paths and tokens the server hands out, references found at run time).
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
