using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using SceneCamera = SELVEVIK.RuntimeManagment.camera;

/// <summary>
/// The application's settings: what the settings panel sets is applied to the scene's cameras and
/// kept in the player preferences for the next run, and the account settings open in the browser.
/// </summary>
public class Part029SettingsTests
{
    [Fact]
    public void SettingsApplyToTheCamerasAreKeptForTheNextRunAndTheAccountSettingsOpenWithTheSession()
    {
        using (var host = new Part029Host(servers: false))
        {
            ApplicationConfig.ActiveDomain = "acme";
            ApplicationConfig.ApplicationToken = "session-1";
            var settings = host.Add<SettingsController>("Settings Controller");
            var sceneCamera = TestHost.Child("Scene Camera", null, false).AddComponent<SceneCamera>();
            host.Asset<ScriptableVariable<List<SceneCamera>>>("camerasList").Value = new List<SceneCamera> { sceneCamera };
            host.Asset<ScriptableVariable<string>>("applicationServerEndpoint").Value = "https://api.teldazo.example";
            host.Asset<ScriptableVariable<float>>("maximumUiScale").Value = 1.5f;
            host.Asset<ScriptableVariable<float>>("minimumUiScale").Value = 0.5f;

            // The panel's sliders and choices.
            host.Asset<ScriptableVariable<float>>("zoomSensitivity").Value = 0.01f;
            host.Asset<ScriptableVariable<float>>("rotationSensitivity").Value = 1f;
            host.Asset<ScriptableVariable<float>>("uiScale").Value = 3f;
            host.Asset<ScriptableVariable<ScriptableQualityEnumVariable.Quality>>("currentQuality").Value = ScriptableQualityEnumVariable.Quality.MEDIUM;
            Assert.Equal(10f, sceneCamera.turnspeed, 3);
            Assert.Equal(1.5f, PlayerPrefs.GetFloat("UIScale"));
            Assert.Equal((1, 0), (PlayerPrefs.GetInt("AO"), PlayerPrefs.GetInt("SSR")));

            ((Frontline.ScriptableData.Events.ScriptableEvent)host.Assets["onManageAccountClicked"]).Event();
            Assert.Equal($"https://acme.teldazo.example/account-settings?deviceId_v2={ApplicationConfig.DeviceID}&token=session-1", Player.OpenedURLs[Player.OpenedURLs.Count - 1]);

            // The application quits; the next run reads them back.
            Application.Quit();
            Player.Reset();
            Player.PersistentDataPath = host.DataFolder;
            host.Assets.Clear();
            host.Add<SettingsController>("Settings Controller");
            Assert.Equal(0.05f, host.Asset<ScriptableVariable<float>>("zoomSensitivity").Value);
            Assert.Equal(1f, host.Asset<ScriptableVariable<float>>("rotationSensitivity").Value);
            Assert.Equal(ScriptableQualityEnumVariable.Quality.MEDIUM, host.Asset<ScriptableVariable<ScriptableQualityEnumVariable.Quality>>("currentQuality").Value);
        }
    }

    [Fact]
    public void TheWindowOpensAtItsSavedSizeF11TogglesFullScreenAndQuittingKeepsTheSize()
    {
        using (var host = new Part029Host(servers: false))
        {
            Player.SetScreen(1280, 720);
            PlayerPrefs.SetInt("ResolutionWidth", 1024);
            PlayerPrefs.SetInt("ResolutionHeight", 700);
            host.Add<ResolutionController>("Resolution Controller");
            Player.RunFrames(3);
            Assert.Equal((1024, 700, false), (Screen.width, Screen.height, Screen.fullScreen));

            Player.PressKey(KeyCode.F11);
            Player.Step();
            Player.ReleaseKey(KeyCode.F11);
            Assert.True(Screen.fullScreen);
            Assert.Equal("Press F11 to exit full screen", MaterialUI.ToastManager.LastToast.content);

            Player.PressKey(KeyCode.LeftAlt);
            Player.PressKey(KeyCode.Return);
            Player.Step();
            Player.ReleaseKey(KeyCode.Return);
            Player.ReleaseKey(KeyCode.LeftAlt);
            // Back to the size the window had when the controller woke.
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));

