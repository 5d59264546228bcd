using System.IO;
using Newtonsoft.Json.Linq;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

/// <summary>
/// Part 037's parts catalog: the published catalog a twin's parts list shows (names, catalog
/// numbers and groups from the backend stand-in, kept on the device for offline use).
/// </summary>
public class Part037PartsCatalogTests
{
    private static InteractableObject Part(string guid, string name, Transform parent = null)
    {
        var part = new GameObject(name).AddComponent<InteractableObject>();
        part.transform.SetParent(parent, false);
        part.ObjectData.GameobjectGUID = guid;
        part.ObjectData.Name = name;
        return part;
    }

    private static JObject Entry(string name, string number, bool spare, bool grouped) => new JObject
    {
        ["MetaData"] = new JObject { ["AssemblyName"] = name, ["CatalogID"] = number, ["IsItSparePart"] = spare },
        ["ViewData"] = new JObject { ["Visibility"] = 0, ["Collapsed"] = grouped }
    };

    /// <summary>
    /// The twin's loader fetches the published catalog before the scene loads; once the model is in,
    /// its parts take the catalog's names and numbers, a grouped assembly holds its parts, and the
    /// catalog is kept; offline, the kept catalog is used and the loading goes on.
    /// </summary>
    [Fact]
    public void ATwinsPublishedCatalogNamesAndGroupsItsParts_AndIsKeptForOfflineUse()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        var backend = StartBackend();
        WireGenericNetwork(backend, "u-ana");
        ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme", "Acme Field Service");
        backend.Store.Find("published", item => (string)item["ProcedureIdentifier"] == "i-twin")["CadData"] = new JObject
        {
            ["g-pump"] = Entry("Pump assembly", "P-100", false, true),
            ["g-seal"] = Entry("Shaft seal", "S-7", true, false)
        };
        try
        {
            bool fetched = false;
            PartsCatalogLists.GetAllLists("i-twin", () => fetched = true);
            Assert.True(Player.RunUntil(() => fetched, 600));
            SceneManager.LoadScene(Program.DigitalTwinViewerSceneName);
            Player.RunFrames(2);
            InteractableObject pump = Part("g-pump", "PUMP_01");
            InteractableObject seal = Part("g-seal", "SEAL_01", pump.transform);
            InteractableObject bolt = Part("g-bolt", "BOLT_01", seal.transform);
            var loader = new GameObject("Scene Objects Loader").AddComponent<SELVEVIK.SceneObjectsLoader>();
            bool listed = false;
            loader.StartCoroutine(PartsCatalogLists.SetAllLists("i-twin", pump.gameObject, loader, () => listed = true));
            Assert.True(Player.RunUntil(() => listed, 60));

            Assert.False(PartsCatalogLists.IsCADList);
            Assert.Equal(("Shaft seal", "S-7", true), (seal.ObjectData.Name, seal.ObjectData.Number, seal.ObjectData.IsSparePart));
            Assert.Equal("Pump assembly", pump.ObjectData.Name);
            Assert.Same(pump, seal.groupParent);
            Assert.Same(pump, bolt.groupParent);
            Assert.True(File.Exists(Path.Combine(Player.PersistentDataPath, "i-twin Data.json")));

            // Offline the next time: the kept catalog is used, and the twin's loading goes on.
            PartsCatalogLists.ClearListsFromMemory();
            backend.Dispose();
            fetched = false;
            PartsCatalogLists.GetAllLists("i-twin", () => fetched = true);
            Assert.True(Player.RunUntil(() => fetched, 600));
            Assert.Equal("Shaft seal", PartsCatalogLists.DataCollection["g-seal"].MetaData.AssemblyName);
            Assert.True(PartsCatalogLists.IsPartGrouped("g-pump"));
        }
        finally
        {
            backend.Dispose();
            UnwireGenericNetwork();
            PartsCatalogLists.ClearListsFromMemory();
        }
    }
}
