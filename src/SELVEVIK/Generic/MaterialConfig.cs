using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace SELVEVIK.Generic
{
    public class MaterialConfig
    {
        public Dictionary<string, object> vals;
        public Dictionary<string, bool> keywords;
        public int? renderQueue;
        public bool resetKeywords = false;

        /// <param name="vals">Dictionary that maps shader property names to their values.
        /// Property types are inferred by value type.
        /// F.ex. setting { "_FloatProp" => 500f }, assumes _FloatProp property is a float.
        /// Only the types: Float, Int, Color are supported for now </param>
        /// <param name="keywords">Dictionary that maps keyword names to their desired state (true = enable, false = disable) </param>
        /// <param name="renderQueue">Determines material render queue, see https://docs.unity3d.com/ScriptReference/Material-renderQueue.html </param>
        public MaterialConfig(Dictionary<string, object> vals, Dictionary<string, bool> keywords = null, int? renderQueue = null)
        {
            this.vals = vals;
            this.keywords = keywords;
            this.renderQueue = renderQueue;
        }

        /// <summary>
        /// Applies the config to the given material. 
        /// </summary>
        /// <param name="material">Target material</param>
        /// <returns>Returns a MaterialConfig of the "complement" of this config, so applying the returned config cancels this one's effect.</returns>
        public MaterialConfig Apply(Material material)
        {

            //Construct "opposite" config
            Dictionary<string, object> oppositeVals = new Dictionary<string, object>();
            Dictionary<string, bool> oppositeKeywords = null;
            int? oppositeRenderQueue = null;

            //Apply configs
            foreach (KeyValuePair<string, object> pair in vals)
            {
                if (pair.Value.GetType() == typeof(float))
                {
                    if (!material.HasProperty(pair.Key))
                    {
                        Debug.LogWarning($"Material {material.name} does not have float property {pair.Key}");
                        continue;
                    }
                    float oppVal = material.GetFloat(pair.Key);
                    oppositeVals.Add(
                        pair.Key,
                        oppVal
                    );
                    material.SetFloat(pair.Key, (float)pair.Value);

                }
                else if (pair.Value.GetType() == typeof(int))
                {

                    if (!material.HasProperty(pair.Key))
                    {
                        Debug.LogWarning($"Material {material.name} does not have int property {pair.Key}");
                        continue;
                    }
                    int oppVal = material.GetInt(pair.Key);
                    oppositeVals.Add(
                        pair.Key,
                        oppVal
                    );
                    material.SetInt(pair.Key, (int)pair.Value);
                }
                else if (pair.Value.GetType() == typeof(Color))
                {
                    if (!material.HasProperty(pair.Key))
                    {
                        Debug.LogWarning($"Material {material.name} does not have Color property {pair.Key}");
                        continue;
                    }
                    Color oppVal = material.GetColor(pair.Key);
                    oppositeVals.Add(
                        pair.Key,
                        oppVal
                    );
                    material.SetColor(pair.Key, (Color)pair.Value);
                }
                else
                {
                    Debug.LogError(string.Format("Unsupported shader param type {0}!!", pair.Value.GetType()));
                }
            }

            //Applying renderQueue must be after config renderqueue is retrieved (since this is an override to _ZWrite / Keywords)
            oppositeRenderQueue = material.renderQueue;

            {
                oppositeKeywords = new Dictionary<string, bool>();
                var enabledKeywords = material.shaderKeywords.ToList();

                if (resetKeywords)
                {
                    foreach (var kw in enabledKeywords)
                    {
                        oppositeKeywords[kw] = true;
                        material.DisableKeyword(kw);
                    }
                    enabledKeywords.Clear();
                }
                if (keywords != null)
                {
                    foreach (KeyValuePair<string, bool> pair in keywords)
                    {
                        string keyword = pair.Key;
                        if (pair.Value == true)
                        {
                            if (!enabledKeywords.Contains(keyword))
                            {
                                if (!oppositeKeywords.ContainsKey(keyword)) oppositeKeywords[keyword] = false;
                                material.EnableKeyword(keyword);
                            }
                        }
                        else
                        {
                            if (enabledKeywords.Contains(keyword))
                            {
                                oppositeKeywords[keyword] = true;
                                material.DisableKeyword(keyword);
                            }
                        }
                    }
                }
                material.shader = Shader.Find("Standard");
                if (renderQueue.HasValue)
                {
                    material.renderQueue = renderQueue.Value;
                }
            }

            return new MaterialConfig(oppositeVals, oppositeKeywords, oppositeRenderQueue);
        }

        /// <summary>
        /// Returns a MaterialConfig for fading render mode by specifying custom blending and ZWrite parameters.
        /// Useful for implementing fading commands.
        /// </summary>
        /// <param name="changeZWrite">Toggle for changing ZWrite (useful for opaque objects)</param>
        /// <param name="renderQueue">Render queue determines what rendering mode is used (see docs)</param>
        /// <returns></returns>
        public static MaterialConfig FADE(bool changeZWrite = true, int renderQueue = 3000)
        {
            Dictionary<string, object> vals = new()
            {
                { "_SrcBlend", (float)BlendMode.SrcAlpha },
                { "_DstBlend", (float)BlendMode.OneMinusSrcAlpha },
                { "_Mode", 2f },
            };
            if (changeZWrite)
            {
                vals.Add("_ZWrite", 0f);
            }
            Dictionary<string, bool> kw = new()
            {
                { "_ALPHABLEND_ON", true }
            };
            return new MaterialConfig(vals, kw, renderQueue);
        }
    }
}
