/*
 * Serializable lists of part names: hidden parts, isolated parts, and named groups that each hold
 * their own list of part names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationBuilderMetadata
{
    public List<string> HiddenParts = new();
    public List<string> IsolatedParts = new();

    public List<AnimationGroupData> AnimationGroups = new();
}

[Serializable]
public class AnimationGroupData
{
    public string GroupName;
    public List<string> Parts = new();
}
