// Stand-in for Runtime Inspector & Hierarchy (RuntimeInspectorNamespace): the colour picker the
// scripts open, the null check they call, and the inspector button attribute. Nothing is drawn: the
// picker holds the colour and the callbacks, and a test acts as the user through PickColor, Submit
// and Cancel.
using System;
using UnityEngine;

namespace RuntimeInspectorNamespace
{
    [Flags]
    public enum ButtonVisibility
    {
        None = 0,
        InitializedObjects = 1,
        UninitializedObjects = 2,
    }

    /// <summary>Shows the method as a button in the runtime inspector.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class RuntimeInspectorButtonAttribute : Attribute
    {
        public string Label { get; }
        public bool IsInitializer { get; }
        public ButtonVisibility Visibility { get; }

        public RuntimeInspectorButtonAttribute(string label, bool isInitializer, ButtonVisibility visibility)
        {
            Label = label;
            IsInitializer = isInitializer;
            Visibility = visibility;
        }
    }

    public static class RuntimeInspectorUtils
    {
        /// <summary>True for null and for an engine object that was destroyed.</summary>
        public static bool IsNull(this object obj) => obj == null || obj is UnityEngine.Object unityObject && unityObject == null;
    }

    public class ColorPicker : MonoBehaviour
    {
        public delegate void OnColorChangedDelegate(Color32 color);

        private static ColorPicker s_Instance;

        private OnColorChangedDelegate m_OnColorChanged;
        private OnColorChangedDelegate m_OnSubmit;
        private OnColorChangedDelegate m_OnCancel;
        private Color32 m_InitialColor;

        /// <summary>The colour on the picker.</summary>
        public Color32 Color { get; private set; }

        public Canvas Canvas { get; private set; }

        public bool SupportsAlpha { get; private set; }

        public static ColorPicker Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject host = new GameObject("ColorPicker");
                    host.SetActive(false);
                    s_Instance = host.AddComponent<ColorPicker>();
                }
                return s_Instance;
            }
        }

        /// <summary>Opens the picker on the start colour; each change, the submit and the cancel call back.</summary>
        public void Show(OnColorChangedDelegate colorChangedCallback, Color startColor, Canvas canvas,
            OnColorChangedDelegate submitCallback = null, OnColorChangedDelegate cancelCallback = null, bool supportsAlpha = true)
        {
            m_OnColorChanged = colorChangedCallback;
            m_OnSubmit = submitCallback;
            m_OnCancel = cancelCallback;
            m_InitialColor = startColor;
            Color = startColor;
            Canvas = canvas;
            SupportsAlpha = supportsAlpha;
            gameObject.SetActive(true);
        }

        /// <summary>The user moves the picker to a colour.</summary>
        public void PickColor(Color32 color)
        {
            Color = color;
            m_OnColorChanged?.Invoke(color);
        }

        /// <summary>The user confirms the colour: submit is called and the picker closes.</summary>
        public void Submit()
        {
            m_OnSubmit?.Invoke(Color);
            Close();
        }

        /// <summary>The user cancels: cancel is called with the start colour and the picker closes.</summary>
        public void Cancel()
        {
            m_OnCancel?.Invoke(m_InitialColor);
            Close();
        }

        public void Close() => gameObject.SetActive(false);
    }
}
