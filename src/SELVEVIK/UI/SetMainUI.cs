/*
 * Switches the screen between three modes: the Fusion UI, the model editor UI, or the interaction
 * editor, showing one and hiding the others. Start chooses the mode from two application config
 * flags, and the interaction edit flag is checked last, so it wins when both are set. An event
 * listener subscribed in Start, and removed in OnDestroy, flips between the interaction editor and
 * Fusion and writes the result back to the config flag.
 */
using System;
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace SELVEVIK.UI
{
    public class SetMainUI : MonoBehaviour
    {
        public CanvasGroup FusionUI;
        public CanvasGroup ModelEditorUI;
        public CustomInteractionEditor InteractionEditorUI;
        [SerializeField] ScriptableEventListener openAnimationBuilderEvent;

        [Serializable]
        public enum UIMode
        {
            Fusion, Editor, InteractionEditor
        }

        /// <summary>
        /// Starts as Fusion, the enum's zero value; Start changes it only through SetUI, and only
        /// when a config flag is set.
        /// </summary>
        private UIMode currentMode;

        private void Start()
        {
            if (Static.ApplicationConfig.modelEditMode)
            {
                SetUI(UIMode.Editor);
            }

            if (Static.ApplicationConfig.interactionEditMode)
            {
                SetUI(UIMode.InteractionEditor);
            }
            
            openAnimationBuilderEvent += ToggleInteractionEditTmp;
        }

        private void OnDestroy()
        {
            openAnimationBuilderEvent -= ToggleInteractionEditTmp;
        }

        public void ToggleUI()
        {
            // Editor and Fusion swap with each other, InteractionEditor applies itself again, and
            // any other value throws.
            switch (currentMode)
            {
                case UIMode.Editor:
                    SetUI(UIMode.Fusion);
                    break;
                case UIMode.Fusion:
                    SetUI(UIMode.Editor);
                    break;
                case UIMode.InteractionEditor:
                    SetUI(UIMode.InteractionEditor);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void SetUI(string UIMode)
        {
            // The match ignores case and also accepts numeric strings; for example, "editor" and
            // "1" both give Editor.
            if (Enum.TryParse(UIMode, true, out UIMode mode))
            {
                SetUI(mode);
            }
            else
            {
                Debug.LogError(UIMode + " is can't be parsed");
            }
        }
        
        public void SetUI(UIMode uiMode)
        {
            currentMode = uiMode;
            switch (uiMode)
            {
                case UIMode.Fusion:
                    SetCanvasGroup(FusionUI, true);
                    // ModelEditorUI may be unassigned in this mode and in InteractionEditor, but
                    // the Editor case below uses it without a check.
                    if (ModelEditorUI != null) SetCanvasGroup(ModelEditorUI, false);
                    InteractionEditorUI.Show(false);
                    break;
                case UIMode.Editor:
                    SetCanvasGroup(FusionUI, false);
                    SetCanvasGroup(ModelEditorUI,true);
                    InteractionEditorUI.Show(false);
                    break;
                case UIMode.InteractionEditor:
                    // The model editor group is hidden here too.
                    SetCanvasGroup(FusionUI, false);
                    if (ModelEditorUI != null) SetCanvasGroup(ModelEditorUI, false);
                    InteractionEditorUI.Show(true);   
                    break;
            }
        }

        public void ToggleInteractionEditTmp()
        {
            // From the interaction editor this goes to Fusion and clears the flag; from any other
            // mode it opens the interaction editor and sets the flag.
            var isOpen = currentMode == UIMode.InteractionEditor;
            SetUI(!isOpen ? UIMode.InteractionEditor : UIMode.Fusion);
            Static.ApplicationConfig.interactionEditMode = !isOpen;
        }

        private void SetCanvasGroup(CanvasGroup canvasGroup, bool state)
        {
            // Alpha 0 hides the group, and turning off interactable and blocksRaycasts stops input
            // reaching it, while the GameObject stays active.
            canvasGroup.alpha = state ? 1 : 0;
            canvasGroup.interactable = state;
            canvasGroup.blocksRaycasts = state;
        }
    }
}
