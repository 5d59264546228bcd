/*
 * A button that takes input from Unity pointer clicks, MRTK hand touches and MRTK pointers and
 * turns them into one delayed OnClick. Every click path checks a cooldown stored in statics, so it
 * is shared by all buttons: a click from any button within TouchCooldown seconds of the last
 * accepted one is dropped. When a drag panel is linked, press, move and release are forwarded to
 * it, and a touch release during an active drag does not click. Press and release also raise
 * UnityEvents and play sounds when a global audio player exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Input;

namespace SELVEVIK.UI
{
    [System.Serializable]
    public class OnPressEvent : UnityEvent<int>{}

    public class UIButton : FrontlineButton, IPointerClickHandler
    {
        public bool Interactable = true;
        public Text ButtonHeader;
        public TextMeshProUGUI ButtonHeaderTMP;
        public int Id;
        /// <summary>
        /// Static, so every button shares one cooldown length in seconds.
        /// </summary>
        public static float TouchCooldown = 0.4f;
        private static double LastClick = 0;

        public OnPressEvent OnPressed; 
        public bool UseOnClick = false;
        public UnityEvent OnPointerDownEvent = new UnityEvent();
        public UnityEvent OnPointerUpEvent = new UnityEvent();
        public UnityEvent OnPointerEnter = new UnityEvent();
        public UnityEvent OnPointerExit = new UnityEvent();
        public PressableButtonHoloLens2 MRTKHighlightRef;

        public ScrollRectExtender DragPanelRef;

        // Moved from the global UIButton (src/UIButton.cs), which is left out: the workspace
        // screens call setBtnInteractible.
        UnityEngine.UI.Button _btn;
        /// <summary>
        /// Looks up the Button lazily and caches it; Unity's null check means the lookup runs again
        /// if the cached Button has been destroyed.
        /// </summary>
        private UnityEngine.UI.Button btn
        {
            get
            {
                if (_btn == null)
                {
                    TryGetComponent<UnityEngine.UI.Button>(out _btn);
                }
                return _btn;
            }
            set
            {
                _btn = value;
            }
        }
        public void setBtnInteractible(bool state)
        {

            if (btn)
            {
                btn.interactable = state;
            }


        }

        public void SetHeader(string t)
        {
            if (ButtonHeader) { ButtonHeader.text = t; }
            if (ButtonHeaderTMP) { ButtonHeaderTMP.text = t; }
        }
        public virtual void Start()
        {
            if (!MRTKHighlightRef)
            {
                MRTKHighlightRef = GetComponent<PressableButtonHoloLens2>();
            }
        }
        public override void ApplyStyle() {}
        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            DoStateTransitionBase(state, instant);
        }
        /// <summary>
        /// Gated by this class's own Interactable field; OnPressed fires first, then toggle buttons
        /// flip isOn and other buttons raise the clicked event.
        /// </summary>
        public virtual void OnClick()
        {
            if (!Interactable)
            {
                return;
            }

            OnPressed?.Invoke(Id);

            if (isToggle)
            {
                isOn = !isOn;
            }
            else
            {
                InvokeFrontlineClickedEvent();
            }
        }

        public virtual void OnTouchStarted(HandTrackingInputEventData eventData)
        {
            OnPointerDownEvent?.Invoke();

            if (GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("XR Pressed", gameObject);
            }

            if (DragPanelRef)
            {
                DragPanelRef.OnStartDrag(eventData.InputData);
            }
        }

        public virtual void OnTouchCompleted(HandTrackingInputEventData eventData)
        {
            OnPointerUpEvent?.Invoke();

            if (GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("XR Unpressed", gameObject);
            }

            // The cooldown is checked after the up event and the sound, so those still run for a
            // dropped tap.
            if (CheckLastClick()) { return; }

            if (!DragPanelRef || (DragPanelRef && !DragPanelRef.IsDragActive))
            {
                // Invoked by name with a 0.01 s delay, so the click runs a little later; renaming
                // OnClick breaks this call without a compile error.
                Invoke("OnClick", 0.01f);
            }

            // The drag is ended only after the click decision, so a release that ends a drag never
            // clicks.
            if (DragPanelRef && DragPanelRef.IsDragActive)
            {
                DragPanelRef.OnTouchEnd();
            }
        }

        /// <summary>
        /// Worked case with TouchCooldown 0.4: if the last accepted click was at 10.0, a call at
        /// 10.3 is ignored and LastClick stays 10.0, while a call at 10.45 is accepted and sets
        /// LastClick to 10.45; ignored calls do not extend the window.
        /// </summary>
        public static bool CheckLastClick()
        {   
            /** workaround for double event bug
                detect double taps <UIButton.TouchCooldown> apart from another
                returns true if the event should be ignored, false otherwise
             */
            if (Time.realtimeSinceStartupAsDouble < LastClick + TouchCooldown)
            {
                return true;
            }

            LastClick = Time.realtimeSinceStartupAsDouble;
            return false;
        }

        public void OnTouchUpdated(HandTrackingInputEventData eventData)
        {
            if (DragPanelRef)
            {
                DragPanelRef.UpdatedPointerPos(eventData.InputData);
            }
        }

        public override void OnPointerClick(PointerEventData p)
        {
            if (CheckLastClick()) { return; }

            Invoke("OnClick", 0.01f);
        }

        public void OnPointerClicked(MixedRealityPointerEventData eventData)
        {
            if (CheckLastClick()) { return; }

            // The cooldown is spent before the drag check, so a pointer click during a drag still
            // blocks other clicks for the window.
            if (DragPanelRef && DragPanelRef.IsDragActive) { return; }

            Invoke("OnClick", 0.01f);
        }

        public virtual void OnPointerDown(MixedRealityPointerEventData eventData)
        {
            OnPointerDownEvent?.Invoke();

            if(GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("XR Pressed", gameObject);
            }
            
            if (DragPanelRef)
            {
                DragPanelRef.OnStartDrag(eventData.Pointer.Position);
            }
        }

        public void OnPointerDragged(MixedRealityPointerEventData eventData)
        {
            if (DragPanelRef)
            {
                DragPanelRef.UpdatedPointerPos(eventData.Pointer.Position);
            }
        }

        public void OnPointerUp(MixedRealityPointerEventData eventData)
        {
            // Release only raises the event, plays the sound and ends any drag; the MRTK click
            // comes through OnPointerClicked.
            OnPointerUpEvent?.Invoke();

            if(GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("XR Unpressed", gameObject);
            }

            if (DragPanelRef)
            {
                DragPanelRef.OnTouchEnd();
            }
        }

        /// <summary>
        /// The highlight plate is animated only when an MRTK button reference was set or found in
        /// Start.
        /// </summary>
        public void OnFocusEnter(FocusEventData eventData)
        {
            if (MRTKHighlightRef)
            {
                MRTKHighlightRef.AnimateInHighlightPlate();
            }
            OnPointerEnter.Invoke();
        }

        public void OnFocusExit(FocusEventData eventData)
        {
            if (MRTKHighlightRef)
            {
                MRTKHighlightRef.AnimateOutHighlightPlate();
            }
            OnPointerExit.Invoke();
        }
    }
}
