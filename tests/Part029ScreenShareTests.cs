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
/// Screen sharing beside the start's share: the panel that shows a shared screen, and the
/// screenshot key.
/// </summary>
public class Part029ScreenShareTests
{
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
