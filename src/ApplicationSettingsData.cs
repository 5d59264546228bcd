/*
 * Stores settings for each user as a JSON file under Application.persistentDataPath. SaveSettings
 * uses reflection to find the private instance fields that hold a CategorySettingsData. It stores
 * each category's Serialize() string in a dictionary keyed by field name and writes that
 * dictionary as JSON. LoadSettings reads the same file, passes each matching entry to the
 * category's Deserialize, and then overwrites this object from the same text with JsonUtility.
 * InitListeners gives every category a lookup for InvokeSaveData, so a change in any category
 * rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.Runtime.SearchSettings;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Settings/Application Settings Data")]
[DefaultExecutionOrder(-500)]
public class ApplicationSettingsData : ScriptableObject
{
    [SerializeField] private string folderPath;

    [SerializeField] private ScriptableVariable<AppUser> activeUser;

    [SerializeField] private AudioVideoSettingsData audioVideoSettingsData;
    [SerializeField] private GeneralSettingsData generalSettingsData;
    [SerializeField] private AppearanceSettingsData appearanceSettingsData;
    [SerializeField] private CaptionsSettingsData captionsSettingsData;
    [SerializeField] private AccountSettingsData accountSettingsData;
    [SerializeField] private ThreeDSceneSettingsData threeDSceneSettingsData;
    [SerializeField] private SearchSettingsDataProfile searchSettingsDataProfile;

    private string GetFolderPath()
    {
        return Path.Combine(Application.persistentDataPath, folderPath);
    }

    private string GetSettingsPath()
    {
        // The file name is the user id with "Settings.conf" appended, so id "42" gives
        // "42Settings.conf". activeUser.Value must be set before any load or save, because reading
        // its id needs it.
        return Path.Combine(GetFolderPath(), activeUser.Value.id + "Settings.conf");
    }

    public void LoadSettings()
    {
        // If this user has no file yet, the method returns and every category keeps its current
        // values.
        if (!File.Exists(GetSettingsPath()))
        {
            return;
        }

        var jsonData = File.ReadAllText(GetSettingsPath());
        var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);

        // JSON text that is the literal null deserializes to a null dictionary, and loading stops
        // there.
        if (dict == null)
        {
            return;
        }

        // Categories are restored from the dictionary first; JsonUtility then overwrites this
        // object from the same JSON text.
        IterateOnFields(LoadField(dict));

        JsonUtility.FromJsonOverwrite(jsonData, this);
    }

    public void SaveSettings()
    {
        if (!Directory.Exists(GetFolderPath()))
        {
            Directory.CreateDirectory(GetFolderPath());
        }

        var dict = new Dictionary<string, string>();

        // Each category is stored under its field name. Renaming a category field means data saved
        // under the old name is no longer matched on load.
        IterateOnFields(this.SaveField(dict));

        var jsonData = JsonConvert.SerializeObject(dict);

        File.WriteAllText(GetSettingsPath(), jsonData);
    }

    private Action<FieldInfo, CategorySettingsData> LoadField(Dictionary<string, string> dict)
    {
        return (fieldInfo, categorySettingsData) =>
        {
            if (dict.TryGetValue(fieldInfo.Name, out var value))
            {
                categorySettingsData.Deserialize(value);
            }
        };
    }

    private Action<FieldInfo, CategorySettingsData> SaveField(Dictionary<string, string> dict)
    {
        return (fieldInfo, categorySettingsData) =>
        {
            dict[fieldInfo.Name] = categorySettingsData.Serialize();
        };
    }

    private void IterateOnFields(Action<FieldInfo, CategorySettingsData> action)
    {
        // Reflection returns the non-public instance fields of this type. Fields that are null or
        // that do not hold a CategorySettingsData fail the pattern match below and are skipped.
        var fields = GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

        foreach (var fieldInfo in fields)
        {
            if (fieldInfo.GetValue(this) is not CategorySettingsData data)
            {
                continue;
            }

            action.Invoke(fieldInfo, data);
        }
    }

    public void InitListeners()
    {
        IterateOnFields((_, categorySettingsData) =>
        {
            categorySettingsData.InitListeners(GetInvokeSaveData, this);
        });
    }

    /// <summary>
    /// Builds the closed generic InvokeSaveData&lt;type&gt; for a category's value type. If the
    /// method cannot be found, the ?. operator yields null.
    /// </summary>
    public MethodInfo GetInvokeSaveData(Type type)
    {
        return GetType().GetMethod(nameof(InvokeSaveData), BindingFlags.NonPublic | BindingFlags.Instance)
            ?.MakeGenericMethod(type);
    }

    /// <summary>
    /// The value is ignored; every call saves all categories, not only the one that changed.
    /// </summary>
    private void InvokeSaveData<T>(T value)
    {
        SaveSettings();
    }
}
