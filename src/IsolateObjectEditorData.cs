/*
 * Serializable editor data: a list of object references plus one boolean state.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;

[Serializable]
public class IsolateObjectEditorData : DynamicEditorDataBase
{
    public List<GameObjectRef> GameObjectRef;
    public bool State;
}
