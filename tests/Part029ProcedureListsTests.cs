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

    [Fact]
    public void InteractiveActionRowsSetABoolActionsValueAndRemovingOneRenumbersTheRest()
    {
        using (var host = new Part029Host(servers: false))
        {
            var holder = new GameObject("Interactive Actions", typeof(RectTransform));
            var list = host.Add<StepInteractiveIoList>("Step Interactive Actions", step =>
            {
                step.ListHolder = holder.transform;
                step.AllInteractiveIoItems = new List<StepInteractiveIoItem>();
                step.OnListChanged = new UnityEngine.Events.UnityEvent();
                step.OnItemRemoved = new UnityEngine.Events.UnityEvent();
            });
            var template = TestHost.Child("Action Row", holder.transform, false).AddComponent<StepInteractiveIoItem>();
            template.InteractiveIOName = TestHost.Child("Name", template.transform).AddComponent<Text>();
            template.ToggleParent = TestHost.Child("Toggle Holder", template.transform, false);
            template.InteractionToggle = TestHost.Child("Toggle", template.ToggleParent.transform).AddComponent<Toggle>();
            list.prefab = template.gameObject;
            var motor = new InteractiveIO { ActionName = "Start motor", InteractionValueType = InteractionValueTypeEnum.Number };
            var valve = new InteractiveIO { ActionName = "Open valve", InteractionValueType = InteractionValueTypeEnum.Bool, InteractionBoolValue = true };
            int removed = 0;
            list.OnItemRemoved.AddListener(() => removed++);

            list.CreateItem(motor);
            list.CreateItem(valve);
            StepInteractiveIoItem valveRow = list.AllInteractiveIoItems[1];
            // The row's toggle reports to the row, as the row's prefab wires it.
            valveRow.InteractionToggle.onValueChanged.AddListener(valveRow.OnToggleChange);
            Assert.Equal("Open valve", valveRow.InteractiveIOName.text);
            Assert.True(valveRow.ToggleParent.activeSelf && valveRow.InteractionToggle.isOn);
            Assert.False(list.AllInteractiveIoItems[0].ToggleParent.activeSelf);

            valveRow.InteractionToggle.isOn = false;
            Assert.False(valve.InteractionBoolValue);

            list.AllInteractiveIoItems[0].OnRemove();
            Assert.Equal((0, "Open valve", 1), (list.AllInteractiveIoItems.Single().ListId, list.AllInteractiveIoItems.Single().InteractiveIoRef.ActionName, removed));
        }
    }
}
