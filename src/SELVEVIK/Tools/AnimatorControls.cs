/*
 * Sets Animator bool parameters from UI calls, by hash id or by name, and falls back to an
 * Animator on the same object when none is assigned. The toggle variant copies the sibling
 * Toggle's isOn into the named parameter. Names passed while the object is inactive are remembered
 * and applied again on every later enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Tools
{
    public class AnimatorControls : MonoBehaviour
    {
        public Animator AnimatorRef;
        private Toggle toggle;
        private List<string> needRefreshStates = new List<string>();

        /// <summary>
        /// Looked up lazily and cached, and expects a Toggle on this GameObject.
        /// </summary>
        private Toggle Toggle
        {
            get
            {
                if (toggle == null)
                {
                    toggle = GetComponent<Toggle>();
                }

                return toggle;
            }
        }

        void Start()
        {
            if (!AnimatorRef)
            {
                AnimatorRef = gameObject.GetComponent<Animator>();
            }
        }

        public void SetBoolStateTrue(int boolId)
        {
            AnimatorRef.SetBool(boolId, true);
        }

        public void SetBoolStateFalse(int boolId)
        {
            AnimatorRef.SetBool(boolId, false);
        }

        public void SetBoolStateTrue(string boolId)
        {
            AnimatorRef.SetBool(boolId, true);
        }

        public void SetBoolStateFalse(string boolId)
        {
            AnimatorRef.SetBool(boolId, false);
        }

        public void SetBoolStateToggle(string state)
        {
            // The value is still set right away; recording the name lets OnEnable set it again
            // once the object is active, and the same name can be recorded more than once.
            if (!gameObject.activeInHierarchy)
            {
                needRefreshStates.Add(state);
            }

            bool value = Toggle.isOn;
            AnimatorRef.SetBool(state, value);
        }

        void OnEnable()
        {
            // Calls made here run while the object is active, so they do not add to the list.
            foreach (var s in needRefreshStates)
            {
                SetBoolStateToggle(s);
            }
        }
    }
}
