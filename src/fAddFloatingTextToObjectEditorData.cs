/*
 * Serializable editor data: a list of object references and a FitToScreen flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class fAddFloatingTextToObjectEditorData : DynamicEditorDataBase
{
    public List<GameObjectRef> GameObjectRef;
    public bool FitToScreen;
}
