using System;
using HeathenEngineering.UIX.EasyEditor;
using TMPro;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HeathenEngineering.UIX
{
    /// <summary>
    /// This is a Keyoard overlay for the MRTK On Screen Keyboard 
    /// </summary>
    [AddComponentMenu("Vendor/UIX/Keyboard/Keyboard")]
    public class Keyboard : MonoBehaviour
    {
        [Header("Keyboard")]
        /// <summary>
        /// The original text of the input field to the left of the keyboard
        /// </summary>
        public string OriginalText;
        public GameObject KeypadHolder;
        public GameObject RegularKeyboardHolder;
        public GameObject ActiveInputField;
        public KeyboardKey[] AllKeys;
        public GameObject[] ShiftHighlights;


        [Header("Data")]
        public MixedRealityKeyboard MRTKeyboard;
        public bool ShiftToggle = false;

        [Header("Events")]
        /// <summary>
        /// The Kayboard Object will have the keyboard inserted as a child of the argument value, or into a <see cref="InputFieldExtander"/> <see cref="InputFieldExtander.CustomKeyboardLocation"/> if defiuned.
        /// </summary>
        public UnityEventGameObject OnKeyboardSeleted;
        /// <summary>
        /// Triggered when the keyboard is done editing
        /// </summary>
        public UnityEvent OnDoneEditing;

        private bool IsTMP_InputField = false;
        private float LastCloseTime;
        private bool IsDisposing = false;

        // Start is called before the first frame update
        public void Start()
        {
            // In the editor the keyboard object starts inactive, so Update never runs there unless
            // something activates it.
            if (Application.isEditor)
                gameObject.SetActive(false);
        }

        public void Clear()
        {
            if (!ActiveInputField)
                return;
            if (ActiveInputField.GetComponent<TMP_InputField>())
                ActiveInputField.GetComponent<TMP_InputField>().text = "";
            else if (ActiveInputField.GetComponent<InputField>())
                ActiveInputField.GetComponent<InputField>().text = "";
        }

        // Update is called once per frame
        public void Update()
        {
            if (!Application.isPlaying)
                return;

            CheckIfActiveInputField(); //Check if selected InputField is Active

            // With nothing selected there is no field to open on; OpenOnInputField reads the
            // selected object directly and would throw on null.
            if (!EventSystem.current.currentSelectedGameObject) //Check if there is an object selected
                return;

            OpenOnInputField(); //Check if an Inputfield is selected, and open the selected InputField
        }

        private void OpenOnInputField()
        {
            // GetComponentInParent lets a click on a child of the field, such as its text area,
            // count as selecting the field itself. TMP fields are checked first, so a field
            // carrying both kinds is treated as TMP.
            if (EventSystem.current.currentSelectedGameObject.GetComponentInParent<TMP_InputField>())
            {
                var t = EventSystem.current.currentSelectedGameObject.GetComponentInParent<TMP_InputField>();
                // The one-second gap after LastCloseTime and the IsDisposing flag stop the
                // keyboard from reopening on a field that is still selected while the delayed
                // DisposeKeyboard has not yet run.
                if (t.gameObject != ActiveInputField) //Check if the selected InputField is already set as InputField else continue
                    if (Time.time - LastCloseTime > 1f && !IsDisposing)
                    {
                        ActiveInputField = t.gameObject; //Set active InputField
                        ActivateKeyboard(t);
                    }
            }
            else if (EventSystem.current.currentSelectedGameObject.GetComponentInParent<InputField>())
            {
                var t = EventSystem.current.currentSelectedGameObject.GetComponentInParent<InputField>();
                if (t.gameObject != ActiveInputField) //Check if the selected InputField is already set as InputField else continue 
                    if (Time.time - LastCloseTime > 1f && !IsDisposing)
                    {
                        ActiveInputField = t.gameObject; //Set active InputField
                        ActivateKeyboard(t);
                    }
            }

        }
        private void CheckIfActiveInputField()
        {
            if (ActiveInputField == null)
                return;

            // A field that is hidden or destroyed while editing is closed through the same path as
            // Enter, so OnDoneEditing still fires and the keyboard is disposed.
            if (!ActiveInputField.activeInHierarchy)
            {
                OnReturnPressed();
                return;
            }
        }

        /// <summary>
        /// Returns all keys that are children on the keyboard
        /// </summary>
        [Inspector]
        public void GetAllKeys()
        {
            // Collect all the keys in the keyboard
            AllKeys = GetComponentsInChildren<KeyboardKey>();
        }

        #region Events
        private void ActivateKeyboard(TMP_InputField t)
        {
            ActiveInputField = t.gameObject;
            t.MoveTextEnd(false);
            // CustomKeyboardLocation on an InputFieldExtander overrides where the keyboard is
            // placed; otherwise the field's own object is passed to OnKeyboardSeleted.
            if (t.gameObject.GetComponent<InputFieldExtander>() && t.gameObject.GetComponent<InputFieldExtander>().CustomKeyboardLocation)
                OnKeyboardSeleted.Invoke(t.gameObject.GetComponent<InputFieldExtander>().CustomKeyboardLocation);
            else
                OnKeyboardSeleted.Invoke(t.gameObject);
            // Free-text and alphanumeric types show the full keyboard and numeric or PIN types
            // show the keypad. Any content type not listed throws, so a new enum value must be
            // added here.
            switch (t.contentType)
            {
                case TMP_InputField.ContentType.Standard:
                case TMP_InputField.ContentType.Autocorrected:
                case TMP_InputField.ContentType.Name:
                case TMP_InputField.ContentType.EmailAddress:
                case TMP_InputField.ContentType.Password:
                case TMP_InputField.ContentType.Custom:
                case TMP_InputField.ContentType.Alphanumeric:
                    KeypadHolder.SetActive(false);
                    RegularKeyboardHolder.SetActive(true);
                    break;
                case TMP_InputField.ContentType.IntegerNumber:
                case TMP_InputField.ContentType.DecimalNumber:
                case TMP_InputField.ContentType.Pin:
                    KeypadHolder.SetActive(true);
                    RegularKeyboardHolder.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }
        private void ActivateKeyboard(InputField t)
        {
            ActiveInputField = t.gameObject;
            t.MoveTextEnd(false);
            if (t.gameObject.GetComponent<InputFieldExtander>() && t.gameObject.GetComponent<InputFieldExtander>().CustomKeyboardLocation)
                OnKeyboardSeleted.Invoke(t.gameObject.GetComponent<InputFieldExtander>().CustomKeyboardLocation);
            else
                OnKeyboardSeleted.Invoke(t.gameObject);
            // Same mapping as the TMP overload; keep the two switches in step.
            switch (t.contentType)
            {
                case InputField.ContentType.Standard:
                case InputField.ContentType.Autocorrected:
                case InputField.ContentType.Name:
                case InputField.ContentType.EmailAddress:
                case InputField.ContentType.Password:
                case InputField.ContentType.Custom:
                case InputField.ContentType.Alphanumeric:
                    KeypadHolder.SetActive(false);
                    RegularKeyboardHolder.SetActive(true);
                    break;
                case InputField.ContentType.IntegerNumber:
                case InputField.ContentType.DecimalNumber:
                case InputField.ContentType.Pin:  
                    KeypadHolder.SetActive(true);
                    RegularKeyboardHolder.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// ActiveInputField must be set, and when it has no TMP_InputField it must have an
        /// InputField, otherwise this throws. The text is inserted at the caret, so a
        /// multi-character string is inserted whole.
        /// </summary>
        public void OnKeyPressed(string c)
        {
            if (ActiveInputField.GetComponent<TMP_InputField>())
            {
                var t = ActiveInputField.GetComponent<TMP_InputField>();
                var text = t.text;
                var caretPosition = t.caretPosition;

                t.text = text.Insert(caretPosition, c);

                //Works around caret not moving issue by moving caret to end of text before the end of the frame.
                Invoke("MoveCaretToEnd", 0.01f);

                // Shift is one-shot: after a character is typed it is switched back off, which
                // also refreshes the key labels.
                if (ShiftToggle)
                    OnShiftPress();
            }
            else
            {
                var t = ActiveInputField.GetComponent<InputField>();
                var text = t.text;
                var caretPosition = t.caretPosition;

                t.text = text.Insert(caretPosition, c);

                //Works around caret not moving issue by moving caret to end of text before the end of the frame.
                Invoke("MoveCaretToEnd", 0.01f);

                if (ShiftToggle)
                    OnShiftPress();
            }
        }

        /// <summary>
        /// Event to handle backspace key pressed
        /// </summary>
        public void OnBackSpace()
        {
            if (ActiveInputField.GetComponent<TMP_InputField>())
            {
                var t = ActiveInputField.GetComponent<TMP_InputField>();
                var caretPosition = t.caretPosition;
                // At caret 0 there is nothing before the caret, and Remove(-1, 1) would throw, so
                // the press is ignored.
                if (caretPosition > 0)
                {
                    var text = t.text;
                    // Deletes the character before the caret. For example, text "abc" with the
                    // caret at 2 becomes "ac".
                    t.text = text.Remove(caretPosition - 1, 1);
                    //Works around caret not moving issue by moving caret to end of text before the end of the frame.
                    Invoke("MoveCaretToEnd", 0.01f);
                }
            }
            else
            {
                var t = ActiveInputField.GetComponent<InputField>();
                var caretPosition = t.caretPosition;
                if (caretPosition > 0)
                {
                    var text = t.text;
                    t.text = text.Remove(caretPosition - 1, 1);
                    //Works around caret not moving issue by moving caret to end of text before the end of the frame.
                    Invoke("MoveCaretToEnd", 0.01f);
                }
            }

        }
        /// <summary>
        /// Moves the caret to the end of the Caret Mover Component field, needed to work around bug where unity doesnt move caret to end when you add to end of label
        /// </summary>
        public void MoveCaretToEnd()
        {
            // The caret is always put at the end, not one past the edit point, so after typing or
            // deleting in the middle of the text the caret jumps to the end.
            if (ActiveInputField.GetComponent<TMP_InputField>())
            {
                ActiveInputField.GetComponent<TMP_InputField>().MoveTextEnd(false);
            }
            else
            {
                var t = ActiveInputField.GetComponent<InputField>();
                t.MoveTextEnd(false);
            }
        }
        /// <summary>
        /// Clears the selected flags
        /// </summary>
        public void DisposeKeyboard()
        {
            // Runs on a delay from OnReturnPressed and OnCancel; clearing IsDisposing here reopens
            // OpenOnInputField to new selections.
            EventSystem.current.SetSelectedGameObject(null); //Deselect selected input field
            ActiveInputField = null; //Clear active input field
            IsDisposing = false;
        }

        public void OnShiftPress()
        {
            ShiftToggle = !ShiftToggle;
            // Every entry in ShiftHighlights and AllKeys must be non-null. AllKeys can be refilled
            // with GetAllKeys.
            foreach (var g in ShiftHighlights) //turns on/off shift highlights
            {
                g.SetActive(ShiftToggle);
            }

            foreach (var key in AllKeys)
            {
                // Each key updates itself after ShiftToggle has already been flipped.
                key.OnShiftEvent();
            }
        }
        
        /// <summary>
        /// Event to handle enter key presed, also closes the keyboard.
        /// </summary>
        public void OnReturnPressed()
        {
            // Skipped when no field is active, but OnDoneEditing and the delayed dispose still
            // run, so pressing Enter with no field still closes the keyboard.
            if (ActiveInputField != null)
            {
                // Submit is sent up the hierarchy before deselecting, so submit handlers on the
                // field or its parents see the finished text while the field is still the active
                // one.
                ExecuteEvents.ExecuteHierarchy(ActiveInputField.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                if (ActiveInputField.GetComponent<TMP_InputField>())
                    ActiveInputField.GetComponent<TMP_InputField>().OnDeselect(null);
                else
                    ActiveInputField.GetComponent<InputField>().OnDeselect(null);
                EventSystem.current.SetSelectedGameObject(null, null);
                    
            }
            OnDoneEditing.Invoke();
            // IsDisposing stays true until DisposeKeyboard runs 0.1 seconds later, so
            // OpenOnInputField ignores selections in that window; LastCloseTime adds a further
            // one-second block measured from this call.
            IsDisposing = true;
            Invoke("DisposeKeyboard", .1f);
            LastCloseTime = Time.time;
        }

        /// <summary>
        /// Event to handle cancel key pressed, also closes the keyboard.
        /// </summary>
        public void OnCancel()
        {
            if (ActiveInputField.GetComponent<TMP_InputField>())
            {
                // OriginalText is restored as is; if it was never set, the field is set to that
                // unset value.
                ActiveInputField.GetComponent<TMP_InputField>().text = OriginalText;
            }
            else
            {
                ActiveInputField.GetComponent<InputField>().text = OriginalText;
            }
            IsDisposing = true;
            EventSystem.current.SetSelectedGameObject(null);
            Invoke("DisposeKeyboard", .1f);
            OnDoneEditing.Invoke();
            LastCloseTime = Time.time;
        }
        #endregion
    }
}
