/*
 * Declares a buffered filter that takes bytes through Write and gives frames through Read.
 */
using System;

namespace FrostweepGames.VoicePro.DSP
{
    public interface IAudioFilter
	{
		void Write(byte[] sampleData);
		bool Read(Array frame, out bool moreFrames);
		string InstanceName { get; set; }
	}
}
