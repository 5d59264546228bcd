// Stand-in for the dynamic culling asset (ELVIVEX.AdvancedCullingSystem.Dynamic): the controller that
// renderers and cameras register with, by controller id. Nothing is culled here (every renderer stays
// drawn, as nothing is drawn at all). Not the real library.
using System.Collections.Generic;
using UnityEngine;

namespace ELVIVEX.AdvancedCullingSystem.Dynamic
{
    public enum CullingMethod
    {
        FullDisable,
        KeepShadows,
    }

    public class DC_Controller : MonoBehaviour
    {
        private static readonly List<DC_Controller> s_Controllers = new List<DC_Controller>();

        public static LayerMask CullingLayerMask;

        public int ControllerID;
        public bool MergeInGroups;
        public float ObjectsLifetime;
        public float SmallObjectsLifetime;
        public float CellSize;

        /// <summary>The parts the controller's rays hit, by collider (none here: no rays are cast).</summary>
        public readonly Dictionary<Collider, DC_Hitable> _hitablesDic = new Dictionary<Collider, DC_Hitable>();

        private readonly Dictionary<Renderer, CullingMethod> objects = new Dictionary<Renderer, CullingMethod>();
        private readonly Dictionary<Camera, int> cameras = new Dictionary<Camera, int>();

        /// <summary>The live controller with that id, else null.</summary>
        public static DC_Controller GetById(int id)
        {
            s_Controllers.RemoveAll(c => c == null);
            return s_Controllers.Find(c => c.ControllerID == id);
        }

        public void AddObjectForCulling(Renderer renderer, CullingMethod method) => objects[renderer] = method;

        public void AddCamera(Camera camera, int raysPerFrame) => cameras[camera] = raysPerFrame;

        private void Awake() => s_Controllers.Add(this);

        private void OnDestroy() => s_Controllers.Remove(this);
    }

    /// <summary>A part the controller culls: it holds the highlight and x-ray state its owner sets.</summary>
    public class DC_Hitable
    {
        public bool IsHighlighted;
        public bool IsXRay;
        public bool IsSmallObject;

        public void SetHighlightState(bool state) => IsHighlighted = state;

        public void SetXRayState(bool state, bool isSmallObject)
        {
            IsXRay = state;
            IsSmallObject = isSmallObject;
        }
    }

    public class DC_Camera : MonoBehaviour
    {
    }
}
