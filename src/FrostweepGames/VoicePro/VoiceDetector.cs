/*
 * Decides whether an audio buffer holds voice, from either 16-bit PCM bytes or float samples. A
 * buffer counts as voice when any sample exceeds Recorder.SystemAudioLevel by more than the
 * threshold, or when its mean squared sample exceeds the threshold. Both overloads also average
 * the buffer's mean square with the previous averageVoiceLevel.
 */
namespace FrostweepGames.VoicePro
{
    public class VoiceDetector
    {
        public static bool IsVoiceDetected(byte[] data, ref float averageVoiceLevel, double threshold = 0.02)
        {
            bool flag = false;
            double localVolume = 0;

            for (int i = 0; i < data.Length; i += 2)
            {
                // Bytes are read in pairs, low byte first: 0x00 then 0x40 gives 16384, and
                // dividing by 32768 gives 0.5. The length must be even, or the last pair reads
                // past the end.
                double sample = (short)((data[i + 1] << 8) | data[i + 0]);
                sample /= 32768;

                double absp = sample;

                localVolume += sample * sample;

                if ((absp-Recorder.SystemAudioLevel) > threshold)
                {
                    flag = true;
                }           
            }

            // An empty buffer divides 0 by 0 in double, giving NaN, which then carries into
            // averageVoiceLevel.
            localVolume /= (data.Length / 2);

            // Each call halves the weight of older values: a previous level of 0.04 and a new 0.02
            // give 0.03.
            averageVoiceLevel = (averageVoiceLevel+(float)localVolume)/2;

            if (flag)
            {
                return true;
            }

            if (localVolume > threshold)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With Multi set, every sample is scaled by multiFactor in the caller's array while the
        /// tests use the value read before scaling; without Multi, the first loud sample returns
        /// true at once and averageVoiceLevel is left unchanged.
        /// </summary>
        public static bool IsVoiceDetected(float[] data, ref float averageVoiceLevel, double threshold = 0.02, bool Multi = false, float multiFactor = 1)
        {
            bool flag = false;
            double localVolume = 0;

            for (int i = 0; i < data.Length; i++)
            {
                double sample = data[i];

                if (Multi)
                {
                    data[i] *= multiFactor;
                }

                localVolume += sample * sample;

                if ((sample - Recorder.SystemAudioLevel) > threshold)
                {
                    if (Multi)
                    {
                        flag = true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            localVolume /= data.Length;
            averageVoiceLevel = (averageVoiceLevel + (float)localVolume) / 2;

            if (flag)
            {
                return true;
            }

            if (localVolume > threshold)
            {
                return true;
            }

            return false;
        }
    }
}
