// Stand-in for the Unity engine (UnityEngine): Random, the engine's shared random numbers (float
// ranges include their max, int ranges leave it out).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object gate = new object();
        private static System.Random random = new System.Random();

        /// <summary>A float in [0, 1].</summary>
        public static float value
        {
            get
            {
                lock (gate)
                {
                    return (float)(random.Next(0, 16777217) / 16777216.0);
                }
            }
        }

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>An int in [minInclusive, maxExclusive); min when both are equal; in (max, min] when max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (gate)
            {
                if (maxExclusive > minInclusive)
                {
                    return (int)(minInclusive + (long)(random.NextDouble() * ((long)maxExclusive - minInclusive)));
                }
                if (maxExclusive < minInclusive)
                {
                    return (int)(minInclusive - (long)(random.NextDouble() * ((long)minInclusive - maxExclusive)));
                }
                return minInclusive;
            }
        }
    }
}
