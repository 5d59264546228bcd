/*
 * Edits a text note scene object in a panel that is shown and hidden through its CanvasGroup. A
 * scriptable edit event opens the panel with a TextSceneObjectData and copies its text, alignment,
 * size and colors into the controls. The user changes them through the input field, a size slider
 * and text box kept in step, alignment toggles and a color picker. Done, Ctrl+Enter or submitting
 * non-empty text writes the values back, notifies the data object, raises a sync event, reselects
 * the object and hides the panel. Cancel hides the panel and calls OnReturn with false without
 * saving.
 */
using System.Globalization;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using MaterialUI;
using Microsoft.MixedReality.Toolkit.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    [RequireComponent(typeof(CanvasGroup))]
    public class TextAndDrawEditor : MonoBehaviour
    {
        [Header("UI")]
        #region UI
        
        [SerializeField] private FrontlineCustomImage noteBackgroundImage = null;
        
        [SerializeField] private TMPro.TMP_InputField textInputField = null;
        
        [SerializeField] private FrontlineButton doneButton = null;
        
        [SerializeField] private FrontlineButton cancelButton = null;

        [SerializeField] private FrontlineButton changeTextColorButton = null;

        [SerializeField] private FrontlineButton changeBackgroundColorButton = null;
        
        [SerializeField] private FrontlineCustomImage textButtonBackgroundImage = null;
        
        [SerializeField] private FrontlineIcon textButtonBackgroundIcon = null;
        
        [SerializeField] private FrontlineCustomImage backgroundButtonImage = null;
        
        [SerializeField] private FrontlineIcon backgroundButtonIcon = null;
        
        [SerializeField] private FrontlineInputField textSizeInputField = null;
        [SerializeField] private Slider textSizeSlider = null;
        
        [SerializeField] private RectTransform contentHolder = null;

        [SerializeField] private FrontlineButton alignLeftButton = null;
        [SerializeField] private FrontlineButton alignCenterButton = null;
        [SerializeField] private FrontlineButton alignRightButton = null;
        
        #endregion
        
        [Header("Events")]
        #region Events

        public System.Action<bool> OnReturn;

        #endregion

        [Header("Scriptable Events")]
        #region Scriptable Events
        
        [SerializeField] private ScriptableEventInvoker<bool> isMediaSelected;
        
        [SerializeField] private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;

        [SerializeField] private ScriptableEventListener<TextSceneObjectData> editTextSceneObjectEvent;
        
        
        #endregion

        [Header("Scriptable Variables")]
        #region Scriptable Variables

        [SerializeField] private ScriptableVariable<SceneObjectData> selectedSceneObject;

        #endregion

        /// <summary>
        /// Fetched in Awake; TogglePanel and Update both depend on it, and RequireComponent keeps
        /// the component present.
        /// </summary>
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Font size bounds shared by the slider, the text box parser and SetFontSize.
        /// </summary>
        private readonly int minTextSize = 1;
        private readonly int maxTextSize = 300;

        #region Properties

        /// <summary>
        /// The note being edited; OpenEdit sets it, and SaveData writes the edited values back into
        /// this same object.
        /// </summary>
        private TextSceneObjectData textSceneObjectData;

        #endregion
        

        private void Awake()
        {
            TryGetComponent(out canvasGroup);
            
            doneButton.clicked += OnDoneEditing;
            cancelButton.clicked += OnCancelEdit;
            
            changeTextColorButton.clicked += OnEditTextColorClicked;
            
            changeBackgroundColorButton.clicked += OnEditTextBackgroundColorClicked;
            
            // Each toggle acts only when turned on, so a toggle switching off as another is chosen
            // applies no alignment.
            alignLeftButton.onValueChanged += isOn => { if(isOn) SetTextAlignment(TextAlignmentOptions.TopLeft); };
            alignCenterButton.onValueChanged += isOn => { if (isOn) SetTextAlignment(TextAlignmentOptions.Top); };
            alignRightButton.onValueChanged += isOn => { if(isOn) SetTextAlignment(TextAlignmentOptions.TopRight); };

            textSizeInputField.onValueChanged += SetFontSize();
            SetTextSizeSlider();
            
            editTextSceneObjectEvent += OpenEdit;
            
            textInputField.onSubmit.AddListener(val => { OnInputFieldSubmit(); });
            SetMobileView();
            // Starts hidden; the panel becomes usable only once the edit event arrives.
            TogglePanel(false);
        }

        private void SetTextSizeSlider()
        {
            textSizeSlider.minValue = minTextSize;
            textSizeSlider.maxValue = maxTextSize;
            // Assigned before the listener is attached, so this first value does not run
            // OnSliderValueChanged.
            textSizeSlider.value = textInputField.textComponent.fontSize;
            textSizeSlider.onValueChanged.AddListener(OnSliderValueChanged);
        }

        private void SetTextAlignment(TextAlignmentOptions alignment)
        {
            textInputField.textComponent.alignment = alignment;
        }

        private void OnDestroy()
        {
            editTextSceneObjectEvent -= OpenEdit;
        }

        private void OnSliderValueChanged(float value)
        {
            // SetFontSize already updates the text box, so this second call finds the text
            // unchanged and writes nothing.
            SetFontSize(value);
            SetFontSizeInputFieldText(value);
        }

        private System.Action<string> SetFontSize()
        {
            return val =>
            {
                // Empty or non-numeric text leaves the size unchanged.
                if (string.IsNullOrEmpty(val))
                    return;
                if (int.TryParse(val, out int size))
                {
                    // Example: typing 500 gives size 300, and SetFontSize then rewrites the box to
                    // 300; typing 0 becomes 1.
                    size = Mathf.Clamp(size, minTextSize, maxTextSize);
                    SetFontSize(size);
                    // Setting the slider fires OnSliderValueChanged, which applies the same size
                    // again and finds the box text already matching.
                    textSizeSlider.value = size;
                }
            };
        }

        private void SetFontSize(float size)
        {
            size = Mathf.Clamp(size, minTextSize, maxTextSize);
            textInputField.textComponent.fontSize = size;
            textInputField.pointSize = size;
            SetFontSizeInputFieldText(size);
        }

        private void SetFontSizeInputFieldText(float size)
        {
            // Invariant culture keeps the dot as decimal separator on every locale; a value such
            // as 12.5 written here does not pass the whole-number parse of the box handler.
            string t = size.ToString(CultureInfo.InvariantCulture);
            // Writing only when the text differs stops the box's change handler from looping back
            // here endlessly.
            if(textSizeInputField.text != t)
                textSizeInputField.text = t;
        }

        private void Update()
        {
            // Ctrl+Enter saves and syncs the note only while the panel is shown for editing.
            if (canvasGroup.interactable && HotkeyManager.IsKeyDown(HotKey.Control) && HotkeyManager.IsKeyDown(HotKey.Enter))
            {
                OnDoneEditing();
            }

        }

        private void OnInputFieldSubmit()
        {
            // Submitting empty text neither saves nor closes the panel.
            if (string.IsNullOrEmpty(textInputField.text)) return;
            
            // Trailing whitespace and newlines are removed before saving.
            textInputField.text = textInputField.text.TrimEnd();
            OnDoneEditing();
        }

        private void OnEditTextColorClicked()
        {
            // Opens the shared color picker on the root canvas, starting at the current text
            // color; UpdateTextColor receives the picked color.
            RuntimeInspectorNamespace.ColorPicker.Instance.Show(UpdateTextColor,
                textInputField.textComponent.color, this.transform.GetRootCanvas());
        }

        private void OnEditTextBackgroundColorClicked()
        {
            RuntimeInspectorNamespace.ColorPicker.Instance.Show(UpdateBackgroundColor,
                noteBackgroundImage.color, this.transform.GetRootCanvas());
        }

        private void UpdateTextColor(Color32 color)
        {
            textInputField.textComponent.color = color;
            SetImageColor(textButtonBackgroundImage, textButtonBackgroundIcon, color);
        }

        private void UpdateBackgroundColor(Color32 color)
        {
            noteBackgroundImage.color = color;
            SetImageColor(backgroundButtonImage, backgroundButtonIcon, color);
        }


        private void SetImageColor(FrontlineCustomImage image, FrontlineIcon icon, Color color)
        {
            image.color = color;
            // Weighted brightness with channels from 0 to 1: white gives 1.0 and a dark icon,
            // while pure red gives 0.299 and a bright icon.
            float luminance = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b;
            icon.color = UIThemeManager.GetContentColor(luminance > 0.5f
                ? ContentColor.Dark
                : ContentColor.Bright);
        }

        private void OpenEdit(TextSceneObjectData textData)
        {
            // Clears the selection while editing; SaveData selects the note again when editing is
            // done.
            selectedSceneObject.Value = null;
            TogglePanel(true);
            textSceneObjectData = textData;
            // Runs after the data is assigned, because LoadData reads textSceneObjectData.
            LoadData();
        }

        private void OnDoneEditing()
        {
            SaveData();
            TogglePanel(false);
            isMediaSelected.Invoke(false);
        }

        private void LoadData()
        {
            textInputField.text = textSceneObjectData.Text;
            textInputField.textComponent.alignment = textSceneObjectData.textAlignment;
            SetFontSizeInputFieldText(textSceneObjectData.FontSize);
            // Colors go through the update methods so the color buttons and the contrast of their
            // icons match as well.
            UpdateBackgroundColor(textSceneObjectData.BackgroundColor);
            UpdateTextColor(textSceneObjectData.TextColor);
            UpdateAlignmentButtons();
        }

        private void UpdateAlignmentButtons()
        {
            // Set without notify, so restoring the toggles does not reapply the alignment through
            // the handlers added in Awake.
            alignLeftButton.SetIsOnWithoutNotify(textSceneObjectData.textAlignment == TextAlignmentOptions.TopLeft);
            alignCenterButton.SetIsOnWithoutNotify(textSceneObjectData.textAlignment == TextAlignmentOptions.Top);
            alignRightButton.SetIsOnWithoutNotify(textSceneObjectData.textAlignment == TextAlignmentOptions.TopRight);
        }

        private void SaveData()
        {
            textSceneObjectData.Text = textInputField.text;
            textSceneObjectData.TextColor = textInputField.textComponent.color;
            textSceneObjectData.BackgroundColor = noteBackgroundImage.color;
            textSceneObjectData.FontSize = textInputField.textComponent.fontSize;
            textSceneObjectData.textAlignment = textInputField.textComponent.alignment;
            // Tells the data object about its new values before the sync event sends it on.
            textSceneObjectData.OnDataReceived();
            syncLocalDataEvent.Invoke(textSceneObjectData);
            // Reselects the edited note, writing only when the variable holds a different object.
            if (selectedSceneObject.Value != textSceneObjectData)
                selectedSceneObject.Value = textSceneObjectData;
        }

        public void OnCancelEdit()
        {
            TogglePanel(false);
            OnReturn?.Invoke(false);
        }

        private void TogglePanel(bool state)
        {
            // Hidden through alpha and raycast blocking rather than deactivation, so the object
            // stays active, keeps listening for the edit event and keeps running Update.
            canvasGroup.alpha = state ? 1 : 0;
            canvasGroup.interactable = state;
            canvasGroup.blocksRaycasts = state;
        }

        private void SetMobileView()
        {
            // Only small mobile screens expand the content holder.
            if (!Static.ApplicationConfig.IsSmallMobile())
                return;
            MainSceneLayoutController.ExpandRectTransform(contentHolder);
        }
    }
}
