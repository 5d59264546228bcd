/*
 * A toggle built on UIButton that keeps its shown state in step with an outside source. The source
 * is a public bool field found by reflection on the scripts of a chosen object, or failing that a
 * GameObject's active state. LateUpdate polls about once per SyncEvery seconds, or once straight
 * away when syncOnStart is set, and pushes the state into a Unity Toggle or, if there is none, a
 * Panel. On change it refreshes the header text and colours. Clicks read the current state from
 * the Toggle or Panel, let the base click flip isOn, and raise bool events with the new value and
 * its opposite.
 */
using System.Reflection;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Button = UnityEngine.UI.Button;

using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.Input;

using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.Utilities;

namespace SELVEVIK.UI
{
    public class UIToggle : UIButton, IPointerClickHandler
    {
        /// <summary>
        /// Minimum seconds between polls in LateUpdate.
        /// </summary>
        private float SyncEvery = 1;
        public string OnText = "";
        public string OffText = "";
        public Toggle ToggleRef;
        public Panel PanelRef;

        public int ToggleGroupId = 0;

        public MonoBehaviour SyncToScript;
        public string VarName;
        private float lastSync = 0;

        public bool syncOnStart;

        /// <summary>
        /// Set this value to keep the visual state of the toggle in sync with the active state of this GameObject,
        /// used when no synced script field is available.
        /// </summary>
        public GameObject SyncToGameobjectActiveState;
        
        public UnityEventBool OnTogglEventBool;
        public UnityEventBool OnTogglEventBoolOpposite;

        public bool ChangeObjectText = false;

        public Color OnColor;
        public Color OffColor;

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake, so UIButton.OnClick takes its toggle branch for every
            // UIToggle.
            isToggle = true;
        }

        public override void Start()
        {
            base.Start();
            if(!ToggleRef)
            {
                ToggleRef = GetComponent<Toggle>();
            }

            if (ToggleRef)
            {
                var _offColor = ToggleRef.colors;
                // The off colour is taken from the Toggle's normal colour at Start, replacing any
                // inspector value; OnColor keeps its inspector value.
                OffColor = _offColor.normalColor;
            }
        }

        public void LateUpdate()
        {   
            // For example, with lastSync at 5, a frame at 5.8 returns early and one at 6.2 polls;
            // lastSync moves only when a script field is found, so the GameObject path polls every
            // frame once the first second has passed.
            if(Time.time - lastSync <= SyncEvery && !syncOnStart)
            {
                return;
            }
            syncOnStart = false;

            bool? syncState = null;

            if (SyncToScript != null)
            {
                // Searches every MonoBehaviour on SyncToScript's GameObject, not just SyncToScript
                // itself; the last script with a matching bool field sets the value.
                var scripts = SyncToScript.GetComponents<MonoBehaviour>();
                foreach (var script in scripts)
                {
                    FieldInfo fi = script.GetType().GetField(VarName);
                    if (fi != null && fi.FieldType == typeof(bool))
                    {
                        syncState = (bool)fi.GetValue(script);
                    }
                }
            }

            bool changed = false;
            bool state = false;

            if(syncState.HasValue)
            {
                state = syncState.Value;
                lastSync = Time.time;
                // The Toggle wins over the Panel when both are set.
                if (ToggleRef)
                {
                    if (ToggleRef.isOn != state)
                    {
                        ToggleRef.isOn = state;
                        changed = true;
                    }
                }
                else if(PanelRef)
                {
                    if (PanelRef.IsPanelOpen != state)
                    {
                        PanelRef.SetState(state);
                        changed = true;
                    }
                }
            }
            else if(SyncToGameobjectActiveState)
            {
                if (ToggleRef)
                {
                    if (ToggleRef.isOn != SyncToGameobjectActiveState.activeSelf)
                    {
                        ToggleRef.isOn = SyncToGameobjectActiveState.activeSelf;
                        changed = true;
                    }
                }
                else if (PanelRef)
                {
                    // The panel state is written on every poll, and changed only records whether
                    // it differed.
                    changed = PanelRef.IsPanelOpen != SyncToGameobjectActiveState.activeSelf;
                    PanelRef.SetState(SyncToGameobjectActiveState.activeSelf);
                }
            }

            if (changed && ChangeObjectText)
            {
                UpdateText();
            }

            if(changed)
            {
                UpdateColor();
            }
        }

