/*
 * Turns the two hand toggles into one pointer-display flag for VirtualRoomsUIManager.
 */
using SELVEVIK.VirtualRooms;
using UnityEngine;
using UnityEngine.UI;

public class VirtualRoomVRUIHelper : MonoBehaviour
{
    [SerializeField]
    private Toggle rightHandToggle;

    [SerializeField]
    private Toggle leftHandToggle;

    private void Awake()
    {
        // Both listeners ignore the toggled value and re-read the two toggles.
        rightHandToggle.onValueChanged.AddListener((v) =>
        {
            OnTogglesChanged();
        });

        leftHandToggle.onValueChanged.AddListener((v) =>
        {
            OnTogglesChanged();
        });
    }

    private void OnTogglesChanged()
    {
        // Display is on if either hand is on; for example, right on and left off gives true.
        bool handState = rightHandToggle.isOn || leftHandToggle.isOn;
        if (VirtualRoomsUIManager.Instance)
        {
            VirtualRoomsUIManager.Instance.OnPointerDisplayClick(handState);
        }
    }
}
