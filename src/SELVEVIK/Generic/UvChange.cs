/*
 * Scrolls the texture offset on one material of this object's Renderer. It accumulates
 * uvAnimationRate per second and adds the fixed StartUv and AddUvSpeed offsets.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace SELVEVIK.Generic
{
    public class UvChange : MonoBehaviour
    {
        public Vector2 uvAnimationRate = new (1.0f, 0.0f);
        public string textureName = "_MainTex";
        public int materialIndex;

        public Vector2 AddUvSpeed;
        public Vector2 StartUv;

        Vector2 uvOffset = Vector2.zero;

        void Start()
        {

        }
        void LateUpdate()
        {
            // The offset keeps accumulating while the renderer is disabled, so scrolling resumes
            // further along when it is re-enabled.
            uvOffset += (uvAnimationRate * Time.deltaTime);
            if (GetComponent<Renderer>().enabled)
            {
                GetComponent<Renderer>().materials[materialIndex].SetTextureOffset(textureName, StartUv +  uvOffset + AddUvSpeed);
            }
        }
    }
}
