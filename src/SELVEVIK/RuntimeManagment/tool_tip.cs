/*
 * Shows and clears a hover tooltip through the shared ToolTipManager, from both collider mouse
 * callbacks and UI pointer events. Every handler first returns without doing anything when the
 * referenced InteractableObject has DoForwardMouseEvents set. The collider enter and over handlers
 * also depend on the isCameraInRightPosition flag. OnMouseOver clears the text while that flag is
 * false and reapplies the tip whenever the shown text differs. The tip text is resolved once in
 * Start when none was set.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using SELVEVIK.Tools;
using DG.Tweening;
using Frontline.ScriptableData.Variables;

namespace SELVEVIK.RuntimeManagment
{
    public class tool_tip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public bool show = false;
        public InteractableObject InteractableObjectRef;

        public string tip = "";
        private float singleCharSize = 10f;

        [SerializeField]
        ScriptableVariable<bool> isCameraInRightPosition;

        private void Start()
        {
            
            // An empty tip falls back to the GameObject name. It is then replaced by the display
            // name when an InteractableObject sits on the same object, found with GetComponent
            // rather than through InteractableObjectRef.
            if (tip == "")
            {
                tip = gameObject?.name;
                InteractableObject objectData = GetComponent<InteractableObject>();
                if (objectData)
                {
                    tip = objectData.ObjectData.GetDisplayName();
                }
            }
        }

        private void OnMouseEnter()
        {
           
            // When the referenced object forwards mouse events, this component leaves the tooltip
            // alone, so each handler exits here first.
            if (InteractableObjectRef && InteractableObjectRef.DoForwardMouseEvents)
            {
                return;
            }
            // With the flag false, entering does nothing, but OnMouseOver sets the tip on a later
            // frame once the flag turns true.
            if(!isCameraInRightPosition.Value)
            {
                return;
            }
            show = true;
            ToolTipManager.Instance.SetText(tip, null);
        }

        private void OnMouseExit()
        {
            
            if (InteractableObjectRef && InteractableObjectRef.DoForwardMouseEvents)
            {
                return;
            }
            show = false;
            ToolTipManager.Instance.SetText("");
        }

        public void OnMouseOver()
        {
            if (InteractableObjectRef && InteractableObjectRef.DoForwardMouseEvents)
            {
                return;
            }
            if (!isCameraInRightPosition.Value)
            {
                ToolTipManager.Instance.SetText("");
                return;
            }
           
            // Comparing with the shown text keeps SetText from running every frame, yet restores
            // the tip after something else changed or cleared it.
            if (ToolTipManager.Instance.TooltipHolder.text != tip)
            {
                ToolTipManager.Instance.SetText(tip, this.gameObject);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
          
            if (InteractableObjectRef && InteractableObjectRef.DoForwardMouseEvents)
            {
                return;
            }
            ToolTipManager.Instance.SetText(tip, gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            
            if (InteractableObjectRef && InteractableObjectRef.DoForwardMouseEvents)
            {
                return;
            }
            ToolTipManager.Instance.SetText("");
        }

    }

    
}
