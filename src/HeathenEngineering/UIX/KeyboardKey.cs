/*
 * Drives one on-screen keyboard key. Pointer or FrontlineButton input triggers OnPress, which uses
 * keyType to pick the shared Keyboard's character, shift, return or backspace handler. A
 * non-continuous key fires once per click. A continuous key starts a coroutine on pointer-down
 * that repeats the press until pointer-up. OnShiftEvent shows whichever glyph child matches
 * Keyboard.ShiftToggle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HeathenEngineering.UIX
{

    [AddComponentMenu("Heathen/UIX/Keyboard/Keyboard Key")]
    [RequireComponent(typeof(RectTransform), typeof(FrontlineButton))]
    public class KeyboardKey : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public Keyboard Keyboard;
        public float InvokeEvery = 0.3f;
        [Tooltip("What type of key determins how the key responds when pressed")]
        public KeyboardKeyType keyType;
        [SerializeField]
        public KeyboardKeyGlyph keyGlyph;
        public bool isContinuous;
        public FrontlineButton attachedButton;

        private bool IsMouseDown = false;
        private Coroutine repeatRoutine;




        /// <summary>
        /// The button's click calls the down handler and then the up handler in the same step. A
        /// continuous key therefore gets one immediate press from the coroutine, which stops after
        /// its first wait. Value changes reach OnPointerClick, which presses only non-continuous
        /// keys.
        /// </summary>
        public void Start()
        {
            TryGetComponent(out attachedButton);
            // Make arbitrary callbacks
            attachedButton.onValueChanged += (arg0) => OnPointerClick(null);
            // Make arbitrary callbacks
            attachedButton.clicked += () => OnPointerDown(null);
            // Make arbitrary callbacks
            attachedButton.clicked += () => OnPointerUp(null);
        }


        public void OnShiftEvent()
        {
            if (Keyboard.ShiftToggle)
            {
                keyGlyph.shifted.gameObject.SetActive(true);
                keyGlyph.normal.gameObject.SetActive(false);
            }
            else
            {
                keyGlyph.shifted.gameObject.SetActive(false);
                keyGlyph.normal.gameObject.SetActive(true);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isContinuous) OnPress();
        }

        /// <summary>
        /// Character keys send the shifted or normal string depending on Keyboard.ShiftToggle.
        /// Function, Modifier and WhiteSpace keys reach the default branch and throw.
        /// </summary>
        private void OnPress()
        {
            switch (keyType)
            {
                case KeyboardKeyType.Character:
                    Keyboard.OnKeyPressed(Keyboard.ShiftToggle ? keyGlyph.shiftedString : keyGlyph.normalString);
                    break;
                case KeyboardKeyType.Shift:
                    Keyboard.OnShiftPress();
                    break;
                case KeyboardKeyType.Return:
                    Keyboard.OnReturnPressed();
                    break;
                case KeyboardKeyType.Backspace:
                    Keyboard.OnBackSpace();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsMouseDown = true;
            // Every pointer-down replaces any running repeat coroutine; the loop presses
            // immediately, then waits InvokeEvery seconds, e.g. 0.3 gives about three presses per
            // second.
            if (repeatRoutine != null) StopCoroutine(repeatRoutine);
            repeatRoutine = null;
            if (isContinuous) repeatRoutine = StartCoroutine(OnMouseD());

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsMouseDown = false;
        }

        /// <summary>
        /// Presses first and checks IsMouseDown only after each wait, so a release mid-wait still
        /// lets that wait finish before the loop ends.
        /// </summary>
        public IEnumerator OnMouseD()
        {
            while (IsMouseDown)
            {
                OnPress();
                yield return new WaitForSeconds(InvokeEvery);
            }

        }
    }
}
