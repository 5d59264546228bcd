/*
 * Builds the shared list of video feed choices: a "None" entry, one entry per webcam and one per
 * screen from ScreenShareManager. It keeps the selected camera device pointing at a valid camera
 * entry. Awake resets both variables, connects a validator to the selection and builds the list.
 * Update rebuilds the list whenever its length no longer matches the expected device count.
 * DeviceId numbering is 0 for None, 1 to N for N webcams, and N+1 onward for screens.
 */
using System.Linq;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using System.Collections.Generic;
using System;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Tools;

public class SettingsAudioVideoContentController : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<List<FeedItem>> allFeedItems;
    [SerializeField] private ScriptableVariable<FeedItem> selectedCameraDevice;

    private void Awake()
    {
        allFeedItems.Value = new List<FeedItem>();
        // The selection is cleared without notification. Because it starts as null,
        // HandleSelectedDevice later chooses the first camera.
        selectedCameraDevice.SetWithoutNotify(null);

        // If a selection is not contained in the current list, a valid camera is chosen again.
        selectedCameraDevice.Connect(this, ValidateSelectedDevice);

        FeedItemsListPopulate();
    }

    private void ValidateSelectedDevice(FeedItem item)
    {
        if(item != null && !allFeedItems.Value.Contains(item))
        {
            HandleSelectedDevice();
        }
    }

    private void Update()
    {
        if (IsFeedItemsNeedRefresh())
        {
            FeedItemsListPopulate();
        }
    }

    private bool IsFeedItemsNeedRefresh()
    {
        // While no ScreenShareManager exists, Update never rebuilds the list; the build from Awake
        // stays in place.
        if (ScreenShareManager.Instance == null)
        {
            return false;
        }
        // An empty list is always rebuilt.
        if (allFeedItems.Value.Count == 0)
        {
            return true;
        }

        var current = allFeedItems.Value.Count;
        // The expected count is webcams plus screens plus one for None; for example, 2 webcams and
        // 1 screen give 4 entries.
        var needed = WebCamTexture.devices.Length + ScreenShareManager.Instance.ActualScreens.Count + 1;

        return current != needed;
    }

    private void FeedItemsListPopulate()
    {
        // The same list instance is cleared and refilled. A single Notify at the end means
        // listeners see only the rebuilt list.
        allFeedItems.Value.Clear();

        AddNoneOption();
        AddWebcamOptions();
        AddScreenShareOptions();
        HandleSelectedDevice();

        allFeedItems.Notify();
    }

    private void HandleSelectedDevice()
    {
        var cameraElementsCount = allFeedItems.Value.Count(item => item.FeedType == FeedType.Camera);

        FeedItem selected = selectedCameraDevice.Value;

        // The selection is kept when its DeviceId is between 1 and the camera count. For example,
        // with 2 cameras, a selection with id 3 (the first screen) is replaced.
        if (selected != null && selected.DeviceId > 0 && selectedCameraDevice.Value.DeviceId <= cameraElementsCount)
        {
            return;
        }

        // The replacement is the first camera entry, or null if there are no webcams.
        selectedCameraDevice.Value = allFeedItems.Value.FirstOrDefault(item => item.FeedType == FeedType.Camera);
    }



    private void AddNoneOption()
    {
        allFeedItems.Value.Add(new FeedItem
        {
            Name = "None",
            FeedType = FeedType.None,
            DeviceId = 0
        });
    }

    private void AddWebcamOptions()
    {
        // Each webcam's DeviceId is its index in WebCamTexture.devices plus one, so the first
        // camera gets 1.
        WebCamTexture.devices.ForEach(AddWebcamDevice(WebCamTexture.devices));
    }

    private void AddScreenShareOptions()
    {
        // Screen entries are added through ExecuteByCondition, with ScreenShareManager.Instance as
        // the condition.
        SELVEVIK.Tools.Functions.instance.ExecuteByCondition
            (
                condition: () => ScreenShareManager.Instance,
                action: () =>
                {
                    // Screen ids start after the webcams; with 2 webcams, "Screen 1" gets DeviceId
                    // 3.
                    var startIndex = WebCamTexture.devices.Length;

                    var screens = ScreenShareManager.Instance.ActualScreens;

                    screens.ForEach(AddScreenShareDevice(screens, startIndex));
                },
                frameDurationSec: -1
            );
    }

    private Action<WebCamDevice> AddWebcamDevice(WebCamDevice[] devices)
    {
        return (device) =>
        {
            Debug.Log($"add device {device.name}");
            allFeedItems.Value.Add(new FeedItem
            {
                Name = device.name,
                FeedType = FeedType.Camera,
                DeviceId = Array.IndexOf(devices, device) + 1,
            });
        };
    }

    private Action<ScreenShareManager.MonitorInfo> AddScreenShareDevice(List<ScreenShareManager.MonitorInfo> screens, int startIndex)
    {
        return (screen) =>
        {
            var id = screens.IndexOf(screen) + 1;
            Debug.Log($"add screen {id}");
            allFeedItems.Value.Add(new FeedItem
            {
                Name = $"Screen {id}",
                FeedType = FeedType.Desktop,
                DeviceId = startIndex + id,
            });
        };
    }

}
