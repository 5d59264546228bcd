using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

/// <summary>
/// The program's start: sets the engine stand-in going, registers the scenes the code loads (build
/// index = order of registration), creates the first scene's objects from the project's own classes
/// and runs the player loop until the program quits, or until the frame bound given with
/// <c>--frames N</c> is reached.
/// </summary>
public static partial class Program
{
    public const string LoginSceneName = "Login";
    public const string ThreeDSceneName = "ThreeDScene";
    public const string ImmersiveRoomSceneName = "ImmersiveRoom";
    public const string DigitalTwinViewerSceneName = "DigitalTwinViewerScene";

    public static int Main(string[] args)
    {
        int frames = -1;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--frames")
            {
                frames = int.Parse(args[i + 1]);
            }
        }

        // The internet check pings a public address; here it pings this machine.
        if (Environment.GetEnvironmentVariable("FRONTLINE_PING_HOST") == null)
        {
            Environment.SetEnvironmentVariable("FRONTLINE_PING_HOST", "127.0.0.1");
        }

        // The call's media socket is the socket stand-in's.
        if (Environment.GetEnvironmentVariable("FRONTLINE_MEDIA_SOCKET_URL") == null)
        {
            Environment.SetEnvironmentVariable("FRONTLINE_MEDIA_SOCKET_URL", "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("FRONTLINE_SOCKET_PORT") ?? "5100") + "/socket.io/");
        }

        // The cloud speech service's stand-in is the backend's (TextToSpeechRoutes).
        if (Environment.GetEnvironmentVariable("FRONTLINE_TTS_URL") == null)
        {
            Environment.SetEnvironmentVariable("FRONTLINE_TTS_URL", Environment.GetEnvironmentVariable(BackendUrlSetting)
                ?? "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("FRONTLINE_BACKEND_PORT") ?? "5200"));
        }

        Player.Reset();
        RegisterScenes();
        SceneManager.LoadScene(LoginSceneName);
        int ran = Player.Run(frames);
        Debug.Log($"The player ran {ran} frames.");
        return 0;
    }

    /// <summary>
    /// The scenes in build order, as the code loads them: 0 login, 1 main menu, 2 the 3D scene (a 3D
    /// procedure, the editor's preview), 3 the immersive room, 4 the digital twin (the twin creation
    /// loads index 4); the procedure editor by name only. The twin loading loads the twin by name, as
    /// an asset bundle's scene, outside the build list (build index -1).
    /// </summary>
    public static void RegisterScenes()
    {
        Player.RegisterScene(LoginSceneName, BuildLoginScene);
        Player.RegisterScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName, BuildMainMenuScene);
        Player.RegisterScene(ThreeDSceneName, BuildThreeDScene);
        Player.RegisterScene(ImmersiveRoomSceneName, BuildImmersiveRoomScene);
        Player.RegisterScene(DigitalTwinViewerSceneName, BuildDigitalTwinViewerScene);
        Player.RegisterScene(SELVEVIK.Static.ApplicationConfig.EditorSceneName, BuildEditorScene);
        Player.RegisterSceneOutsideBuild(DigitalTwinViewerSceneName, BuildDigitalTwinViewerScene);
    }

    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>Sets a serialized field as the scene file would.</summary>
    private static void Wire(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                AsToggle(field, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    #region Assets

    /// <summary>The project's assets the scenes name (variables, events, services, pages), by name and kind.</summary>
    private static readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();

    /// <summary>The assets that ship in Resources, by the name their fields give them.</summary>
    private static Dictionary<string, List<ScriptableObject>> shipped;

    private static Dictionary<Type, Type> concreteTypes;

    static Program()
    {
        Player.Resetting += () =>
        {
            assets.Clear();
            shipped = null;
        };
    }

    /// <summary>
    /// The asset a scene names by <paramref name="name"/> (a field's name or the asset's own): the one
    /// that ships in Resources under that name, else one made the first time and shared after, as
    /// every scene's reference to one asset file is the same object.
    /// </summary>
    public static T Asset<T>(string name) where T : ScriptableObject => (T)Asset(typeof(T), name);

    private static ScriptableObject Asset(Type type, string name)
    {
        string key = Key(name) + "|" + Kind(type);
        if (assets.TryGetValue(key, out ScriptableObject asset) && asset != null)
        {
            return asset;
        }
        shipped ??= Resources.LoadAll<ScriptableObject>("").GroupBy(found => Key(found.name)).ToDictionary(group => group.Key, group => group.ToList());
        asset = shipped.TryGetValue(Key(name), out List<ScriptableObject> found) ? found.FirstOrDefault(type.IsInstanceOfType) : null;
        if (asset != null)
        {
            assets[key] = asset;
            Assets(asset);
            return asset;
        }
        return Player.LoadAsset(Concrete(type), made =>
        {
            made.name = Regex.Replace(char.ToUpperInvariant(name[0]) + name.Substring(1), "(?<=[a-z0-9])(?=[A-Z])", " ");
            assets[key] = made;
            Assets(made);
        });
    }

    /// <summary>Sets the scriptable fields still empty (variables, events, services, pages) to the assets of their names.</summary>
    private static void Assets(object target)
    {
        foreach (FieldInfo field in Serialized(target.GetType()))
        {
            Type type = field.FieldType;
            FieldInfo inner = type.Namespace == "Frontline.ScriptableData.Events" && !typeof(Object).IsAssignableFrom(type)
                ? type.GetField("_event", BindingFlags.Instance | BindingFlags.NonPublic)
                : null;
            if (inner != null)
            {
                object wrapper = field.GetValue(target) ?? Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { null }, null);
                if (inner.GetValue(wrapper) as Object == null)
                {
                    inner.SetValue(wrapper, Asset(inner.FieldType, field.Name));
                }
                field.SetValue(target, wrapper);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && field.GetValue(target) as Object == null)
            {
                field.SetValue(target, Asset(type, field.Name));
            }
        }
    }

    /// <summary>"isProcedureOpen", "Is Procedure Open Variable" and "IsProcedureOpen" name one asset.</summary>
    private static string Key(string name)
    {
        string key = name.Replace(" ", "").Replace("_", "").ToLowerInvariant();
        return key.EndsWith("variable") && key.Length > 8 ? key.Substring(0, key.Length - 8) : key;
    }

    /// <summary>What an asset holds: a variable's value type, an event's arguments, else its class.</summary>
    private static string Kind(Type type)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(ScriptableVariable<>) || t.Name.StartsWith("ScriptableEvent`")))
            {
                return t.GetGenericTypeDefinition().Name + string.Join(",", t.GetGenericArguments().Select(a => a.FullName));
            }
        }
        return typeof(Frontline.ScriptableData.Events.ScriptableEvent).IsAssignableFrom(type) ? "ScriptableEvent" : type.FullName;
    }

    /// <summary>The project's own class of an asset the field names by its abstract or generic base.</summary>
    private static Type Concrete(Type type)
    {
        concreteTypes ??= typeof(Program).Assembly.GetTypes()
            .Where(t => typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
            .SelectMany(t => Bases(t).Select(b => (Base: b, Type: t)))
            .GroupBy(pair => pair.Base)
            .ToDictionary(group => group.Key, group => group.OrderBy(pair => Bases(pair.Type).Count()).First().Type);
        if (concreteTypes.TryGetValue(type, out Type concrete))
        {
            return concrete;
        }
        return type.IsAbstract && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ScriptableVariable<>)
            ? typeof(SceneVariable<>).MakeGenericType(type.GetGenericArguments())
            : type;
    }

    private static IEnumerable<Type> Bases(Type type)
    {
        for (Type t = type; t != null && t != typeof(ScriptableObject); t = t.BaseType)
        {
            yield return t;
        }
    }

    /// <summary>A variable of a value type that no class of the project's holds.</summary>
    private sealed class SceneVariable<TValue> : ScriptableVariable<TValue>
    {
    }

    #endregion

    #region Blank art

    /// <summary>
    /// Gives the serialized references still empty of every script in the scene being built their
    /// assets, and each UI element (a GameObject, a transform, an engine or UI-kit component, the
    /// project's controls built on them) a blank one of its own, as the scene's art would (unless
    /// <paramref name="blankArt"/> is false).
    /// </summary>
    private static void Complete(string sceneName, bool blankArt = true)
    {
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>(true).Where(script => script.gameObject.scene.name == sceneName))
        {
            Assets(script);
            if (blankArt)
            {
                Blank(script, 0);
            }
        }
    }

    private static void Blank(Component owner, int depth)
    {
        foreach (FieldInfo field in Serialized(owner.GetType()))
        {
            Type type = field.FieldType;
            if (field.GetValue(owner) as Object != null || type.IsAbstract
                || (leftEmpty.TryGetValue(field.DeclaringType, out string[] empty) && empty.Contains(field.Name)))
            {
                continue;
            }
            if (type == typeof(GameObject))
            {
                field.SetValue(owner, Child(field.Name, owner.transform));
            }
            else if (typeof(Transform).IsAssignableFrom(type))
            {
                field.SetValue(owner, Child(field.Name, owner.transform).transform);
            }
            else if (typeof(Component).IsAssignableFrom(type) && (type.Assembly == typeof(Object).Assembly || typeof(UIBehaviour).IsAssignableFrom(type)))
            {
                Component element = Child(field.Name, owner.transform).AddComponent(type);
                field.SetValue(owner, element);
                if (element is TMPro.TMP_InputField input)
                {
                    Texts(input);
                }
                AsToggle(field, element);
                if (type.Assembly == typeof(Program).Assembly && depth < 2)
                {
                    Assets(element);
                    Blank(element, depth + 1);
                }
            }
        }
    }

    /// <summary>
    /// The references the scenes leave empty, by the class that declares them: what a control
    /// follows once its code sets it (a toggle's object or script to mirror), not art.
    /// </summary>
    private static readonly Dictionary<Type, string[]> leftEmpty = new Dictionary<Type, string[]>
    {
        [typeof(SELVEVIK.UI.UIToggle)] = new[] { "SyncToGameobjectActiveState", "SyncToScript" },
    };

    /// <summary>
    /// An input field's text and placeholder (the project's texts, as the code reads them), as the
    /// field's art holds them, so that it takes focus and typed keys.
    /// </summary>
    private static TMPro.TMP_InputField Texts(TMPro.TMP_InputField input)
    {
        input.textComponent ??= Child("Text", input.transform).AddComponent<FrontlineText>();
        input.placeholder ??= Child("Placeholder", input.transform).AddComponent<FrontlineText>();
        return input;
    }

    /// <summary>
    /// The controls whose owners listen to their onValueChanged (a page's switch, a mute, a panel's
    /// opener, a filter...), by the class that declares them: the scenes' art makes them toggles, so
    /// that a click runs the owner's handler.
    /// </summary>
    private static readonly Dictionary<Type, string[]> toggles = new Dictionary<Type, string[]>
    {
        [typeof(TopBarViewer)] = new[] { "OptionsToggle" },
        [typeof(SideBarPanelViewer)] = new[] { "VirtualRoomToggle", "RemoteSupportToggle", "KnowledgeBaseToggle", "NotificationsBaseToggle" },
        [typeof(ProcedurePlayerViewer)] = new[] { "toggleMuteTTSButton", "playButton", "toggleCameraLockButton" },
        [typeof(RemoteSupportCallViewer)] = new[] { "showVideoToggle", "microphoneToggle", "chatToggle", "participantsToggle", "captionsToggle", "callInfoButton",
            "drawMenuToggle", "settingsToggle", "BluetoothToggle", "moreOptionsToggle", "chooseScreenToggle" },
        [typeof(RemoteViewHolder)] = new[] { "drawButton", "noiseSuppressionButton" },
        [typeof(BaseProcedureNodeViewer)] = new[] { "mediaButton", "textToSpeechPlayButton" },
        [typeof(XRProcedureNodeViewer)] = new[] { "playButton" },
        [typeof(ImmersiveRoomsPageViewer)] = new[] { "yourRoomsButton", "workspaceRoomsButton" },
        [typeof(MobileKnowledgeBasePageViewer)] = new[] { "digitalTwinsToggle", "itemsAndFoldersToggle" },
        [typeof(NotificationsPanelViewer)] = new[] { "moreOptionsButton", "showAllButton", "showReadButton", "showUnreadButton" },
        [typeof(InnovationJam.UI.ScriptableData.QuickAccessPanelViewer)] = new[] { "collapseToggle" },
        [typeof(ScheduleCreationFormViewer)] = new[] { "requiredPasswordToggle", "requiredHostAdmissionToggle" },
        [typeof(SettingsCategory)] = new[] { "categoryButton" },
        [typeof(DigitalTwinEditorCategory)] = new[] { "categoryButton" },
        [typeof(MaterialsCategoryViewer)] = new[] { "categoryButton" },
        // The panels hand these to their categories as the category buttons those listen to.
        [typeof(SettingsPanelViewer)] = new[] { "generalButton", "threeDButton", "appearanceButton", "devicesButton", "captionsButton", "accountButton",
            "immersiveRoomButton", "reportAnIssueButton" },
        [typeof(SettingsGeneralContentViewer)] = new[] { "showUnpublishedItemsButton" },
        [typeof(SettingsThreeDContentViewer)] = new[] { "enableTooltipsToggle", "lowQualityButton", "mediumQualityButton", "highQualityButton" },
        [typeof(SettingsAppearanceContentViewer)] = new[] { "darkModeButton" },
        [typeof(DigitalTwinEditorMenuViewer)] = new[] { "digitalTwinSettingsButton", "materialsButton", "metadataButton", "hotspotsButton", "objectTargetButton" },
        [typeof(UserIconUi)] = new[] { "voiceCommandsButton" },
        [typeof(VirtualRoomDropdownViewer)] = new[] { "button" },
        [typeof(SELVEVIK.RuntimeManagment.VR.RuntimeXrManager)] = new[] { "objectDetectionModeButton", "manualModeButton", "showDebugButton" },
        [typeof(InteractionPartsSelectEditor)] = new[] { "partsCatalogButton", "toolBoxButton" },
        [typeof(InteractionSelectedPartsList)] = new[] { "toggleAllPartsCheckbox" },
        [typeof(InteractionSelectedPartsListLine)] = new[] { "selectPartButton", "editPivotButton", "editToolPositionButton" },
        [typeof(MenuScaler)] = new[] { "lockMenuSizeButton" },
        [typeof(PartsCatalogListsSwitch)] = new[] { "dropDownToggle" },
        [typeof(PartsListAndSubsystemsMenu)] = new[] { "splitScreenButton" },
        [typeof(SELVEVIK.RuntimeManagment.SubSystemListItemViewer)] = new[] { "highlightToggle", "isolateToggle" },
        [typeof(WaypointViewer)] = new[] { "deleteButton", "editButton" },
        [typeof(SELVEVIK.RuntimeManagment.Managers.NodeMediaViewer)] = new[] { "fullscreenButton" },
        [typeof(VideoControlsViewer)] = new[] { "muteToggle", "playButton", "videoScreenPlayButton" },
        [typeof(SELVEVIK.Scripts.VirtualMeetingRoom.Managers.DigitalTwinsLibraryViewer)] = new[] { "itemsAndFoldersToggle" },
        [typeof(SELVEVIK.Modules.ImmersiveRoom.ObjectControlsManager)] = new[] { "placementTypeButton" },
        [typeof(SELVEVIK.Modules.ImmersiveRoom.TextAndDrawEditor)] = new[] { "alignLeftButton", "alignCenterButton", "alignRightButton" },
    };

    /// <summary>A control set in a field its owner listens to as a toggle (<see cref="toggles"/>) is one.</summary>
    private static void AsToggle(FieldInfo field, object control)
    {
        if (control is FrontlineButton button && toggles.TryGetValue(field.DeclaringType, out string[] fields) && fields.Contains(field.Name))
        {
            button.isToggle = true;
        }
    }

    /// <summary>The fields the engine serializes that the project's classes declare.</summary>
    private static IEnumerable<FieldInfo> Serialized(Type type)
    {
        for (Type t = type; t != null && t.Assembly == typeof(Program).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                {
                    yield return field;
                }
            }
        }
    }

    #endregion
}
