/*
 * Serializable editor data: a list of object references and a boolean state.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;

[Serializable]
public class SetActiveEditorData : DynamicEditorDataBase
{
    public List<GameObjectRef> GameObjectRef;
    public bool State;
}
