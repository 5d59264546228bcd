// Stand-in for the Unity engine (UnityEngine): lights, reflection probes, LOD groups and the scene-wide
// render, lightmap and quality settings. Nothing is lit or drawn: each holds the values set on it
// (the settings start at the engine's defaults and go back to them when the player is reset).
using System;
using UnityEngine.Rendering;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3,
    }

    public class Light : Behaviour
    {
    }

    public class ReflectionProbe : Behaviour
    {
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float intensity { get; set; } = 1f;
        public bool hdr { get; set; } = true;
        public bool renderDynamicObjects { get; set; }
        public float shadowDistance { get; set; } = 100f;
        public int resolution { get; set; } = 128;
        public int cullingMask { get; set; } = -1;
        public ReflectionProbeClearFlags clearFlags { get; set; } = ReflectionProbeClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float blendDistance { get; set; } = 1f;
        public bool boxProjection { get; set; }
        public ReflectionProbeMode mode { get; set; } = ReflectionProbeMode.Baked;
        public int importance { get; set; } = 1;
        public ReflectionProbeRefreshMode refreshMode { get; set; } = ReflectionProbeRefreshMode.OnAwake;
        public ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; } = ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
        public Texture bakedTexture { get; set; }
        public Texture customBakedTexture { get; set; }
        public RenderTexture realtimeTexture { get; set; }
    }

    public sealed class RenderSettings : Object
    {
        static RenderSettings()
        {
            Defaults();
            Player.Resetting += Defaults;
        }

        private RenderSettings()
        {
        }

        public static bool fog { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; }
        public static Color ambientLight { get; set; }
        public static Color subtractiveShadowColor { get; set; }
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static SphericalHarmonicsL2 ambientProbe { get; set; }
        public static Texture customReflectionTexture { get; set; }
        public static float reflectionIntensity { get; set; }
        public static int reflectionBounces { get; set; }
        public static DefaultReflectionMode defaultReflectionMode { get; set; }
        public static int defaultReflectionResolution { get; set; }
        public static float haloStrength { get; set; }
        public static float flareStrength { get; set; }
        public static float flareFadeSpeed { get; set; }

        private static void Defaults()
        {
            fog = false;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            fogMode = FogMode.ExponentialSquared;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            ambientMode = AmbientMode.Skybox;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
            ambientIntensity = 1f;
            ambientLight = ambientSkyColor;
            subtractiveShadowColor = new Color(0.42f, 0.478f, 0.627f, 1f);
            skybox = null;
            sun = null;
            ambientProbe = default;
            customReflectionTexture = null;
            reflectionIntensity = 1f;
            reflectionBounces = 1;
            defaultReflectionMode = DefaultReflectionMode.Skybox;
            defaultReflectionResolution = 128;
            haloStrength = 0.5f;
            flareStrength = 1f;
            flareFadeSpeed = 3f;
        }
    }

    /// <summary>The quality levels of a new project; the level set is only held.</summary>
    public sealed class QualitySettings : Object
    {
        private static int s_Level = 5;
        private static int s_AntiAliasing = 2;

        static QualitySettings()
        {
            Player.Resetting += () =>
            {
                s_Level = 5;
                s_AntiAliasing = 2;
                globalTextureMipmapLimit = 0;
                resolutionScalingFixedDPIFactor = 1f;
            };
        }

        private QualitySettings()
        {
        }

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() => s_Level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < names.Length)
            {
                s_Level = index;
            }
        }

        /// <summary>0, 2, 4 or 8 samples; other values go to the nearest allowed below.</summary>
        public static int antiAliasing
        {
            get => s_AntiAliasing;
            set => s_AntiAliasing = value >= 8 ? 8 : value >= 4 ? 4 : value >= 2 ? 2 : 0;
        }

        public static int globalTextureMipmapLimit { get; set; }
        public static float resolutionScalingFixedDPIFactor { get; set; } = 1f;
    }

    public sealed class LightmapData
    {
        private Texture2D m_Light;
        private Texture2D m_Dir;
        private Texture2D m_ShadowMask;

        public Texture2D lightmapColor { get => m_Light; set => m_Light = value; }
    }

    public sealed class LightmapSettings : Object
    {
        private static LightmapData[] s_Lightmaps = Array.Empty<LightmapData>();

        static LightmapSettings()
        {
            Player.Resetting += () => s_Lightmaps = Array.Empty<LightmapData>();
        }

        private LightmapSettings()
        {
        }

        public static LightmapData[] lightmaps
        {
            get => (LightmapData[])s_Lightmaps.Clone();
            set => s_Lightmaps = value == null ? Array.Empty<LightmapData>() : (LightmapData[])value.Clone();
        }
    }

    public struct LOD
    {
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
            fadeTransitionWidth = 0f;
        }

        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;
    }

    public class LODGroup : Component
    {
        private LOD[] m_Lods = Array.Empty<LOD>();

        public bool enabled { get; set; } = true;

        /// <summary>The group's centre and size in its own space, from RecalculateBounds.</summary>
        public Vector3 localReferencePoint { get; set; }
        public float size { get; set; } = 1f;

        public void SetLODs(LOD[] lods) => m_Lods = lods == null ? Array.Empty<LOD>() : (LOD[])lods.Clone();

        public LOD[] GetLODs() => (LOD[])m_Lods.Clone();

        /// <summary>Fits the reference point and size to the world bounds of every LOD's renderers.</summary>
        public void RecalculateBounds()
        {
            Bounds? all = null;
            foreach (var lod in m_Lods)
            {
                foreach (var r in lod.renderers ?? Array.Empty<Renderer>())
                {
                    if (r == null)
                    {
                        continue;
                    }
                    var b = r.bounds;
                    if (all == null)
                    {
                        all = b;
                    }
                    else
                    {
                        var grown = all.Value;
                        grown.Encapsulate(b);
                        all = grown;
                    }
                }
            }
            if (all == null)
            {
                return;
            }
            localReferencePoint = transform.InverseTransformPoint(all.Value.center);
            var s = all.Value.size;
            size = Math.Max(s.x, Math.Max(s.y, s.z));
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4,
    }

    public enum DefaultReflectionMode
    {
        Skybox = 0,
        Custom = 1,
    }

    public enum ReflectionProbeClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
    }

    public enum ReflectionProbeMode
    {
        Baked = 0,
        Realtime = 1,
        Custom = 2,
    }

    public enum ReflectionProbeRefreshMode
    {
        OnAwake = 0,
        EveryFrame = 1,
        ViaScripting = 2,
    }

    public enum ReflectionProbeTimeSlicingMode
    {
        AllFacesAtOnce = 0,
        IndividualFaces = 1,
        NoTimeSlicing = 2,
    }

    /// <summary>Second-order spherical harmonics: the ambient probe's type, held as a value (no coefficients are read).</summary>
    public struct SphericalHarmonicsL2
    {
    }
}
