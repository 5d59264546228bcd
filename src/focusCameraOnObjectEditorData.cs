/*
 * Serializable editor data: a single object reference and a FitToScreen flag.
 */
using System;

[Serializable]
public class focusCameraOnObjectEditorData : DynamicEditorDataBase
{
    public GameObjectRef GameObjectRef;
    public bool FitToScreen;
}
