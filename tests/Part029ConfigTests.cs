using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using MaterialUI;
using SELVEVIK.Data.Users;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, the application's configuration: the build parameters the program ships as a
/// Resources asset, and the per-user settings file that ApplicationSettingsData saves on each
/// change and loads at sign-in.
/// </summary>
public class Part029ConfigTests
{
    [Fact]
    public void BuildParameters_TheVersionToastShowsTheShippedBuildsMajorVersion()
    {
        Player.Reset();
        var versionUi = new GameObject("Version").AddComponent<VersoinUi>();
        Player.Step();

        versionUi.ShowVer();

        Assert.StartsWith("Version: 25 (", ToastManager.LastToast.content);
    }

    /// <summary>
    /// The settings asset of a user: each category's variables are the project's variable assets
    /// of their types, as the asset references them.
    /// </summary>
    private static (ApplicationSettingsData settings, ScriptableFloatVariable uiScale, ScriptableIntVariable language) NewSettings(string userId)
    {
        var settings = Asset<ApplicationSettingsData>("Application Settings Data");
        var user = Asset<TestHost.UserVariable>();
        user.Value = new AppUser { id = userId };
        SetField(settings, "folderPath", "Settings");
        SetField(settings, "activeUser", user);
        Type[] types = typeof(ApplicationSettingsData).Assembly.GetTypes();
        foreach (FieldInfo categoryField in typeof(ApplicationSettingsData).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (!typeof(CategorySettingsData).IsAssignableFrom(categoryField.FieldType))
            {
                continue;
            }
            object category = Activator.CreateInstance(categoryField.FieldType);
            foreach (FieldInfo field in categoryField.FieldType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                Type assetType = types.First(type => !type.IsAbstract && field.FieldType.IsAssignableFrom(type) && typeof(ScriptableObject).IsAssignableFrom(type));
                field.SetValue(category, ScriptableObject.CreateInstance(assetType));
            }
            categoryField.SetValue(settings, category);
        }
        return (settings, Get<ScriptableFloatVariable>(settings.GetType().GetField("appearanceSettingsData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings), "uiScale"),
            Get<ScriptableIntVariable>(settings.GetType().GetField("captionsSettingsData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings), "selectedLanguage"));
    }

    [Fact]
    public void ApplicationSettingsData_AChangeIsSavedInTheUsersFileAndTheNextSignInLoadsIt()
    {
        Player.Reset();
        string data = FreshDataFolder();
        var (settings, uiScale, language) = NewSettings("u-ana");
        // The settings controller's Awake hands the settings their listeners.
        settings.InitListeners();

        uiScale.Value = 1.25f;
        language.Value = 3;

        string file = Path.Combine(data, "Settings", "u-anaSettings.conf");
        Assert.True(File.Exists(file));

        var (next, nextScale, nextLanguage) = NewSettings("u-ana");
        float heard = 0;
        nextScale.OnValueChanged += value => heard = value;
        // The login's end loads the user's settings.
        next.LoadSettings();

        Assert.Equal(1.25f, nextScale.Value);
        Assert.Equal(3, nextLanguage.Value);
        Assert.Equal(1.25f, heard);

        // A file without one category's entry still brings back the categories after it.
        var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
        saved.Remove("appearanceSettingsData");
        File.WriteAllText(file, saved.ToString());
        var (older, _, olderLanguage) = NewSettings("u-ana");
        older.LoadSettings();
        Assert.Equal(3, olderLanguage.Value);

        // Another user's sign-in finds no file of its own and keeps its values.
        var (other, otherScale, _) = NewSettings("u-ben");
        other.LoadSettings();
        Assert.Equal(0f, otherScale.Value);
    }
}
