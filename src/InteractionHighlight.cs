/*
 * Highlights the target object in a colour, optionally flashing, through HighlightManager while
 * the interaction time lies strictly between startTime and endTime. Init copies that window and
 * the highlight type from the data. ProcessTime turns the highlight on inside the window and off
 * outside it, and EndInteraction removes it. Type NONE turns all of this off and makes the
 * duration 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK.Managers;
using SELVEVIK.Runtime.JsonUtils;
using UnityEngine;

public class InteractionHighlight : SELVEVIK.Interactions.InteractionBase
{
    public InteractionHighlight(InteractionHighlightData data)
    {
        Init(data);
    }

    public override void Init(SELVEVIK.Interactions.InteractionBaseData baseData)
    {
        base.Init(baseData);
        InteractionHighlightData data = (InteractionHighlightData)baseData;
        startTime = data.startTime;
        endTime = data.endTime;
        type = data.type;
    }

    public override void EndInteraction()
    {
        if (type != InteractionHighlightData.HighlightType.NONE)
        {
            HighlightManager.Instance.UnHighlightObject(target);
        }
        //Need to unhighlight object when interaction is over
    }

    public override void ForceRender() { }

    public override void ProcessTime(float t, bool isReset = false)
    {
        if (CreatingPreview)
        {
            return;
        }
        
        if (isReverse)
        {
            // Reverse mirrors time around the duration: with endTime 5, t = 1 becomes 4.
            t = GetInteractionTime() - t;
        }

        if (type != InteractionHighlightData.HighlightType.NONE)
        {
            // Strict bounds: at exactly startTime or endTime the highlight is off.
            if (t > startTime && t < endTime)
            {
                Color overriden = ((InteractionHighlightData)data).highlightColorOverride;
                // A colour with alpha 0 means no override, so the theme's secondary border colour
                // is used instead.
                overriden = overriden.a > 0 ? overriden : UIThemeManager.GetColorPaletteItem(ColorPalette.Type.SECONDARY_BORDER).Normal.Color;
                HighlightManager.Instance.HighlightObject(target, overriden, new HighlightOptions
                {
                    blink = type == InteractionHighlightData.HighlightType.FLASHING,
                    ignoreIfHighlighted = false
                });
            }
            else
            {
                HighlightManager.Instance.UnHighlightObject(target);
            }
        }
    }
    
    public override float GetInteractionTime()
    {
        if(type == InteractionHighlightData.HighlightType.NONE)
            return 0;
        // The duration is endTime; the time before startTime counts as part of it.
        return endTime;
    }
    
    public override HashSet<UnityEngine.GameObject> GetObjects()
    {
        return null;
    }
    
    private float startTime;
    private float endTime;
    private InteractionHighlightData.HighlightType type;
}
