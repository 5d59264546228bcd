// Stand-in for MaterialUI's components the project uses (dropdown, input field with its validator,
// screen view, scaler) and their data (option data, icons, colours). They hold their values; the
// dropdown's Select and the screen view's Transition do what a user's pick and a screen change do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    /// <summary>An image for a dialog or an option: a sprite, or an icon of the icon font by name.</summary>
    public class ImageData
    {
        public Sprite sprite;
        public string iconName;

        public ImageData(Sprite sprite)
        {
            this.sprite = sprite;
        }

        public ImageData(string iconName)
        {
            this.iconName = iconName;
        }
    }

    /// <summary>The icons of the icon font that the project names.</summary>
    public enum MaterialIconEnum
    {
        HOURGLASS_EMPTY,
        ICON_FILE_DOWNLOAD,
        Map,
        logout_2,
    }

    public static class MaterialIconHelper
    {
        public static ImageData GetIcon(string iconName) => new ImageData(iconName);

        public static ImageData GetIcon(MaterialIconEnum icon) => new ImageData(icon.ToString());

        public static ImageData GetRandomIcon()
        {
            string[] names = Enum.GetNames(typeof(MaterialIconEnum));
            return new ImageData(names[UnityEngine.Random.Range(0, names.Length)]);
        }
    }

    public static class MaterialColor
    {
        public static Color teal500 => new Color32(0, 150, 136, 255);
    }

    /// <summary>MaterialUI's extension methods (none is called).</summary>
    public static class Extensions
    {
    }

    [Serializable]
    public class OptionData
    {
        public string text;
        public ImageData imageData;
        public Action onOptionSelected;

        public OptionData()
        {
        }

        public OptionData(string text, ImageData imageData = null, Action onOptionSelected = null)
        {
            this.text = text;
            this.imageData = imageData;
            this.onOptionSelected = onOptionSelected;
        }
    }

    [Serializable]
    public class OptionDataList
    {
        public List<OptionData> options = new List<OptionData>();
    }

    public class MaterialDropdown : MonoBehaviour
    {
        [SerializeField] private OptionDataList m_OptionDataList = new OptionDataList();
        [SerializeField] private int m_CurrentlySelected = -1;

        public OptionDataList optionDataList
        {
            get => m_OptionDataList;
            set => m_OptionDataList = value;
        }

        /// <summary>The index of the option shown as chosen (-1: none).</summary>
        public int currentlySelected
        {
            get => m_CurrentlySelected;
            set => m_CurrentlySelected = value;
        }

        public void AddData(OptionData data) => m_OptionDataList.options.Add(data);

        public void RemoveData(OptionData data) => m_OptionDataList.options.Remove(data);

        public void ClearData() => m_OptionDataList.options.Clear();

        /// <summary>The user picks the option at that index: it becomes the selected one and its action runs.</summary>
        public void Select(int index)
        {
            m_CurrentlySelected = index;
            m_OptionDataList.options[index].onOptionSelected?.Invoke();
        }
    }

    /// <summary>A check of a material input field's text (found on the field's object).</summary>
    public interface ITextValidator
    {
        void Init(MaterialInputField materialInputField);

        bool IsTextValid();
    }

    /// <summary>An input field with a validation text: its validator checks each new text, and the
    /// validation text shows while the text is not valid.</summary>
    public class MaterialInputField : MonoBehaviour
    {
        public InputField inputField;
        public Text validationText;

        private ITextValidator m_TextValidator;

        private void Start()
        {
            m_TextValidator = GetComponent<ITextValidator>();
            if (m_TextValidator == null || inputField == null)
            {
                return;
            }
            m_TextValidator.Init(this);
            inputField.onValueChanged.AddListener(_ => Validate());
        }

        private void Validate()
        {
            bool valid = m_TextValidator.IsTextValid();
            if (validationText != null)
            {
                validationText.gameObject.SetActive(!valid);
            }
        }
    }

    /// <summary>The screens are the view's children, in order: one shows at a time.</summary>
    public class ScreenView : MonoBehaviour
    {
        public int currentScreen;

        private void Start() => Transition(currentScreen);

        public void Transition(int screenIndex)
        {
            currentScreen = screenIndex;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == screenIndex);
            }
        }
    }

    public class MaterialUIScaler : MonoBehaviour
    {
        public enum ScalerMode
        {
            DoNothing,
            FollowScale,
        }

        public ScalerMode scalerMode;
        public float scaleModifier = 1f;
    }
}
