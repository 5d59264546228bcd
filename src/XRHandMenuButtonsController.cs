/*
 * Base for components that request hand-menu buttons from XRHandMenuService. It remembers each
 * requested name so the buttons are removed when the component is destroyed. Subclasses pass
 * either a full HandMenuButtonInfo, or a name, a texture and an Action that is wrapped into a
 * UnityEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class XRHandMenuButtonsController : MonoBehaviour
{
    [SerializeField]
    protected XRHandMenuService handMenuService;
    /// <summary>
    /// Keyed by button name only. A name added to both hands is stored once, and removing it from
    /// either hand drops it, after which OnDestroy no longer removes the other hand's button.
    /// </summary>
    protected HashSet<string> buttonsToRemove = new();

    /// <summary>
    /// Removal on destroy is sent as both a left-hand and a right-hand request for every tracked button.
    /// </summary>
    private void OnDestroy()
    {
        foreach (string buttonName in buttonsToRemove)
        {
            handMenuService.RemoveButtonFromLeftHand(buttonName);
            handMenuService.RemoveButtonFromRightHand(buttonName);
        }
    }
    
    protected void AddButtonToLeftHand(string buttonName, Texture buttonTexture, Action buttonAction)
    {
        AddButtonToLeftHand(new HandMenuButtonInfo
        {
            ButtonName = buttonName,
            ButtonQuadIcon = buttonTexture,
            ButtonOnClickAction = ActionToUnityEvent(buttonAction)
        });
    }

    protected void AddButtonToLeftHand(HandMenuButtonInfo buttonInfo)
    {
        handMenuService.AddButtonRequestToLeftHand(buttonInfo);
        buttonsToRemove.Add(buttonInfo.ButtonName);
    }
    
    protected void AddButtonToRightHand(string buttonName, Texture buttonTexture, Action buttonAction)
    {
        AddButtonToRightHand(new HandMenuButtonInfo
        {
            ButtonName = buttonName,
            ButtonQuadIcon = buttonTexture,
            ButtonOnClickAction = ActionToUnityEvent(buttonAction)
        });
    }
    
    protected void AddButtonToRightHand(HandMenuButtonInfo buttonInfo)
    {
        handMenuService.AddButtonRequestToRightHand(buttonInfo);
        buttonsToRemove.Add(buttonInfo.ButtonName);
    }

    protected void RemoveButtonFromLeftHand(string buttonName)
    {
        handMenuService.RemoveButtonFromLeftHand(buttonName);
        buttonsToRemove.Remove(buttonName);
    }
    
    protected void RemoveButtonFromRightHand(string buttonName)
    {
        handMenuService.RemoveButtonFromRightHand(buttonName);
        buttonsToRemove.Remove(buttonName);
    }

    protected UnityEvent ActionToUnityEvent(Action action)
    {
        UnityEvent unityEvent = new();
        // The lambda calls action only when invoked, so a null action throws only when the button
        // is clicked.
        unityEvent.AddListener(() => { action(); });
        return unityEvent;
    }
}
