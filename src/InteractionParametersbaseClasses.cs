/*
 * Defines parameter objects for interactions, serialized with Newtonsoft.Json. The subclasses of
 * InteractionParamsbase share a RequireInteraction flag that defaults to true. Their PreviousValue
 * fields are JsonIgnore, so they stay in memory only. The say-text and go-to-procedure parameter
 * classes stand alone rather than deriving from the base.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class InteractionParamsbase
{
    public bool RequireInteraction = true;
}

public class AnimationInteractionParams : InteractionParamsbase
{
	
}

public class BoolInteractionParams : InteractionParamsbase
{
    public bool InteractionState = true;
}

public class TextureInteractionParams : InteractionParamsbase
{
    /// <summary>
    /// Kept only at runtime. Just the FileId is serialized.
    /// </summary>
    [JsonIgnore] public Texture PreviousValue;
    public string FileId = "";
}

public class NumberInteractionParams : InteractionParamsbase
{
    public float NewValue;
    /// <summary>
    /// Only NewValue is serialized. The previous value stays in memory.
    /// </summary>
    [JsonIgnore]public float PreviousValue;
}



/// <summary>
/// Special Built In interactions 
/// </summary>

[Serializable]
public class SayTextInteractionParams 
{
    public string TextToSay = "";
    /// <summary>
    /// Defaults to 1 and is serialized with the text.
    /// </summary>
    public float Length = 1;
    public bool WaitToFinnish = true;
}

[Serializable]
public class GoToProcedureInteractionParams
{
    public string GoToProcedureId = "";
    public string GoToProcedureName = "";
    public bool WaitToFinnish = true;
}
