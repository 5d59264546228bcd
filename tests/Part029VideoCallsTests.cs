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
        BackendHost backend = Part029Host.StartBackend();
        Part029Host.SignIn(backend, "ben@acme.test", "acme");
        ApplicationConfig.SessionId = "session-5";
        Part029Host.Scene<SupportARManager>("Support AR Manager");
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
            Assert.True(Player.RunUntil(() => Sent().Count == 1, 2000));
            encoder.EncodeCustomEncoder(Frame(64, 48), 64, 48, VideoFormat.Rgba, ConferenceApp.RequestedRes.Half);
            Assert.True(Player.RunUntil(() => Sent().Count == 2, 2000));
            encoder.ForceKeyframe(ConferenceApp.RequestedRes.Half);
            encoder.EncodeCustomEncoder(Frame(64, 48), 64, 48, VideoFormat.Rgba, ConferenceApp.RequestedRes.Half);
            Assert.True(Player.RunUntil(() => Sent().Count == 3, 2000));
            encoder.EncodeCustomEncoder(Frame(32, 24), 32, 24, VideoFormat.Rgba, ConferenceApp.RequestedRes.Full, true, "High");
            Assert.True(Player.RunUntil(() => Sent().Count == 4, 2000));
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
}
