using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The smaller pieces of the app's shell: the time speed slider, the recording panel's hotkey,
/// the slide switch, the send-logs button and the user's name label.
/// </summary>
public class Part029ShellTests
{
    [Fact]
    public void TheSpeedSliderStartsAtNormalSpeedAndSetsTheTimeScale()
    {
        using (var host = new Part029Host(servers: false))
        {
            var speed = host.Add<SpeedManager>("Speed", manager => manager.SliderRef = TestHost.Child("Slider", manager.transform).AddComponent<Slider>());
            // The scene's slider drives the speed.
            speed.SliderRef.onValueChanged.AddListener(speed.SetSpeedSlider);
            speed.SliderRef.value = 0.25f;
            Player.Step();
            Assert.Equal(1f, speed.SliderRef.value);
            Assert.Equal(1f, Time.timeScale);

            speed.SliderRef.value = 0.25f;
            Assert.Equal(0.25f, Time.timeScale);
        }
    }

    [Fact]
    public void AltAndCToggleTheRecordingPanelButCAloneDoesNot()
    {
        using (var host = new Part029Host(servers: false))
        {
            host.Add<RecordingManager>("Recording Manager");
            var open = host.Asset<ScriptableVariable<bool>>("isRecordingPanelOpen");
            Player.Step();

            void Press(params KeyCode[] keys)
            {
                foreach (KeyCode key in keys) Player.PressKey(key);
                Player.Step();
                foreach (KeyCode key in keys) Player.ReleaseKey(key);
                Player.Step();
            }

            Press(KeyCode.C);
            Assert.False(open.Value);
            Press(KeyCode.LeftAlt, KeyCode.C);
            Assert.True(open.Value);
            Press(KeyCode.LeftAlt, KeyCode.C);
            Assert.False(open.Value);
        }
    }

    [Fact]
    public void TheSlideSwitchShowsItsStateSlidesItsKnobAndTellsOnlyOfUserChanges()
    {
        using (var host = new Part029Host(servers: false))
        {
            var heard = new List<bool>();
            var slide = host.Add<SlideSwitch>("Slide Switch", s =>
            {
                s.onOffText = TestHost.Child("Label", s.transform).AddComponent<TextMeshProUGUI>();
                s.knob = TestHost.Child("Knob", s.transform).AddComponent<Image>();
                s.knobOffPosDummy = TestHost.Child("Off", s.transform).transform;
                s.knobOffPosDummy.position = new Vector3(-40f, 0f, 0f);
                s.onColor = Color.green;
                s.offColor = Color.gray;
                s.onChange = new UnityEventBool();
                s.onChange.AddListener(heard.Add);
            });
            Assert.Equal("ON", slide.onOffText.text);
            Assert.Empty(heard);

            slide.Toggle();
            Assert.Equal(("OFF", Color.gray), (slide.onOffText.text, slide.knob.color));
            Assert.Equal(new[] { false }, heard);
            Player.RunFrames(60);
            Assert.Equal(new Vector3(-40f, 0f, 0f), slide.knob.transform.position);
        }
    }

    [Fact]
    public void TheSendLogsButtonAsksForTheLogsAndTheNameLabelShowsTheUser()
    {
        using (var host = new Part029Host(servers: false))
        {
            var button = host.Add<SendLogsButton>("Send Logs");
            int asked = 0;
            var requestSendLogs = Frontline.ScriptableData.GlobalScriptableData.GetScriptableEventListener("Request Send Logs Event").Reduce(() => null);
            requestSendLogs += () => asked++;
            button.SendLogs();
            Assert.Equal(1, asked);

            ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser { Name = "Ana", LastName = "Lopez" };
            var label = host.Add<SetUserName>("User Name", name => name.gameObject.AddComponent<Text>());
            Player.Step();
            Assert.Equal("Ana Lopez", label.GetComponent<Text>().text);
        }
    }
}
