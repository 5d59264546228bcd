/*
 * Renders preview thumbnails for a list of materials on request. It lays out one sphere per
 * material in a square grid in front of a dedicated camera, renders the grid once into a render
 * texture, and cuts the result into one texture per material. During the render every enabled
 * scene light is switched off and a dedicated light is switched on, then the lights are restored
 * afterwards. The results are sent out as a material-to-texture dictionary, and the spheres and
 * render texture are then disposed of.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data.MaterialEditor;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Frontline.ScriptableData.Utils;

namespace SELVEVIK.Modules.MaterialEditor
{
    public class MaterialThumbnailGenerator : MonoBehaviour
    {
        [SerializeField] int textureSize = 256;
        const float DISTANCE_FROM_CAMERA = 100.0f;
        const float OFFSET_FROM_BOUNDARY = 0.5f;

        [SerializeField] ScriptableEventListener<List<Material>> onRequestThumbnailEvent = default;
        [SerializeField] ScriptableEventInvoker<Dictionary<Material, Texture2D>> onThumbnailGeneratedEvent = default;

        [SerializeField] Camera thumbnailCamera = default;
        [SerializeField] GameObject sphereHolder = default;
        [SerializeField] Light thumbnailGeneratorLight = default;

        /// <summary>
        /// Lights are collected once in Start, so lights created later are not switched off during
        /// a render.
        /// </summary>
        List<Light> lightsInScene = new List<Light>();
        List<Light> lightsToBeTurnedOn = new List<Light>();

        void Awake()
        {
            onRequestThumbnailEvent.Connect(this, OnRequestThumbnail);
        }

        private void Start()
        {
            // Disabled so the camera draws only when Render is called explicitly.
            thumbnailCamera.enabled = false;
            transform.position = new Vector3(0.0f, 0.0f, 0.0f);
            lightsInScene = FindObjectsOfType<Light>().ToList();
            thumbnailGeneratorLight.enabled = false;
        }

        void OnRequestThumbnail(List<Material> materialsToDraw)
        {
            if (materialsToDraw == null || materialsToDraw.Count == 0) { return; }

            // The grid side is the rounded-up square root of the count: 5 materials give 3, which
            // makes a 768 by 768 texture at the default size of 256, with 4 cells left empty.
            int matrixLength = GetMatrixLength(materialsToDraw.Count);

            RenderTexture thumbnailRenderTexture = new RenderTexture(matrixLength * textureSize, matrixLength * textureSize, 0);
            thumbnailCamera.targetTexture = thumbnailRenderTexture;
            // Orthographic size is half the visible height, so a side of 3 gives 1.5 and the view
            // spans 3 units, one per cell for unit-scale spheres.
            thumbnailCamera.orthographicSize = (float)matrixLength / 2f;

            RenderAndInvoke(materialsToDraw, matrixLength, thumbnailRenderTexture);

            thumbnailRenderTexture.Release();
        }

        private void RenderAndInvoke(List<Material> materialsToDraw, int matrixLength, RenderTexture thumbnailRenderTexture)
        {
            TurnOffLights();
            CreateMaterialSpheres(materialsToDraw, matrixLength);

            // ReadPixels reads from the active render texture, so this one is switched in for the
            // read and the previous one is restored afterwards.
            RenderTexture oldTexture = RenderTexture.active;

            RenderTexture.active = thumbnailRenderTexture;
            thumbnailCamera.Render();

            Dictionary<Material, Texture2D> thumbnailByMaterialDictionary = CreateThumbnailDictionary(materialsToDraw, matrixLength);

            RenderTexture.active = oldTexture;

            onThumbnailGeneratedEvent.Invoke(thumbnailByMaterialDictionary);

            TurnOnLights();
            DestroySpheres();
        }

        private void TurnOffLights()
        {
            lightsToBeTurnedOn = new List<Light>();

            foreach (Light light in lightsInScene)
            {
                if (light.enabled)
                {
                    light.enabled = false;
                    lightsToBeTurnedOn.Add(light);
                }
            }

            thumbnailGeneratorLight.enabled = true;
        }

        private void TurnOnLights()
        {
            foreach (Light light in lightsToBeTurnedOn)
            {
                light.enabled = true;
            }
            thumbnailGeneratorLight.enabled = false;
        }

        private void DestroySpheres()
        {
            foreach (Transform sphere in sphereHolder.transform)
            {
                // Destroy takes effect only at the end of the frame, so each sphere is hidden at
                // once to stop it rendering in the meantime.
                sphere.gameObject.SetActive(false);
                Destroy(sphere.gameObject);
            }
        }

        Dictionary<Material, Texture2D> CreateThumbnailDictionary(List<Material> materialsToDraw, int matrixLength)
        {
            var materialsByThumbnailDictionary = new Dictionary<Material, Texture2D>();
            int materialCount = 0;
            for (int i = 0; i < matrixLength; i++)
            {
                for (int j = 0; j < matrixLength; j++)
                {
                    // Walks the cells in the same order as CreateMaterialSpheres, so materialCount
                    // names the material placed in that cell.
                    if (materialCount >= materialsToDraw.Count)
                    {
                        return materialsByThumbnailDictionary;
                    }

                    Texture2D thumbnailTexture = new Texture2D(textureSize, textureSize);
                    thumbnailTexture.ReadPixels(new Rect(i * textureSize, j * textureSize, textureSize, textureSize), 0, 0);
                    thumbnailTexture.Apply();

                    // Keyed by material, so a material listed twice keeps only the texture from
                    // its last cell.
                    materialsByThumbnailDictionary[materialsToDraw[materialCount]] = thumbnailTexture;
                    ++materialCount;
                }
            }

            return materialsByThumbnailDictionary;
        }

        void CreateMaterialSpheres(List<Material> materialsToRender, int matrixLength)
        {
            int materialCount = 0;
            for (int i = 0; i < matrixLength; i++)
            {
                for (int j = 0; j < matrixLength; j++)
                {
                    if (materialCount >= materialsToRender.Count) { return; }

                    GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    sphere.transform.SetParent(sphereHolder.transform);

                    float sphereSize = sphere.transform.localScale.x;
                    // Cells are centred on the holder: with a side of 3, i values of 0, 1 and 2
                    // give -1, 0 and 1, scaled by the sphere's size; the vertical value is negated
                    // so that j grows downwards.
                    float horizontalPos = (float)i + OFFSET_FROM_BOUNDARY - ((float)matrixLength / 2f);
                    float verticalPos = (float)j + OFFSET_FROM_BOUNDARY - ((float)matrixLength / 2f);
                    sphere.transform.localPosition = new Vector3(horizontalPos * sphereSize, verticalPos * sphereSize * -1, DISTANCE_FROM_CAMERA);
                    sphere.layer = LayerMask.NameToLayer("IsoLayer");
                    sphere.GetComponent<MeshRenderer>().material = materialsToRender[materialCount];
                    ++materialCount;
                }
            }
        }

        int GetMatrixLength(int count)
        {
            return Mathf.CeilToInt(Mathf.Sqrt(count));
        }
    }
}
