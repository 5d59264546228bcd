/*
 * Static helpers for float sample arrays: stereo downmix and upmix, rate conversion by
 * nearest-lower sample with no interpolation, one-pole filters and gain. Each method returns a
 * newly allocated array and leaves its input unchanged.
 */
using UnityEngine;

public class Resampler
    {
        public static float[] StereoToMono(float[] stereoSamples)
        {
            // A trailing odd sample is dropped: 5 floats give 2 mono samples.
            int numMonoSamples = stereoSamples.Length / 2;
            float[] monoSamples = new float[numMonoSamples];

            for (int i = 0, j = 0; i < numMonoSamples; i++, j += 2)
            {
                // Each mono sample is the mean of one interleaved left and right pair.
                monoSamples[i] = (stereoSamples[j] + stereoSamples[j + 1]) / 2.0f;
            }

            return monoSamples;
        }

        public static float[] MonoToStereo(float[] monoSamples)
        {
            float[] stereoSamples = new float[monoSamples.Length * 2];

            for (int i = 0, j = 0; i < monoSamples.Length; i++, j += 2)
            {
                stereoSamples[j] = monoSamples[i];
                stereoSamples[j + 1] = monoSamples[i];
            }

            return stereoSamples;
        }

        public static float[] ResampleStereo(float[] samples, int originalSampleRate, int targetSampleRate)
        {
            // Counts whole frames, then scales them: 2048 floats (1024 frames) from 48000 to 16000
            // Hz give 341 frames, or 682 floats.
            int numTargetSamples = (int) ((float) (samples.Length / 2) * targetSampleRate / originalSampleRate);
            float[] resampledSamples = new float[numTargetSamples * 2];

            for (int i = 0; i < numTargetSamples; i++)
            {
                // Integer multiply comes before the divide, so the index stays exact at ratio
                // multiples; the product is taken in 64 bits so long inputs stay in range.
                int sampleIndex = (int) ((long) i * originalSampleRate / targetSampleRate) * 2;
                resampledSamples[i * 2] = samples[sampleIndex];
                resampledSamples[i * 2 + 1] = samples[sampleIndex + 1];
            }

            return resampledSamples;
        }

        public static float[] ResampleMono(float[] samples, int originalSampleRate, int targetSampleRate)
        {
            // The output length scales with the rate ratio: 1024 samples from 48000 to 16000 Hz
            // give 341, where index i reads sample 3i; going up from 16000 to 48000 repeats each
            // sample three times.
            int numTargetSamples = (int) ((float) samples.Length * targetSampleRate / originalSampleRate);
            float[] resampledSamples = new float[numTargetSamples];

            for (int i = 0; i < numTargetSamples; i++)
            {
                int sampleIndex = (int) ((long) i * originalSampleRate / targetSampleRate);
                resampledSamples[i] = samples[sampleIndex];
            }

            return resampledSamples;
        }

        public static float[] Resample(float[] samples, int originalSampleRate, int originalChannelCount,
            int targetSampleRate, int targetChannelCount)
        {
            // Any channel count other than 2 is treated as mono and passed through as it is; the
            // target count is handled the same way.
            float[] monoSamples = originalChannelCount == 2 ? StereoToMono(samples) : samples;
            float[] resampledSamples = ResampleMono(monoSamples, originalSampleRate, targetSampleRate);
            return targetChannelCount == 2 ? MonoToStereo(resampledSamples) : resampledSamples;
        }

        public static float[] ResampleStereoToMono(float[] stereoSamples, int originalSampleRate, int targetSampleRate)
        {
            // The input must be interleaved stereo, since StereoToMono pairs consecutive samples.
            var monoSamples = StereoToMono(stereoSamples);

            return ResampleMono(monoSamples, originalSampleRate, targetSampleRate);
        }

        public static float[] ResampleMonoToStereo(float[] monoSamples, int originalSampleRate, int targetSampleRate,
            int targetChannelCount)
        {
            float[] resampledMonoSamples = ResampleMono(monoSamples, originalSampleRate, targetSampleRate);
            // The output holds targetChannelCount copies of each resampled sample, so 341 samples
            // at 3 channels become 1023 floats.
            int numResampledStereoSamples = resampledMonoSamples.Length * targetChannelCount;
            float[] resampledStereoSamples = new float[numResampledStereoSamples];

            for (int i = 0; i < numResampledStereoSamples; i += targetChannelCount)
            {
                for (int j = 0; j < targetChannelCount; j++)
                {
                    // Because i steps by the channel count, i / targetChannelCount is the index of
                    // the source sample.
                    resampledStereoSamples[i + j] = resampledMonoSamples[i / targetChannelCount];
                }
            }

            return resampledStereoSamples;
        }

        /// <summary>
        /// Subtracts a one-pole smoothed estimate from each sample, leaving fast changes. The first
        /// output stays 0 because the loop starts at 1, and an empty array throws when samples[0]
        /// is read.
        /// </summary>
        public static float[] ApplyHighPassFilter(float[] samples, float smoothingFactor)
        {
            float[] filteredSamples = new float[samples.Length];
            float previousInput = samples[0];

            for (int i = 1; i < samples.Length; i++)
            {
                float currentInput = samples[i];
                // A factor of 1 makes the estimate equal the input, so the output is 0; a factor
                // of 0 keeps the estimate at the first sample.
                float currentFiltered = previousInput + smoothingFactor * (currentInput - previousInput);
                filteredSamples[i] = currentInput - currentFiltered;
                previousInput = currentFiltered;
            }

            return filteredSamples;
        }

        public static float[] BoostAudio(float[] samples, float gain)
        {
            float[] boostedSamples = new float[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                // Gain is applied without clamping, so results can exceed the -1 to 1 range.
                boostedSamples[i] = samples[i] * gain;
            }

            return boostedSamples;
        }

        public static float[] ApplyLowPassFilter(float[] samples, float smoothingFactor)
        {
            float[] filteredSamples = new float[samples.Length];
            float previousInput = samples[0];

            for (int i = 0; i < samples.Length; i++)
            {
                float currentInput = samples[i];
                float currentFiltered = previousInput + smoothingFactor * (currentInput - previousInput);
                // Each output moves a fraction of the way toward the input: inputs 0, 1, 1 with
                // 0.5 give 0, 0.5, 0.75.
                filteredSamples[i] = currentFiltered;
                previousInput = currentFiltered;
            }

            return filteredSamples;
        }
    }
