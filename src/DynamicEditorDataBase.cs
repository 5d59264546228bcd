/*
 * Common base class that the serializable editor data classes derive from.
 */
using SELVEVIK.Data;
using UnityEngine;

public class DynamicEditorDataBase
{
    private void Init(object thisObjectRef)
    {
    }

    private void Update()
    {
    }
}
