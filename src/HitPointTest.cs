/*
 * Drops a small sphere at the spot where an MRTK pointer hits the scene whenever a pointer is
 * pressed. It registers itself as a global pointer handler, so it gets presses without the target
 * needing focus. A private helper does the same for far hand pointers by polling the detected
 * input sources.
 */
using Microsoft.MixedReality.Toolkit;
using Microsoft.MixedReality.Toolkit.Input;
using UnityEngine;
using UnityEngine.EventSystems;

public class HitPointTest : MonoBehaviour , IMixedRealityPointerHandler
{
    void Awake()
    {
        // The null-conditional skips registration when no MRTK input system exists, and then no
        // pointer callbacks arrive.
        CoreServices.InputSystem?.RegisterHandler<IMixedRealityPointerHandler>(this);
    }

    void IMixedRealityPointerHandler.OnPointerUp(MixedRealityPointerEventData eventData)
    {

    }

    void IMixedRealityPointerHandler.OnPointerDown(MixedRealityPointerEventData eventData)
    {
        Debug.Log("pressed");
        // A primitive sphere is one unit across, so the 0.01 scale below makes it 0.01 units wide,
        // which is one centimetre when units are metres.
        var pos = GameObject.CreatePrimitive(PrimitiveType.Sphere);

        pos.transform.localScale = Vector3.one * 0.01f;

        // Result.Details.Point is the world-space point where the pointer's ray hit.
        pos.transform.position = eventData.Pointer.Result.Details.Point;
    }

    void IMixedRealityPointerHandler.OnPointerDragged(MixedRealityPointerEventData eventData)
    {

    }

    void IMixedRealityPointerHandler.OnPointerClicked(MixedRealityPointerEventData eventData)
    {

 
        if (eventData.InputSource.SourceName == "Right Hand")
        {

        }else if (eventData.InputSource.SourceName == "Mixed Reality Controller Right")

        {

        }

    }


    /// <summary>
    /// Walks every detected input source, keeps only hands, and for each far pointer (not a near
    /// pointer) with a hit result drops a sphere at the hit point.
    /// </summary>
    private void Update2()
    {
        foreach (var source in MixedRealityToolkit.InputSystem.DetectedInputSources)
        {
            // Check if the input source is a hand:
            if (source.SourceType == Microsoft.MixedReality.Toolkit.Input.InputSourceType.Hand)
            {
                // Check all the input source's pointers:
                foreach (var p in source.Pointers)
                {
                    // Make sure the pointer in question is not a near pointer
                    if (!(p is IMixedRealityNearPointer))
                    {
                        // A pointer with no result has hit nothing yet, so its hit details are
                        // skipped.
                        if (p.Result != null)
                        {
                            // End of ray
                            Vector3 pos = p.Position;

                            // Hitpoint
                            Vector3 hit = p.Result.Details.Point;

                            var obj = p.Result.Details.Object;
                            // Unity's bool test on the hit object is false both for null and for a
                            // destroyed object, so a sphere is only made when something real was
                            // hit.
                            if (obj)
                            {
                               var pos2 =  GameObject.CreatePrimitive(PrimitiveType.Sphere);

                                pos2.transform.localScale = Vector3.one * 0.01f;

                                pos2.transform.position = hit;
                            }
                        }
                    }
                }


            }
        }
    }
}
