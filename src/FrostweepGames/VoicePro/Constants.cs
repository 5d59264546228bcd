/*
 * Shared audio settings; ChunkSize copies SampleRate once at type initialization, so later changes
 * to SampleRate don't reach it.
 */
namespace FrostweepGames.VoicePro
{
    public class Constants
    {
        public static int SampleRate = 16000;
        public static int ChunkSize = SampleRate;
        public const int RecordingTime = 1;
        public const int PlaybackLength = 10000;
        public const int MaxBuffer = 44100;
    }
}
