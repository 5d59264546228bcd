/*
 * Each time this page opens, broadcasts top bar settings titled Immersive Rooms with the pin,
 * device info, user icon and back controls shown, where back goes to the previous page. Flags not
 * set here keep the defaults of XRTopBarData.
 */
#nullable enable
using Frontline.ScriptableData.Events;
using Frontline.PagesSystem;
using UnityEngine;


public class XRImmersiveRoomsPageViewer : MonoBehaviour
{
    [SerializeField]
    private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent = null!;
    
    private void Awake()
    {
        GetComponent<PageVisibilityViewer>().PageOpenedEvent += OnPageOpened;
    }
    
    private void OnPageOpened()
    {
        DrawTopBar();
    }

    private void DrawTopBar()
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData
        {
            Title = "Immersive Rooms",
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowBack = true,
            OnReturnClicked = () => PagesService.GoBack()
        });
    }
}
