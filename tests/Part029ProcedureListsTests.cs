using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The lists of a procedure step in the editor: its media (picked with the file picker and
/// uploaded), its connections and its interactive actions, each row editing what it shows.
/// </summary>
public class Part029ProcedureListsTests
{
    [Fact]
    public void AMediaFilePickedIsListedUploadedAndSavedWithItsFileId()
    {
        using (var host = new Part029Host())
        {
            host.SignIn("ana@acme.test");
            host.Add<UICoreIntegrationLayer>("UI Core Integration Layer");
            string picked = Path.Combine(host.DataFolder, "valve.jpg");
            File.WriteAllBytes(picked, new Texture2D(4, 4).EncodeToJPG());
            SFB.StandaloneFileBrowser.OpenPaths = new[] { picked };

            var row = Player.AsPrefab(new GameObject("Media Row", typeof(RectTransform))).AddComponent<StepMediaItem>();
            row.MediaName = TestHost.Child("Name", row.transform).AddComponent<Text>();
            int uploaded = 0;
            var list = host.Add<StepMediaList>("Step Media", media =>
            {
                media.prefab = row.gameObject;
                media.ListHolder = TestHost.Child("Rows", media.transform).transform;
            });

            try
            {
                list.SelectNewMediaItem();
            }
            finally
            {
                SFB.StandaloneFileBrowser.OpenPaths = null;
            }
            StepMediaItem item = list.AllMediaItems.Single();
            Assert.Equal("valve.jpg", item.MediaName.text);
            item.OnUploadComplete.AddListener(() => uploaded++);
            Assert.True(Player.RunUntil(() => uploaded == 1, 3000));

            FileSchema saved = list.GetStepMediaList().Single();
            Assert.False(string.IsNullOrEmpty(saved.FileId));
            Assert.NotNull(host.Backend.Store.Find("files", file => (string)file["FileId"] == saved.FileId));

            item.OnRemove();
            Assert.Empty(list.GetStepMediaList());
        }
    }

    [Fact]
    public void ConnectionRowsEditTheirConnectionAndRemovingOneRenumbersTheRest()
    {
        using (var host = new Part029Host(servers: false))
        {
            var holder = new GameObject("Connections", typeof(RectTransform));
            var list = host.Add<StepConnectionList>("Step Connections", null, holder.transform);
            var template = TestHost.Child("Connection Row", holder.transform, false).AddComponent<StepConnectionItem>();
            template.ConnectionName = TestHost.Child("Name", template.transform).AddComponent<InputField>();
            template.isDefault = TestHost.Child("Default", template.transform).AddComponent<Toggle>();
            template.StepConnectionList = list;
            list.prefab = template.gameObject;
            var first = new ConnectionData { ConnectionName = "Open valve", ConnectedTo = "node-2" };
            var second = new ConnectionData { ConnectionName = "Skip", ConnectedTo = "node-3", IsDefault = true };

            list.PopulateList(new List<ConnectionData> { first, second });
            foreach (StepConnectionItem row in list.AllConnectionsData)
            {
                // Each row's fields report their changes to the row, as the row's prefab wires them.
                row.ConnectionName.onValueChanged.AddListener(_ => row.OnDataChanged());
                row.isDefault.onValueChanged.AddListener(_ => row.OnDataChanged());
            }
            Assert.Equal("Open valve", first.ConnectionName);
            Assert.True(second.IsDefault);

            list.AllConnectionsData[0].ConnectionName.text = "Open the valve";
            list.AllConnectionsData[0].isDefault.isOn = true;
            Assert.Equal(("Open the valve", true), (first.ConnectionName, first.IsDefault));

            list.AllConnectionsData[0].OnRemove();
            StepConnectionItem left = list.AllConnectionsData.Single();
            Assert.Equal((0, "node-3"), (left.ListId, left.ThisConnectionData.ConnectedTo));
        }
    }
}
