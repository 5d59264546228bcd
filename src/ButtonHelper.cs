/*
 * Extends Button so that after every state transition the target graphic's current CanvasRenderer
 * color is copied to each non-null entry of additionalGraphics.
 */
using System.Collections.Generic;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class ButtonHelper : Button {
    public List<CanvasRenderer> additionalGraphics = new List<CanvasRenderer>();

    protected override void DoStateTransition(SelectionState state, bool instant) {
        base.DoStateTransition(state, instant);

        var SyncColor = new System.Action(() => {
            var color = targetGraphic.GetComponent<CanvasRenderer>().GetColor();

            foreach (var item in additionalGraphics) {
                if (item != null) {
                    item.SetColor(color);
                }
            }
        });

        // In play mode with Functions.instance present, the copy waits one frame. In the editor or
        // without that instance, it runs at once.
        if (Application.isPlaying && Functions.instance) {
            Functions.instance.CallInXFrames(SyncColor, 1);
        }
        else {
            SyncColor();
        }
    }
}
