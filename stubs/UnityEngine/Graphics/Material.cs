// Stand-in for the Unity engine (UnityEngine): Shader and Material. No shader runs. A Shader is a name,
// a render queue and the properties it declares with their defaults (the built-in "Standard" shader's
// list is known here; other shaders declare none). A Material holds a real property table keyed by
// property id, seeded from its shader, plus keywords, tags and its render queue.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum MaterialGlobalIlluminationFlags
    {
        None = 0,
        RealtimeEmissive = 1,
        BakedEmissive = 2,
        AnyEmissive = 3,
        EmissiveIsBlack = 4,
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        static Shader()
        {
            Player.Resetting += () => s_Shaders.Clear();
        }

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        public int renderQueue { get; private set; } = 2000;

        /// <summary>The properties the shader declares, by id, with their default values.</summary>
        internal Dictionary<int, object> Defaults { get; } = new Dictionary<int, object>();

        /// <summary>The shader of that name, the same object on each call.</summary>
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (!s_Shaders.TryGetValue(name, out var shader))
            {
                shader = new Shader(name);
                if (name == "Standard" || name == "Standard (Specular setup)")
                {
                    shader.DeclareStandard(name != "Standard");
                }
                s_Shaders[name] = shader;
            }
            return shader;
        }

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids[name] = id;
                }
                return id;
            }
        }

        private void DeclareStandard(bool specular)
        {
            var white = new Color(1f, 1f, 1f, 1f);
            var black = new Color(0f, 0f, 0f, 1f);
            Declare("_Color", white);
            Declare("_MainTex", null);
            Declare("_MainTex_ST", new Color(1f, 1f, 0f, 0f));
            Declare("_Cutoff", 0.5f);
            Declare("_Glossiness", 0.5f);
            Declare("_GlossMapScale", 1f);
            Declare("_SmoothnessTextureChannel", 0f);
            if (specular)
            {
                Declare("_SpecColor", new Color(0.2f, 0.2f, 0.2f, 1f));
                Declare("_SpecGlossMap", null);
            }
            else
            {
                Declare("_Metallic", 0f);
                Declare("_MetallicGlossMap", null);
            }
            Declare("_SpecularHighlights", 1f);
            Declare("_GlossyReflections", 1f);
            Declare("_BumpScale", 1f);
            Declare("_BumpMap", null);
            Declare("_Parallax", 0.02f);
            Declare("_ParallaxMap", null);
            Declare("_OcclusionStrength", 1f);
            Declare("_OcclusionMap", null);
            Declare("_EmissionColor", black);
            Declare("_EmissionMap", null);
            Declare("_DetailMask", null);
            Declare("_DetailAlbedoMap", null);
            Declare("_DetailNormalMapScale", 1f);
            Declare("_DetailNormalMap", null);
            Declare("_UVSec", 0f);
            Declare("_Mode", 0f);
            Declare("_SrcBlend", 1f);
            Declare("_DstBlend", 0f);
            Declare("_ZWrite", 1f);
        }

        private void Declare(string property, object value) => Defaults[PropertyToID(property)] = value;
    }

    public class Material : Object
    {
        private static readonly int s_Color = Shader.PropertyToID("_Color");
        private static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        private Shader m_Shader;
        private readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();
        private readonly List<string> m_Keywords = new List<string>();
        private readonly Dictionary<string, string> m_Tags = new Dictionary<string, string>();
        private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
            m_RenderQueue = source.m_RenderQueue;
            enableInstancing = source.enableInstancing;
            globalIlluminationFlags = source.globalIlluminationFlags;
            foreach (var tag in source.m_Tags)
            {
                m_Tags[tag.Key] = tag.Value;
            }
        }

        /// <summary>Setting a shader adds the properties it declares that the material lacks; values already set stay.</summary>
        public Shader shader
        {
            get => m_Shader;
            set
            {
                m_Shader = value;
                if (value == null)
                {
                    return;
                }
                foreach (var d in value.Defaults)
                {
                    if (!m_Props.ContainsKey(d.Key))
                    {
                        m_Props[d.Key] = d.Value;
                    }
                }
            }
        }

        public Color color
        {
            get => GetColor(s_Color);
            set => SetColor(s_Color, value);
        }

        public Texture mainTexture
        {
            get => GetTexture(s_MainTex);
            set => SetTexture(s_MainTex, value);
        }

        /// <summary>The render queue set on the material, else its shader's.</summary>
        public int renderQueue
        {
            get => m_RenderQueue >= 0 || m_Shader == null ? m_RenderQueue : m_Shader.renderQueue;
            set => m_RenderQueue = value;
        }

        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        #region Properties

        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        public bool HasProperty(int nameID) => m_Props.ContainsKey(nameID);

        private T Get<T>(int id, T fallback) => m_Props.TryGetValue(id, out var v) && v is T t ? t : fallback;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID) => Get(nameID, 0f);

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetFloat(int nameID, float value) => m_Props[nameID] = value;

        /// <summary>Ints are held as floats, as the engine does, so Get/Set Float and Int read one value.</summary>
        public int GetInt(string name) => (int)GetFloat(name);

        public int GetInt(int nameID) => (int)GetFloat(nameID);

        public void SetInt(string name, int value) => SetFloat(name, value);

        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID) => Get(nameID, new Color(0f, 0f, 0f, 0f));

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public void SetColor(int nameID, Color value) => m_Props[nameID] = value;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public Vector4 GetVector(int nameID)
        {
            var c = GetColor(nameID);
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);

        public void SetVector(int nameID, Vector4 value) => SetColor(nameID, new Color(value.x, value.y, value.z, value.w));

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID) => Get<Texture>(nameID, null);

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int nameID, Texture value) => m_Props[nameID] = value;

        /// <summary>A texture's scale and offset stand in the "name_ST" vector (scale xy, offset zw).</summary>
        public Vector2 GetTextureOffset(string name)
        {
            var st = Get(Shader.PropertyToID(name + "_ST"), new Color(1f, 1f, 0f, 0f));
            return new Vector2(st.b, st.a);
        }

        public Vector2 GetTextureScale(string name)
        {
            var st = Get(Shader.PropertyToID(name + "_ST"), new Color(1f, 1f, 0f, 0f));
            return new Vector2(st.r, st.g);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            var scale = GetTextureScale(name);
            m_Props[Shader.PropertyToID(name + "_ST")] = new Color(scale.x, scale.y, value.x, value.y);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            var offset = GetTextureOffset(name);
            m_Props[Shader.PropertyToID(name + "_ST")] = new Color(value.x, value.y, offset.x, offset.y);
        }

        /// <summary>Copies the other material's property values and keywords onto this one.</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
            {
                throw new ArgumentNullException(nameof(mat));
            }
            foreach (var p in mat.m_Props)
            {
                m_Props[p.Key] = p.Value;
            }
            m_Keywords.Clear();
            m_Keywords.AddRange(mat.m_Keywords);
        }

        #endregion

        #region Keywords and tags

        public string[] shaderKeywords
        {
            get => m_Keywords.ToArray();
            set
            {
                m_Keywords.Clear();
                if (value != null)
                {
                    m_Keywords.AddRange(value.Distinct());
                }
            }
        }

        public void EnableKeyword(string keyword)
        {
            if (!m_Keywords.Contains(keyword))
            {
                m_Keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);

        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);

        public void SetOverrideTag(string tag, string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                m_Tags.Remove(tag);
            }
            else
            {
                m_Tags[tag] = val;
            }
        }

        #endregion
    }
}