        public void SetState(bool state)
        {
            // Goes through OnClick only when the state differs, so the click events fire just as
            // they do for a real press.
            if(isOn != state)
            {
                OnClick();
            }
        }

        public void UpdateText()
        {
            if (!ToggleRef && !PanelRef)
            {
                return;
            }

            // isOn is read again from the Toggle, or else the Panel, before the header text is
            // chosen.
            isOn = ToggleRef ? ToggleRef.isOn : PanelRef.IsPanelOpen;

            SetHeader(isOn ? OnText : OffText);
        }

        public void UpdateColor()
        {
            if (!ToggleRef && !PanelRef)
            {
                return;
            }

            isOn = ToggleRef ? ToggleRef.isOn : PanelRef.IsPanelOpen;

            // Only a Toggle gets recoloured; normal and selected colours are both set, so a
            // selected toggle also shows its state.
            if (ToggleRef)
            {
                var _onColor = ToggleRef.colors;
                _onColor.normalColor = isOn ? OnColor : OffColor;
                _onColor.selectedColor = isOn ? OnColor : OffColor;
                ToggleRef.colors = _onColor;
            }
        }

        public void DebugLog(int number)
        {
            Debug.Log(number);
        }

        /// <summary>
        /// These overrides only play sounds and click after the cooldown; they skip the base
        /// class's down and up events and drag forwarding.
        /// </summary>
        public override void OnTouchStarted(HandTrackingInputEventData eventData)
        {   
            if(GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("XR Pressed", gameObject);
            }
        }

        public override void OnTouchCompleted(HandTrackingInputEventData eventData)
        {
            if(GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("XR Unpressed", gameObject);
            }

            if (CheckLastClick()) { return; }

            Invoke("OnClick", 0.1f);
        }

        public override void OnClick()
        {
            // Needs a ToggleRef or PanelRef, since the Panel is read without a check when there is
            // no Toggle.
            isOn = ToggleRef ? ToggleRef.isOn : PanelRef.IsPanelOpen;
            base.OnClick();
            OnTogglEventBool?.Invoke(isOn);
            OnTogglEventBoolOpposite?.Invoke(!isOn);

            UpdateColor();

            if (ChangeObjectText)
            {
                // Delayed by name for 0.1 s, so the text is chosen from the state a little after
                // the click.
                Invoke("UpdateText", 0.1f);
            }
        }

        /// <summary>
        /// Declared with new, so a call made through a UIButton or base-class reference runs only
        /// the base method and skips SetUIState.
        /// </summary>
        public new void SetIsOnWithoutNotify(bool state)
        {
            base.SetIsOnWithoutNotify(state);
            SetUIState(state);
        }

        public void SetUIState(bool state)
        {
            if (ToggleRef != null)
            {
                ToggleRef.SetIsOnWithoutNotify(state);
            }
            if (PanelRef != null)
            {
                PanelRef.SetState(state);
            }
        }

        /// <summary>
        /// Re-implementing IPointerClickHandler maps Unity pointer clicks to this method, which
        /// skips UIButton's cooldown and plays the click sound.
        /// </summary>
        public void OnPointerClick(PointerEventData p)
        {   
            Invoke("OnClick", 0.1f);

            if (GlobalAudioPlayer.Instance != null)
            {
                GlobalAudioPlayer.Instance.PlaySound("click", gameObject);
            }
        }

        public void SimulatePress()
        {
            // Sends a submit event to this object's submit handlers, the same path a keyboard or
            // controller submit takes.
            ExecuteEvents.Execute(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);  
        }

        public void ToggleOff()
        {
            if (ToggleRef && ToggleRef.isOn)
            {
                // The Toggle's GameObject must also carry a Panel.
                ToggleRef.GetComponent<Panel>().Toggle();
            }
        }
    }
}
