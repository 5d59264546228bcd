/*
 * Makes a toggle publish its swatch color as the active drawing color whenever it is switched on.
 * A toggle that starts on publishes its color in Awake.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace InnovationJam.UI.ScriptableData
{
    public class RemoteSupportDrawColorViewer : MonoBehaviour
    {
        [SerializeField] private FrontlineButton colorSelectButton = default;
        [SerializeField] private FrontlineCustomImage colorImage = default;

        [SerializeField] private ScriptableVariable<Color> activeDrawColor = default;

        private void Awake()
        {
            colorSelectButton.onValueChanged += OnColorSelected;
            if (colorSelectButton.isOn) {
                // This sets the starting color from a toggle that is on before any change event
                // fires.
                activeDrawColor.Value = colorImage.color;
            }
        }

        private void OnColorSelected(bool state)
        {
            if (state) {
                activeDrawColor.Value = colorImage.color;
            }
        }
    }
}
