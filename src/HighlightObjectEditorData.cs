/*
 * Serializable editor data holding a list of object references and a boolean state.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;

[Serializable]
public class HighlightObjectEditorData : DynamicEditorDataBase
{
    public List<GameObjectRef> GameObjectRef;
    public bool State;
}
