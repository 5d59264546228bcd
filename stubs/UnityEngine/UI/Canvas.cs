// Stand-in for Unity's UI canvas types (UnityEngine.Canvas, CanvasGroup, CanvasRenderer): they hold
// their settings; nothing is drawn. A CanvasRenderer holds the colour and alpha that the graphics'
// cross-fades set.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public float scaleFactor { get; set; } = 1f;

        public float referencePixelsPerUnit { get; set; } = 100f;

        public float planeDistance { get; set; } = 100f;

        /// <summary>The topmost canvas among this one and its parents.</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas canvas = t.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        root = canvas;
                    }
                }
                return root;
            }
        }

        /// <summary>The screen for an overlay canvas, the camera's pixels for a camera canvas.</summary>
        public Rect pixelRect
        {
            get
            {
                if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null)
                {
                    return worldCamera.pixelRect;
                }
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        /// <summary>Nothing waits for a canvas update in the stand-in.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public void SetColor(Color color)
        {
            m_Color = color;
        }

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetAlpha(float alpha)
        {
            m_Color.a = alpha;
        }

        public float GetAlpha()
        {
            return m_Color.a;
        }
    }
}
