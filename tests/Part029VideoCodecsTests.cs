using System.Collections.Generic;
using FM.LiveSwitch;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.Video;
using Xunit;

/// <summary>
/// Part 029's video codecs and device helpers: the call's VP8 encoder and decoder as the bridges
/// make them (LiveSwitch's codec is a stand-in that carries no picture, so the tests stop at the
/// frames' sizes and hand-offs), and the video player's forced start.
/// </summary>
public class Part029VideoCodecsTests
{
    [Fact]
    public void Encoder_TakesEachRawFrameToAVp8Frame_AndStartsAFreshEncoderAfterItsFrameBudget()
    {
        Player.Reset();
        var bridge = new EncoderBridge { Width = 64, Height = 48 };
        bridge.Init();
        var encoder = Assert.IsType<VP8Encoder>(bridge.encoder);
        Assert.Equal(Encoderbase.Bitrate, encoder._vp8Encoder.TargetBitrate);
        Assert.Equal(Mathf.FloorToInt(Encoderbase.Bitrate * 0.8f), encoder._vp8Encoder.MinBitrate);
        encoder.MaxEncodeFrames = 3;
        FM.LiveSwitch.Vp8.Encoder first = encoder._vp8Encoder;
        var encoded = new List<byte[]>();

        for (int i = 0; i < 5; i++)
        {
            bridge.Encode(new byte[64 * 48 * 4], VideoFormat.Rgba, encoded.Add);
        }

        Assert.Equal(5, encoded.Count);
        Assert.False(encoder.IsEncodingFrame);
        Assert.NotSame(first, encoder._vp8Encoder);
        Assert.Equal(MediaPipeState.Destroyed, first.State);
    }

    [Fact]
    public void Decoder_GivesRgbFramesAtTheTilesScale_AndKeepsTheLastOneWhileFrozen()
    {
        Player.Reset();
        var bridge = new DecoderBridge { width = 640, height = 480 };
        bridge.Init();
        DecoderBase decoder = Assert.IsType<VP8Decoder>(bridge.Decoder);

        decoder.SetScale(0.4f);
        bridge.Decode(new byte[100]);

        Assert.True(decoder.IsNewFrameAvailable);
        Assert.Equal((256, 192), (decoder.TargetWidth, decoder.TargetHeight));
        Assert.Equal(256 * 192 * 3, decoder.LastDecodedData.Length);
        VideoBuffer first = ((VP8Decoder)decoder).DecoderFrame;

        decoder.ClearLastDecodedData();
        decoder.IsFreezed = true;
        bridge.Decode(new byte[100]);
        Assert.False(decoder.IsNewFrameAvailable);
        Assert.Empty(decoder.LastDecodedData);
        // The decoded frame the next one replaced is freed; the next one is kept.
        Assert.Equal((true, false), (first.IsFreed, ((VP8Decoder)decoder).DecoderFrame.IsFreed));
    }

    [Fact]
    public void VideoExtender_StartsTheVideoASecondAfterItsStart_WhenAskedTo()
    {
        Player.Reset();
        var screen = new GameObject("Video Screen");
        screen.SetActive(false);
        var player = screen.AddComponent<VideoPlayer>();
        player.playOnAwake = false;
        player.clip = new VideoClip { length = 12 };
        var extender = screen.AddComponent<UnityVideoExtender>();
        extender.VideoPlayerRef = player;
        extender.FOrcePlayOnStart = true;
        screen.SetActive(true);

        Player.RunFrames(30);
        Assert.False(player.isPlaying);
        Assert.True(Player.RunUntil(() => player.isPlaying, 60));
    }
}
