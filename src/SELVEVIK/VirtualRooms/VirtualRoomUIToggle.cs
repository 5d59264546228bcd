/*
 * Wraps a UI Toggle so that an optional image is tinted onColor or offColor to match its state.
 * Each value change repaints the tint first and is then re-raised through OnToggleChanged.
 */
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.VirtualRooms
{
    public class VirtualRoomUIToggle : MonoBehaviour
    {
        public Toggle toggle;
        public Image toggleImage;
        public Color onColor = Color.white;
        public Color offColor = Color.grey;
        public UnityEventBool OnToggleChanged;

        private void Start()
        {
            toggle.onValueChanged.AddListener((v) => { updateImage(); OnToggleChanged?.Invoke(v); });
            updateImage();
        }

        public void updateImage()
        {
            if (toggleImage != null)
            {
                toggleImage.color = toggle.isOn ? onColor : offColor;
            }
        }

        /// <summary>
        /// Changes the state without firing onValueChanged, so neither listeners nor
        /// OnToggleChanged run; the tint is repainted by hand.
        /// </summary>
        public void SetWithoutNotify(bool val)
        {
            toggle.SetIsOnWithoutNotify(val);
            updateImage();
        }
    }
}
