using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Managers.Panelmanager;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The UI helpers of part 029's files E to L, run on the engine stand-in as their scenes hold them:
/// Tab between the visible input fields and Enter on the default button, the 3D keyboard at its
/// field, the lower page toggles, smoothed lines, images fitted to their frame, look-at on chosen
/// axes and the headset controller's trigger key.
/// </summary>
public class Part029ELUiHelpersTests
{
    private static void Press(KeyCode key)
    {
        Player.PressKey(key);
        Player.Step();
        Player.ReleaseKey(key);
        Player.Step();
    }

    [Fact]
    public void Tab_MovesToTheNextVisibleFieldDownTheForm_ShiftTabBack_AndEnterClicksTheDefaultButton()
    {
        Player.Reset();
        Player.RegisterScene("Form", () =>
        {
            new GameObject("EventSystem", typeof(EventSystem));
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
            foreach (var (name, y) in new[] { ("Email", 300f), ("Password", 200f), ("Hidden", 100f) })
            {
                GameObject field = TestHost.Child(name, canvas.transform);
                field.transform.position = new Vector3(0, y, 0);
                field.AddComponent<TMP_InputField>().textComponent = TestHost.Child("Text", field.transform).AddComponent<TextMeshProUGUI>();
            }
            canvas.transform.Find("Hidden").gameObject.AddComponent<CanvasGroup>().alpha = 0;
            GameObject login = TestHost.Child("Login", canvas.transform);
            login.tag = "autoBtn";
            login.AddComponent<Button>();
            new GameObject("Input Fields Manager").AddComponent<InputFieldsManager>();
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Form");
        Player.Step();
        TMP_InputField Field(string name) => GameObject.Find(name).GetComponent<TMP_InputField>();
        int logins = 0;
        GameObject.Find("Login").GetComponent<Button>().onClick.AddListener(() => logins++);

        Press(KeyCode.Tab);
        Assert.True(Field("Email").isFocused);
        Press(KeyCode.Tab);
        Assert.True(Field("Password").isFocused);
        Press(KeyCode.Tab);
        Assert.True(Field("Email").isFocused);
        Player.PressKey(KeyCode.LeftShift);
        Press(KeyCode.Tab);
        Player.ReleaseKey(KeyCode.LeftShift);
        Assert.True(Field("Password").isFocused);

        Press(KeyCode.Return);
        Assert.Equal(1, logins);
    }

    [Fact]
    public void Keyboard3D_OpensFollowingTheFieldItTypesInto_AndStopsFollowingWhenHidden()
    {
        Player.Reset();
        var keyboard = Part029ELHost.Inactive<Keyboard3DManager>("3D Keyboard");
        keyboard.OnOpen = new UnityEvent();
        keyboard.OnClose = new UnityEvent();
        keyboard.AttachToObjectObj = keyboard.gameObject.AddComponent<SELVEVIK.AttachToObject>();
        keyboard.AttachToObjectObj.AttachPos = true;
        keyboard.gameObject.SetActive(true);
        var field = new GameObject("Note Field");
        field.transform.position = new Vector3(2, 1, 0);

        Assert.False(keyboard.AttachToObjectObj.IsAttach);
        keyboard.ShowKeyobard(field);
        Player.Step();
        Assert.True(keyboard.IsPanelOpen);
        Assert.Equal(new Vector3(2, 1, 0), keyboard.transform.position);

        keyboard.HideKeyboard();
        field.transform.position = new Vector3(5, 5, 5);
        Player.Step();
        Assert.False(keyboard.IsPanelOpen);
        Assert.Equal(new Vector3(2, 1, 0), keyboard.transform.position);
    }

    [Fact]
    public void LowerToggles_OpenTheChosenPageAndItsToggle_AndCloseTheOthers()
    {
        Player.Reset();
        var group = new GameObject("Lower Toggle Group").AddComponent<LowerToggleGroup>();
        group.pages = new List<PageViewData>();
        foreach (PageName page in System.Enum.GetValues(typeof(PageName)))
        {
            var panel = new GameObject(page.ToString()).AddComponent<Panel>();
            panel.OnOpen = new UnityEvent();
            panel.OnClose = new UnityEvent();
            group.pages.Add(new PageViewData { PageView = page, Panel = panel, Toggle = new GameObject(page + " Toggle").AddComponent<Toggle>() });
        }
        Player.Step();

        group.Toggle("RemoteSupport");
        group.Toggle(PageName.VirtualRoom);

        Assert.Equal(new[] { false, false, true }, group.pages.Select(page => page.Panel.IsPanelOpen));
        Assert.True(group.Get(PageName.VirtualRoom).Toggle.isOn);
    }

    [Fact]
    public void SmoothedLine_KeepsItsPointsAndAddsOneEverySegmentBetweenThem_OnTheCurveThroughThem()
    {
        Vector3[] points = { Vector3.zero, new Vector3(1, 0, 0), new Vector3(2, 1, 0) };

        Vector3[] smooth = LineSmoother.SmoothLine(points, 0.25f);

        // 1 / 0.25 = 4 segments on the first span, sqrt(2) / 0.25 = 5 on the second.
        Assert.Equal(3 + 3 + 4, smooth.Length);
        Assert.Equal(points, new[] { smooth[0], smooth[4], smooth[9] });
        Assert.All(smooth.Skip(1).Take(3), p => Assert.InRange(p.x, 0.01f, 0.99f));
        Assert.All(smooth.Skip(5).Take(4), p => Assert.InRange(p.y, 0.01f, 0.99f));
    }

    [Fact]
    public void FittedImage_KeepsItsAspectInsideItsFrame_WhicheverSideLimitsIt()
    {
        Player.Reset();
        var frame = new GameObject("Frame", typeof(RectTransform)).GetComponent<RectTransform>();
        frame.sizeDelta = new Vector2(400, 300);
        GameObject imageObject = TestHost.Child("Picture", frame, false);
        var image = imageObject.AddComponent<RawImage>();
        image.texture = new Texture2D(200, 50);
        imageObject.AddComponent<ImgFitter>();
        imageObject.SetActive(true);
        var rect = imageObject.GetComponent<RectTransform>();

        Player.Step();
        Assert.Equal(new Vector2(400, 100), rect.sizeDelta);

        image.texture = new Texture2D(30, 60);
        Player.Step();
        Assert.Equal(new Vector2(150, 300), rect.sizeDelta);
        Assert.Equal(new Vector2(0.5f, 0.5f), rect.pivot);
    }

    [Fact]
    public void LookAtAdvance_TurnsOnlyOnTheChosenAxesTowardTheTarget_WhileLooking()
    {
        Player.Reset();
        var marker = new GameObject("Marker").AddComponent<LookAtAdvance>();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(1, 0, 1);
        marker.LookAtTarget = target.transform;
        marker.RotateY = true;
        Player.Step();
        Assert.Equal(Vector3.zero, marker.transform.eulerAngles);

        marker.SetLookAtState(true);
        Player.Step();
        Assert.Equal(45f, marker.transform.eulerAngles.y, 3);
        Assert.Equal(0f, marker.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void HeadsetController_TheTriggerKeyPressesAndReleases_ButNotTogetherWithAnArrow()
    {
        Player.Reset();
        var controller = new GameObject("Lenovo Controller").AddComponent<LenovoController>();
        controller.OnTriggerPressed = new UnityEvent();
        controller.OnTriggerUpEvent = new UnityEvent();
        var seen = new List<string>();
        controller.OnTriggerPressed.AddListener(() => seen.Add("pressed"));
        controller.OnTriggerUpEvent.AddListener(() => seen.Add("up"));
        Player.Step();

        Press(KeyCode.Return);
        Player.PressKey(KeyCode.UpArrow);
        Player.PressKey(KeyCode.Return);
        Player.Step();

        Assert.Equal(new[] { "pressed", "up" }, seen);
    }
}
