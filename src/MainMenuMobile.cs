/*
 * Wires up the mobile main menu. The hotspots and operations toggles exclude each other, and the
 * procedures button turns both off and opens the procedures panel through DeviceUI. The button
 * images show the selection through alpha: with one toggle on, the other two images drop to 0.4,
 * and with nothing on all three return to 0.8.
 */
using SELVEVIK.RuntimeManagment.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuMobile : MonoBehaviour
{
    [SerializeField] private Toggle hotspotsBtn;
    [SerializeField] private Toggle operationsBtn;
    [SerializeField] private Button proceduresBtn;
    [SerializeField] private DeviceUI deviceUI;
    [SerializeField] private GameObject operationsContent;
    [SerializeField] private SELVEVIK.UI.LocationsManager locationsManager;

    private Image hotspotsBtnImage;
    private Image operationsBtnImage;
    private Image proceduresBtnImage;

    private float onAlpha = 0.8f;
    private float offAlpha = 0.4f;

    private void Awake()
    {
        hotspotsBtn.onValueChanged.AddListener(OnHotspotsChanged);
        operationsBtn.onValueChanged.AddListener(OnOperationsChanged);
        proceduresBtn.onClick.AddListener(OnProceduresClicked);

        hotspotsBtn.TryGetComponent<Image>(out hotspotsBtnImage);
        operationsBtn.TryGetComponent<Image>(out operationsBtnImage);
        proceduresBtn.TryGetComponent<Image>(out proceduresBtnImage);
    }

    private void OnProceduresClicked()
    {
        hotspotsBtn.isOn = false;
        operationsBtn.isOn = false;

        deviceUI.ToggleProceduresPanel(true);

        // Covers the case where both toggles were already off and so no change handler ran.
        UnsetButtonColorsAll();
    }

    private void OnOperationsChanged(bool state)
    {
        operationsContent.SetActive(state);
        if (state)
        {
            // Turning hotspots off first fires OnHotspotsChanged(false), which resets all alphas,
            // so the dimming below must come after it to stick.
            hotspotsBtn.isOn = false;
            SetButtonColors(hotspotsBtnImage);
            SetButtonColors(proceduresBtnImage);
        }
        else
        {
            UnsetButtonColorsAll();
        }
    }

    private void OnHotspotsChanged(bool state)
    {
        locationsManager.ToggleHotSpotsState(state);

        if (state)
        {
            operationsBtn.isOn = false;
            SetButtonColors(operationsBtnImage);
            SetButtonColors(proceduresBtnImage);
        }
        else
        {
            UnsetButtonColorsAll();
        }
    }

    /// <summary>
    /// state defaults to false, so a bare call dims the image to offAlpha; only the alpha changes.
    /// </summary>
    private void SetButtonColors(Image image, bool state = false)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, state ? onAlpha : offAlpha);
    }

    private void UnsetButtonColorsAll()
    {
        SetButtonColors(operationsBtnImage, true);
        SetButtonColors(proceduresBtnImage, true);
        SetButtonColors(hotspotsBtnImage, true);
    }
}
