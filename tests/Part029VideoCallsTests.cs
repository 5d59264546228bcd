using System;
using System.Collections.Generic;
using System.Linq;
using Backend;
using FM.LiveSwitch;
using Newtonsoft.Json;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Remote-support calls (part 029's files E to L): the outgoing video encoded at the resolutions the
/// peers ask for, through VP8 (the LiveSwitch stand-in) or H.264 (the native H264X_FL stand-in), up
/// to the media socket's queue; the high-resolution still for a peer; the incoming-call panel; joining
/// a meeting by its ID; the capture copy of the headset camera.
/// </summary>
public class Part029VideoCallsTests
{
    /// <summary>A call in progress as the call scene holds it: the signed-in user, the session and the support manager.</summary>
    private static BackendHost NewCall()
    {
        Player.Reset();
        BackendHost backend = Part029ELHost.StartBackend();
        Part029ELHost.SignIn(backend, "ben@acme.test", "acme");
        ApplicationConfig.SessionId = "session-5";
        ApplicationConfig.activeSupportRoom = null;
        Part029ELHost.Scene<SupportARManager>("Support AR Manager");
        Player.Step();
        lock (RemoteSupportManager.VideoMessageQueue)
        {
            RemoteSupportManager.VideoMessageQueue.Clear();
        }
        return backend;
    }

    private static byte[] Frame(int width, int height) => Enumerable.Range(0, width * height * 4).Select(i => (byte)i).ToArray();

    /// <summary>The packets the media socket was given: channel, frame info and the encoded bytes.</summary>
    private static List<(string Channel, FrameInfo Info, byte[] Encoded)> Sent()
    {
        lock (RemoteSupportManager.VideoMessageQueue)
        {
            return RemoteSupportManager.VideoMessageQueue.Select(item =>
            {
                var packet = (byte[])item.args[0];
                int length = BitConverter.ToInt32(packet, 0);
                var info = JsonConvert.DeserializeObject<FrameInfo>(System.Text.Encoding.UTF8.GetString(packet, 4, length));
                return (item.EventName, info, packet.Skip(4 + length).ToArray());
            }).ToList();
        }
    }

    [Fact]
    public void OutgoingVideo_EachRequestedResolutionGoesOnItsChannel_AsVp8FramesWithTheFrameInfo_AKeyFrameFirstAndWhenAsked()
    {
        using BackendHost backend = NewCall();
        var encoder = new EncoderController();
        encoder.SetEncoderState(true);
        try
        {
            encoder.EncodeCustomEncoder(Frame(64, 48), 64, 48, VideoFormat.Rgba, ConferenceApp.RequestedRes.Half);
            Assert.True(Player.RunUntil(() => Sent().Count == 1, 3000));
            encoder.EncodeCustomEncoder(Frame(64, 48), 64, 48, VideoFormat.Rgba, ConferenceApp.RequestedRes.Half);
            Assert.True(Player.RunUntil(() => Sent().Count == 2, 3000));
            encoder.ForceKeyframe(ConferenceApp.RequestedRes.Half);
            encoder.EncodeCustomEncoder(Frame(64, 48), 64, 48, VideoFormat.Rgba, ConferenceApp.RequestedRes.Half);
            Assert.True(Player.RunUntil(() => Sent().Count == 3, 3000));
            encoder.EncodeCustomEncoder(Frame(32, 24), 32, 24, VideoFormat.Rgba, ConferenceApp.RequestedRes.Full, true, "High");
            Assert.True(Player.RunUntil(() => Sent().Count == 4, 3000));
        }
        finally
        {
            encoder.SetEncoderState(false);
        }

        var sent = Sent();
        Assert.Equal(new[] { "dynamicsession-5Half", "dynamicsession-5Half", "dynamicsession-5Half", "dynamicsession-5High" }, sent.Select(p => p.Channel));
        Assert.All(sent, p => Assert.Equal(("session-5", "ben@acme.test"), (p.Info.sid, p.Info.User.Email)));
        Assert.Equal((64, 48, 32, 24), (sent[0].Info.Width, sent[0].Info.Height, sent[3].Info.Width, sent[3].Info.Height));
        // A VP8 key frame's tag has bit 0 clear and carries the start code and the size.
        Assert.Equal(new[] { true, false, true, true }, sent.Select(p => (p.Encoded[0] & 1) == 0));
        Assert.Equal(new byte[] { 0x9d, 0x01, 0x2a, 64, 0, 48, 0 }, sent[0].Encoded.Skip(3).ToArray());
    }

    [Fact]
    public void H264_FramesEncodedByThePeerDecodeToItsPicture_AndOnlyTheFirstAndTheAskedForFramesAreKeyFrames()
    {
        using BackendHost backend = NewCall();
        var encoder = new EncoderController { ForceVP8 = false, UseThreads = false };
        encoder.SetEncoderState(true);
        var decoder = new DecoderBridge { width = 32, height = 24 };
        decoder.Init();
        try
        {
            for (int i = 0; i < 4; i++)
            {
                if (i == 2)
                {
                    encoder.ForceKeyframe(ConferenceApp.RequestedRes.Half);
                }
                encoder.EncodeCustomEncoder(Frame(32, 24), 32, 24, VideoFormat.Rgba, ConferenceApp.RequestedRes.Half);
            }
            Assert.Equal(4, Sent().Count);
            Assert.IsType<H264DecoderWrapper>(decoder.Decoder);

            // The peer joins after the first frame: it has to wait for the next key frame.
            byte[][] frames = Sent().Select(p => p.Encoded).ToArray();
            Assert.Equal(new byte[] { 1, 0, 1, 0 }, frames.Select(f => f[5]));
            decoder.Decode(frames[1]);
            Assert.False(decoder.Decoder.IsNewFrameAvailable);
            decoder.Decode(frames[2]);
            Assert.True(decoder.Decoder.IsNewFrameAvailable);
            Assert.Equal(32 * 24 * 3, decoder.Decoder.LastDecodedData.Length);
        }
        finally
        {
            encoder.SetEncoderState(false);
            decoder.Stop();
            EncoderBridge.ForceVP8 = true;
        }
    }

    /// <summary>The call scene's virtual camera: its background shows what the camera sees.</summary>
    private static VirtualCamera NewVirtualCamera(Texture picture)
    {
        var camera = Part029ELHost.Inactive<VirtualCamera>("Virtual Camera");
        camera._Camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        camera._Camera.tag = "MainCamera";
        GameObject background = TestHost.Child("Background Holder", camera.transform);
        camera.VirtualCameraBackgroundParent = background.GetComponent<RectTransform>();
        camera.VirtualCameraBackground = TestHost.Child("Background", background.transform).AddComponent<UnityEngine.UI.RawImage>();
        camera.VirtualCameraBackground.texture = picture;
        Part029ELHost.WireAssets(camera);
        camera.gameObject.SetActive(true);
        return camera;
    }

    [Fact]
    public void HighResolutionStill_TheCamerasPictureGoesToTheAskingPeerAsAJpegWithItsSize()
    {
        using BackendHost backend = NewCall();
        var picture = new RenderTexture(40, 30, 24);
        var pixels = new Texture2D(40, 30, TextureFormat.RGBA32, false);
        pixels.SetPixels32(Enumerable.Repeat(new Color32(200, 30, 30, 255), 40 * 30).ToArray());
        pixels.Apply();
        Graphics.Blit(pixels, picture);
        NewVirtualCamera(picture);
        var conference = Part029ELHost.Inactive<ConferenceApp>("Conference App");
        conference.RemoteSupportManagerRef = Part029ELHost.Scene<RemoteSupportManager>("Remote Support Manager");
        Part029ELHost.WireAssets(conference);
        conference.gameObject.SetActive(true);
        var evidence = Part029ELHost.Scene<EvidenceManager>("Evidence Manager");
        Player.Step();
        lock (RemoteSupportManager.MessageQueue)
        {
            RemoteSupportManager.MessageQueue.Clear();
        }

        evidence.OnHighResRequest(new ConnectionId("peer-socket", 2));
        Player.Step();

        RemoteSupportManager.MsgItem sent;
        lock (RemoteSupportManager.MessageQueue)
        {
            sent = RemoteSupportManager.MessageQueue.Single();
        }
        Assert.Equal("DataMessage-peer-socket", sent.EventName);
        var packet = (byte[])sent.args[0];
        byte[] still = packet.Skip(4 + BitConverter.ToInt32(packet, 0)).ToArray();
        Assert.Equal(4, still[0]);
        int headerLength = BitConverter.ToInt32(still, 1);
        var frame = JsonConvert.DeserializeObject<SupportARFrameInformation>(System.Text.Encoding.UTF8.GetString(still, 5, headerLength));
        Assert.Equal(new Vector2Int(40, 30), frame.Resolution);
        var jpeg = new Texture2D(2, 2);
        Assert.True(jpeg.LoadImage(still.Skip(5 + headerLength).ToArray()));
        Assert.Equal((40, 30), (jpeg.width, jpeg.height));
        Assert.InRange(jpeg.GetPixel(20, 15).r, 0.7f, 0.85f);
        Assert.False(evidence.IsInTransmissionRoutine);
    }

    [Fact]
    public void HeadsetCapture_CopiesTheMainCameraOnlyWhileTheCallProcessesTheCamera_WithAntiAliasingOffMeanwhile()
    {
        Player.Reset();
        QualitySettings.antiAliasing = 4;
        VirtualCamera camera = NewVirtualCamera(new RenderTexture(16, 16, 24));
        Part029ELHost.Scene<XRCameraService>("XR Camera Service");
        Player.RunFrames(70);
        var copy = Camera.main.GetComponent<PostRenderToRenderTexture>();
        Assert.NotNull(copy);
        Assert.False(copy.enabled);

        camera.SetProcessCamera(true);
        Player.Step();
        Assert.Equal((true, 0), (copy.enabled, QualitySettings.antiAliasing));

        camera.SetProcessCamera(false);
        Player.Step();
        Assert.Equal((false, 4), (copy.enabled, QualitySettings.antiAliasing));
    }

    /// <summary>
    /// The main scene's call side: the socket manager (connected to the socket stand-in), the call
    /// manager with the conference app and its media socket manager, and the incoming-call panel.
    /// </summary>
    private static (RemoteConnectionManager Calls, IncomingCallPanel Panel) NewCallSide()
    {
        RemoteConnectionManager calls = Part029ELHost.NewCallManagers();

        var panel = Part029ELHost.Inactive<IncomingCallPanel>("Incoming Call Panel");
        panel.CallingUserName = TestHost.Child("Caller", panel.transform).AddComponent<TMPro.TextMeshProUGUI>();
        panel.ConfirmBtnText = TestHost.Child("Answer", panel.transform).AddComponent<UnityEngine.UI.Text>();
        panel.IncomingCallAudioSource = panel.gameObject.AddComponent<AudioSource>();
        panel.IncomingCallAudioSource.clip = AudioClip.Create("Ring", 44100, 1, 44100, false);
        panel.IncomingCallWhileInCallAudioSource = panel.gameObject.AddComponent<AudioSource>();
        panel.UserIconUiRef = Part029ELHost.Inactive<UserIconUi>("Caller Icon", panel.transform);
        TestHost.SetField(panel.UserIconUiRef, "userInitials", TestHost.Child("Initials", panel.UserIconUiRef.transform).AddComponent<FrontlineText>());
        TestHost.SetField(panel.UserIconUiRef, "userImage", TestHost.Child("Image", panel.UserIconUiRef.transform).AddComponent<FrontlineCustomImage>());
        TestHost.SetField(panel.UserIconUiRef, "guestIcon", TestHost.Child("Guest", panel.UserIconUiRef.transform));
        Part029ELHost.WireAssets(panel.UserIconUiRef);
        panel.UserIconUiRef.gameObject.SetActive(true);
        Part029ELHost.WireAssets(panel);
        panel.gameObject.SetActive(true);
        return (calls, panel);
    }

    [Fact]
    public void IncomingCall_RingsWithTheCallersName_DeclineTellsTheCallersDevice_AndItsRecallsAreIgnoredAWhile()
    {
        using BackendHost backend = NewCall();
        using SocketServer.SocketServerHost sockets = Part029ELHost.StartSocketServer();
        TestHost.NewThemeManager();
        var (calls, panel) = NewCallSide();
        var told = new List<SocketMessage>();
        sockets.EventReceived += (client, name, args) =>
        {
            if (name == "RoomMessage")
            {
                lock (told)
                {
                    told.Add(JsonConvert.DeserializeObject<SocketMessage>((string)args[0]));
                }
            }
        };
        Assert.True(Player.RunUntil(() => sockets.MembersOf(calls.DeviceGUID).Count == 1, 3000));
        var ana = JsonConvert.DeserializeObject<SELVEVIK.Data.Users.AppUserShort>(Store.Public(backend.Store.UserByEmail("ana@acme.test")).ToString());
        ana.DeviceGuid = "111222333";
        string ring = JsonConvert.SerializeObject(new SocketMessage
        {
            roomId = calls.DeviceGUID,
            MessageIdRef = MessageId.CallRequested,
            Sender = ana,
            SenderSocketId = "ana-socket",
            data = JsonConvert.SerializeObject(new SupportRoomData { RoomIdentifier = "987654321" })
        });

        sockets.Emit(calls.DeviceGUID, "RoomMessage", ring);
        Assert.True(Player.RunUntil(() => panel.IsPanelOpen, 3000));
        Assert.Equal(("Ana Lopez", "Answer"), (panel.CallingUserName.text, panel.ConfirmBtnText.text));
        Assert.True(panel.IncomingCallAudioSource.isPlaying);

        panel.OnDecline();
        Assert.True(Player.RunUntil(() => { lock (told) { return told.Count == 1; } }, 3000));
        Assert.Equal((MessageId.CallRejected, "111222333", "ben@acme.test"), (told[0].MessageIdRef, told[0].roomId, told[0].Sender.Email));
        Assert.False(panel.IsPanelOpen);

        sockets.Emit(calls.DeviceGUID, "RoomMessage", ring);
        Player.RunFrames(60);
        Assert.False(panel.IsPanelOpen);
    }

    [Fact]
    public void JoinMeeting_NineDigitsJoinAtOnce_APasswordRoomAsksForIt_AndTheRightOneJoinsItsMediaServer()
    {
        using BackendHost backend = NewCall();
        using SocketServer.SocketServerHost sockets = Part029ELHost.StartSocketServer();
        TestHost.NewThemeManager();
        var (calls, _) = NewCallSide();
        backend.Store.Add("rooms", new Newtonsoft.Json.Linq.JObject
        {
            ["Kind"] = "support-room", ["Workspace"] = "acme", ["RoomIdentifier"] = "123456789", ["RoomName"] = "Pump line",
            ["PasswordRequired"] = true, ["Password"] = "4455", ["RoomServerId"] = sockets.Address + "socket.io/"
        });
        var join = Part029ELHost.Inactive<JoinMeetingPanel>("Join Meeting Panel");
        var fields = new Dictionary<string, Component>();
        foreach (string name in new[] { "JoinMeetingButton", "JoinMeetingWithPasswordButton", "closePopupButton" })
        {
            fields[name] = Part029ELHost.Inactive<FrontlineButton>(name, join.transform);
            fields[name].gameObject.SetActive(true);
        }
        foreach (string name in new[] { "meetingIdInputField", "meetingPasswordInputField" })
        {
            var field = Part029ELHost.Inactive<FrontlineInputField>(name, join.transform);
            field.textComponent = TestHost.Child("Text", field.transform).AddComponent<FrontlineText>();
            field.gameObject.SetActive(true);
            fields[name] = field;
        }
        foreach (KeyValuePair<string, Component> field in fields)
        {
            TestHost.SetField(join, field.Key, field.Value);
        }
        TestHost.SetField(join, "panelHolder", TestHost.Child("Panel", join.transform));
        TestHost.SetField(join, "closerHolder", TestHost.Child("Closer", join.transform));
        Part029ELHost.WireAssets(join);
        join.gameObject.SetActive(true);
        join.OpenPanel();
        var idField = (FrontlineInputField)fields["meetingIdInputField"];
        var passwordField = (FrontlineInputField)fields["meetingPasswordInputField"];

        idField.text = "123456789";
        Assert.True(Player.RunUntil(() => passwordField.gameObject.activeSelf, 3000));
        Assert.False(idField.gameObject.activeSelf);

        passwordField.text = "1111";
        ((FrontlineButton)fields["JoinMeetingWithPasswordButton"]).Click();
        Assert.True(Player.RunUntil(() => MaterialUI.ToastManager.Instance != null && MaterialUI.ToastManager.Instance.m_IsActive, 3000));
        Assert.Null(ApplicationConfig.activeSupportRoom);

        passwordField.text = "4455";
        ((FrontlineButton)fields["JoinMeetingWithPasswordButton"]).Click();
        Assert.True(Player.RunUntil(() => ApplicationConfig.activeSupportRoom != null, 3000));
        Assert.Equal(("123456789", "4455"), (calls.ActiveCallRoom.RoomIdentifier, calls.ActiveCallRoom.Password));
        Assert.False(((GameObject)TestHost.Get<GameObject>(join, "panelHolder")).activeSelf);
        // The call's media socket joins the room's media server.
        Assert.True(Player.RunUntil(() => sockets.ClientIds.Count == 2, 3000));
    }
}