            Application.Quit();
            Player.Run();
            Assert.Equal((1280, 720), (PlayerPrefs.GetInt("ResolutionWidth"), PlayerPrefs.GetInt("ResolutionHeight")));
        }
    }

    [Fact]
    public void TheSettingsPanelOpensOnGeneralSwitchesPagesAndTheGeneralPageTogglesUnpublishedItemsAndClearsTheCache()
    {
        using (var host = new Part029Host(servers: false))
        {
            host.Theme();
            host.Asset<ScriptableVariable<bool>>("supportViewUnpublishedItems");
            var root = new GameObject("Settings", typeof(RectTransform));
            var categories = new Dictionary<string, SettingsCategory>();
            SettingsCategory Category<T>(string name, System.Action<T> wire = null) where T : SettingsCategory
            {
                var page = host.Add<T>(name, category =>
                {
                    TestHost.SetField(category, "categoryPanel", TestHost.Child("Page", category.transform, false));
                    wire?.Invoke(category);
                }, root.transform);
                categories[name] = page;
                return page;
            }
            FrontlineButton Button(Transform parent, string name) => TestHost.Child(name, parent).AddComponent<FrontlineButton>();
            Category<SettingsGeneralContentViewer>("general", general =>
            {
                var unpublished = Button(general.transform, "Unpublished");
                unpublished.isToggle = true;
                TestHost.SetField(general, "showUnpublishedItemsButton", unpublished);
                TestHost.SetField(general, "clearCacheButton", Button(general.transform, "Clear Cache"));
                TestHost.SetField(general, "versionText", TestHost.Child("Version", general.transform).AddComponent<FrontlineText>());
                host.Asset<ScriptableVariable<bool>>("supportViewUnpublishedItems").Value = true;
            });
            foreach (string name in new[] { "threeD", "appearance", "devices", "captions", "account", "immersiveRoom" })
            {
                Category<SettingsCategory>(name);
            }
            var panel = host.Add<SettingsPanelViewer>("Settings Panel", viewer =>
            {
                var group = viewer.gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
                TestHost.SetField(viewer, "categoriesToggleGroup", group);
                foreach (var category in categories)
                {
                    var categoryButton = Button(viewer.transform, category.Key);
                    categoryButton.isToggle = true;
                    categoryButton.group = group;
                    TestHost.SetField(viewer, category.Key + "Button", categoryButton);
                    TestHost.SetField(viewer, category.Key + "Category", category.Value);
                }
                foreach (string button in new[] { "closeButton", "panelBackground", "reportAnIssueButton", "returnButton" })
                {
                    var made = Button(viewer.transform, button);
                    made.textRef = TestHost.Child("Text", made.transform).AddComponent<FrontlineText>();
                    TestHost.SetField(viewer, button, made);
                }
                TestHost.SetField(viewer, "categoriesLayoutElement", TestHost.Child("Categories", viewer.transform).AddComponent<UnityEngine.UI.LayoutElement>());
                TestHost.SetField(viewer, "contentLayoutElement", TestHost.Child("Content", viewer.transform).AddComponent<UnityEngine.UI.LayoutElement>());
                TestHost.SetField(viewer, "contentVerticalLayoutGroup", TestHost.Child("Content Group", viewer.transform).AddComponent<UnityEngine.UI.VerticalLayoutGroup>());
                foreach (string holder in new[] { "settingsHolder", "settingsPanel", "settingsTitle" })
                {
                    TestHost.SetField(viewer, holder, TestHost.Child(holder, viewer.transform));
                }
                TestHost.SetField(viewer, "returnButtonTitleText", TestHost.Child("Return Title", viewer.transform).AddComponent<FrontlineText>());
            });
            Player.RunFrames(2);
            var open = host.Asset<ScriptableVariable<bool>>("isSettingsPanelOpen");
            GameObject Page(string name) => TestHost.Get<GameObject>(categories[name], "categoryPanel");

            open.Value = true;
            Assert.True(TestHost.Get<GameObject>(panel, "settingsHolder").activeSelf);
            Assert.True(Page("general").activeSelf);

            TestHost.Get<FrontlineButton>(panel, "threeDButton").Click();
            Assert.True(Page("threeD").activeSelf);
            Assert.False(Page("general").activeSelf);

            TestHost.Get<FrontlineButton>(panel, "generalButton").Click();
            var general = categories["general"];
            TestHost.Get<FrontlineButton>(general, "showUnpublishedItemsButton").Click();
            Assert.True(host.Asset<ScriptableVariable<bool>>("viewUnpublishedData").Value);
            int cleared = 0;
            ((Frontline.ScriptableData.Events.ScriptableEvent)host.Assets["onClearCacheEvent"]).Event += () => cleared++;
            TestHost.Get<FrontlineButton>(general, "clearCacheButton").Click();
            Assert.Equal(1, cleared);

            TestHost.Get<FrontlineButton>(panel, "closeButton").Click();
            Assert.False(open.Value);
            Assert.False(TestHost.Get<GameObject>(panel, "settingsHolder").activeSelf);
        }
    }
}
