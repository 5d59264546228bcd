/*
 * Holds the saved settings for a highlight step and builds the InteractionHighlight that plays
 * them; a highlight reports itself as its own and only highlight data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK.Runtime.JsonUtils;
using UnityEngine;

public class InteractionHighlightData : SELVEVIK.Interactions.InteractionBaseData
{
    public enum HighlightType
    {
        /// <summary>
        /// NONE gives the step zero length, and the step never highlights or unhighlights.
        /// </summary>
        NONE,
        CONSTANT,
        FLASHING
    }

    public HighlightType type;

    public float startTime;
    /// <summary>
    /// endTime is also the step's length, and playback highlights only strictly between the two
    /// times.
    /// </summary>
    public float endTime;
    
    public override SELVEVIK.Interactions.InteractionBase GetInteraction()
    {
        return new InteractionHighlight(this);
    }

    public override InteractionHighlightData GetHighlights()
    {
        return this;
    }

    public override IEnumerable<InteractionHighlightData> GetAllHighlightData()
    {
        yield return this;
    }
    
    
    /// <summary>
    /// The default Color.clear means the theme colour is used.
    /// </summary>
    [JsonConverter(typeof(ColorConverterSELVEVIK))] public Color highlightColorOverride = Color.clear;
}
