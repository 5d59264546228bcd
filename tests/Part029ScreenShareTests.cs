using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Screen sharing in a call (the monitors and the capture helper are Windows's: the test answers
/// for the monitor list and stops where the helper would start), the panel that shows a shared
/// screen, and the screenshot key.
/// </summary>
public class Part029ScreenShareTests
{
    [Fact]
    public void SharingAScreenTellsThePeersAndStopsWhereTheCaptureHelperStarts()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            // The feeds the settings found: a camera and the desktop's first screen.
            var feeds = host.Asset<Frontline.ScriptableData.Variables.ScriptableVariable<List<FeedItem>>>("allFeedItems");
            feeds.Value = new List<FeedItem> { new FeedItem { Name = "Camera", FeedType = FeedType.Camera }, new FeedItem { Name = "Screen 1", FeedType = FeedType.Desktop } };
            Assert.True(scene.Connect());
            scene.CreateMeetingButton.Click();
            Assert.True(Player.RunUntil(() => RemoteSupportManager.Instance != null && RemoteSupportManager.Instance.IsConnected, 3000));
            string room = scene.Connection.ActiveCallRoom.RoomIdentifier;
            var peer = new Part029MediaPeer(host, "peer-sid", "OnShareScreenStarted");
            peer.Manager.Socket.Emit("JoinRoom", room);
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(room).Count == 2, 3000));

            // The Windows scene's screen share manager; the monitor list is what Windows answers.
            var share = host.Add<ScreenShareManager>("Screen Share Manager", manager => manager.RenderCamer = new GameObject("Render Camera").AddComponent<Camera>());
            Player.Step();
            share.CancelInvoke();
            share.ActualScreens.Add(new ScreenShareManager.MonitorInfo { IsPrimary = true, Bounds = new ScreenShareManager.ScreenInfo { Width = 1920, Height = 1080 } });
            host.Errors.Clear();
            var dbgPrefab = TestHost.Get<Toggle>(Object.FindObjectOfType<RemoteSupportCallViewer>(), "chooseScreenButtonPrefab");

            // The second feed is the first monitor.
            share.StartScreenShare(1);
            Assert.Equal(0, share.WantedScreen);
            Assert.Equal((720, 405), (share.AnnotationRT.width, share.AnnotationRT.height));
            Assert.True(Player.RunUntil(() => peer.Received.Any(r => r.Event == "OnShareScreenStarted"), 3000));
            Assert.Equal(room, peer.Received.Single().Message.roomId);
            // The capture helper is Windows's: here it cannot be started.
            Assert.True(Player.RunUntil(() => host.Errors.Exists(error => error.Contains("screenShareService.exe")), 3000));
            // The call's screen picker lists the monitor.
            var picker = TestHost.Get<GameObject>(Object.FindObjectOfType<RemoteSupportCallViewer>(), "screensPanel");
            Assert.Contains(picker.GetComponentsInChildren<Toggle>(true), toggle => toggle.name == "Button Screen 1");

            Assert.True(ScreenShareManager.IsActiveScreenShare);
        }
    }

    [Fact]
    public void TheSharedScreenPanelStaysOpenWhileFramesComeAndClosesWithoutThem()
    {
        using (var host = new Part029Host(servers: false))
        {
            var panel = host.Add<ScreenShareXRViewer>("Screen Share Panel", viewer =>
            {
                viewer.UseMaterial = false;
                viewer.MinLastScreenShareThreshold = 1;
                viewer.RawImageRef = viewer.gameObject.AddComponent<RawImage>();
                viewer.AspectRatioFitterRef = viewer.gameObject.AddComponent<AspectRatioFitter>();
                viewer.AttachedToinitialPoint = new GameObject("Anchor").transform;
            });
            Player.Step();

            panel.SetActiveView(null);
            var frame = new Texture2D(160, 90);
            for (int i = 0; i < 30; i++)
            {
                panel.OnTextureUpdate(frame);
                Player.Step();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(panel.IsOpened);
            Assert.Equal(160f / 90f, panel.AspectRatioFitterRef.aspectRatio, 3);

            Assert.True(Player.RunUntil(() => !panel.IsOpened, 5000));
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void ThePKeySavesAScreenshotBesideTheApplication()
    {
        using (var host = new Part029Host(servers: false))
        {
            string dataPath = Player.DataPath;
            Player.DataPath = Path.Combine(host.DataFolder, "App", "Data");
            try
            {
                Directory.CreateDirectory(Player.DataPath);
                host.Add<ScreenshotTool>("Screenshot Tool");
                Player.Step();

                Player.PressKey(KeyCode.P);
                Player.Step();
                Player.ReleaseKey(KeyCode.P);
                Player.Step();
            }
            finally
            {
                Player.DataPath = dataPath;
            }

            string saved = Directory.GetFiles(Path.Combine(host.DataFolder, "App"), "Screenshot*.jpg").Single();
            Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(saved)));
            host.AssertNoErrors();
        }
    }
}
