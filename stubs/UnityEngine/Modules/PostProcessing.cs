// Stand-in for Unity's Post-processing Stack v2 (UnityEngine.Rendering.PostProcessing): the layer on a
// camera, the volumes, their profiles and effect settings hold their values; nothing is rendered.
// A volume's profile is its own copy of the shared profile, made on first read, as in the package.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    /// <summary>The base of every effect's settings; enabled says whether the effect is on.</summary>
    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = false };
    }

    [Serializable]
    public sealed class ColorGrading : PostProcessEffectSettings
    {
    }

    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    [Serializable]
    public sealed class Vignette : PostProcessEffectSettings
    {
    }

    [Serializable]
    public sealed class MotionBlur : PostProcessEffectSettings
    {
    }

    [Serializable]
    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    [Serializable]
    public sealed class ScreenSpaceReflections : PostProcessEffectSettings
    {
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
        {
            if (effect == null || settings.Exists(s => s != null && s.GetType() == effect.GetType()))
            {
                throw new InvalidOperationException("Effect already exists in the stack");
            }
            settings.Add(effect);
            return effect;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = (T)settings.Find(s => s is T);
            return outSetting != null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        public bool isGlobal;
        public float blendDistance;
        public float weight = 1f;
        public float priority;

        [NonSerialized]
        private PostProcessProfile m_InternalProfile;

        /// <summary>The volume's own profile: a copy of the shared one, made on first read.</summary>
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = sharedProfile != null ? Instantiate(sharedProfile) : ScriptableObject.CreateInstance<PostProcessProfile>();
                }
                return m_InternalProfile;
            }
            set => m_InternalProfile = value;
        }
    }

    [Serializable]
    public sealed class TemporalAntialiasing
    {
    }

    [Serializable]
    public sealed class SubpixelMorphologicalAntialiasing
    {
        public enum Quality
        {
            Low = 0,
            Medium = 1,
            High = 2,
        }

        public Quality quality = Quality.High;
    }

    [Serializable]
    public sealed class FastApproximateAntialiasing
    {
    }

    [Serializable]
    public sealed class Fog
    {
        public bool enabled = true;
        public bool excludeSkybox = true;
    }

    [Serializable]
    public sealed class PostProcessDebugLayer
    {
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing
        {
            None = 0,
            FastApproximateAntialiasing = 1,
            SubpixelMorphologicalAntialiasing = 2,
            TemporalAntialiasing = 3,
        }

        public Transform volumeTrigger;
        public LayerMask volumeLayer;
        public bool stopNaNPropagation = true;
        public bool finalBlitToCameraTarget;
        public Antialiasing antialiasingMode = Antialiasing.None;
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
        public Fog fog = new Fog();
        public PostProcessDebugLayer debugLayer = new PostProcessDebugLayer();
    }
}
