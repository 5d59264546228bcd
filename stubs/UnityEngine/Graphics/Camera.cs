// Stand-in for the Unity engine (UnityEngine): Camera. Nothing is drawn: Render only clears the target
// texture to the background colour. The projection, the view matrices and the screen, viewport and
// world conversions are the real math, from the camera's transform, field of view and viewport.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        VertexLit = 0,
        Forward = 1,
        DeferredLighting = 2,
        DeferredShading = 3,
    }

    public enum StereoTargetEyeMask
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = 3,
    }

    public class Camera : Behaviour
    {
        private Matrix4x4? m_Projection;
        private float? m_Aspect;
        private float[] m_LayerCullDistances = new float[32];

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture { get; set; }
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;

        /// <summary>The viewport, normalized (0..1) on the target.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public float[] layerCullDistances
        {
            get => (float[])m_LayerCullDistances.Clone();
            set
            {
                if (value == null || value.Length != 32)
                {
                    throw new ArgumentException("Array needs to contain exactly 32 floats for layerCullDistances.");
                }
                m_LayerCullDistances = (float[])value.Clone();
            }
        }

        #region Cameras in the scene

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));

        /// <summary>The camera rendering now: none, since nothing renders.</summary>
        public static Camera current => null;

        #endregion

        #region Viewport

        private int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;

        private int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>The viewport in pixels of the target.</summary>
        public Rect pixelRect
        {
            get
            {
                var r = rect;
                return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight);
            }
            set
            {
                float w = Math.Max(1, TargetWidth), h = Math.Max(1, TargetHeight);
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth => (int)Math.Round(pixelRect.width);

        public int pixelHeight => (int)Math.Round(pixelRect.height);

        /// <summary>Width over height of the viewport unless set.</summary>
        public float aspect
        {
            get => m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f);
            set => m_Aspect = value;
        }

        #endregion

        #region Matrices

        /// <summary>Perspective from fieldOfView or orthographic from orthographicSize, unless set.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue)
                {
                    return m_Projection.Value;
                }
                if (orthographic)
                {
                    float h = orthographicSize, w = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set => m_Projection = value;
        }

        /// <summary>World to camera space: the camera looks down its -z (OpenGL convention), scale ignored.</summary>
        public Matrix4x4 worldToCameraMatrix =>
            Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

        #endregion

        #region Conversions

        /// <summary>Screen pixels (z: distance in front of the camera) from a world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var px = pixelRect;
            return new Vector3(px.x + v.x * px.width, px.y + v.y * px.height, v.z);
        }

        /// <summary>Viewport (0..1 over the camera's rect; z: distance in front of the camera) from a world point.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var cam = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix * new Vector4(cam.x, cam.y, cam.z, 1f);
            float w = clip.w == 0f ? 1e-6f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cam.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var px = pixelRect;
            return new Vector3(px.x + position.x * px.width, px.y + position.y * px.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var px = pixelRect;
            return new Vector3(px.width == 0f ? 0f : (position.x - px.x) / px.width, px.height == 0f ? 0f : (position.y - px.y) / px.height, position.z);
        }

        /// <summary>The world point at the viewport point, position.z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var onNear = ViewportToCameraSpace(position);
            Vector3 cam;
            if (orthographic && !m_Projection.HasValue)
            {
                cam = new Vector3(onNear.x, onNear.y, -position.z);
            }
            else
            {
                cam = onNear * (position.z / -onNear.z);
            }
            return cameraToWorldMatrix.MultiplyPoint3x4(cam);
        }

        /// <summary>The camera-space point on the near plane under the viewport point.</summary>
        private Vector3 ViewportToCameraSpace(Vector3 viewport)
        {
            var clip = projectionMatrix.inverse * new Vector4(viewport.x * 2f - 1f, viewport.y * 2f - 1f, -1f, 1f);
            return new Vector3(clip.x / clip.w, clip.y / clip.w, clip.z / clip.w);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>The ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        #endregion

        /// <summary>Draws nothing: clears the target texture to the background colour.</summary>
        public void Render()
        {
            targetTexture?.Fill(backgroundColor);
        }

        /// <summary>Copies the other camera's settings, and its place, rotation and layer.</summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            depth = other.depth;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            renderingPath = other.renderingPath;
            stereoTargetEye = other.stereoTargetEye;
            targetTexture = other.targetTexture;
            rect = other.rect;
            m_Projection = other.m_Projection;
            m_Aspect = other.m_Aspect;
            m_LayerCullDistances = (float[])other.m_LayerCullDistances.Clone();
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }
    }
}
