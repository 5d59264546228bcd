// Stand-in for the Unity engine (UnityEngine.Gradient), for the highlighter's tween gradient: colour
// and alpha keys, evaluated by straight blending between the keys around the time.
using System.Linq;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys.OrderBy(k => k.time).ToArray();
            this.alphaKeys = alphaKeys.OrderBy(k => k.time).ToArray();
        }

        public Color Evaluate(float time)
        {
            Color color = Blend(colorKeys.Select(k => (k.time, k.color)).ToArray(), time, Color.LerpUnclamped);
            color.a = Blend(alphaKeys.Select(k => (k.time, k.alpha)).ToArray(), time, Mathf.LerpUnclamped);
            return color;
        }

        private static T Blend<T>((float time, T value)[] keys, float time, System.Func<T, T, float, T> lerp)
        {
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    return lerp(keys[i - 1].value, keys[i].value, span > 0f ? (time - keys[i - 1].time) / span : 1f);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
