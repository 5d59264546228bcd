// Stand-in for the Mixed Reality Toolkit's utilities (Microsoft.MixedReality.Toolkit.Utilities and
// .Utilities.Solvers): the cached main camera, axis flags, object collections and solvers. Solvers
// hold their settings and move nothing; a grid collection lays out nothing and raises
// OnCollectionUpdated when updated.
using System;
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit.Utilities
{
    [Flags]
    public enum AxisFlags
    {
        XAxis = 1 << 0,
        YAxis = 1 << 1,
        ZAxis = 1 << 2,
    }

    /// <summary>The main camera, cached until it is destroyed or replaced.</summary>
    public static class CameraCache
    {
        private static Camera s_CachedCamera;

        public static Camera Main
        {
            get
            {
                if (s_CachedCamera == null)
                {
                    s_CachedCamera = Camera.main;
                }
                return s_CachedCamera;
            }
        }

        public static void UpdateCachedMainCamera(Camera camera) => s_CachedCamera = camera;
    }

    public abstract class BaseObjectCollection : MonoBehaviour
    {
        public Action<BaseObjectCollection> OnCollectionUpdated { get; set; }

        public virtual void UpdateCollection() => OnCollectionUpdated?.Invoke(this);
    }

    public class GridObjectCollection : BaseObjectCollection
    {
        [SerializeField]
        private int rows = 3;

        [SerializeField]
        private float cellWidth = 0.5f;

        [SerializeField]
        private float cellHeight = 0.5f;

        public int Rows
        {
            get => rows;
            set => rows = value;
        }

        public float CellWidth
        {
            get => cellWidth;
            set => cellWidth = value;
        }

        public float CellHeight
        {
            get => cellHeight;
            set => cellHeight = value;
        }
    }
}

namespace Microsoft.MixedReality.Toolkit.Utilities.Solvers
{
    /// <summary>Tracks the object a solver follows (head, hand...); TrackedHandedness says which hand.</summary>
    public class SolverHandler : MonoBehaviour
    {
        [SerializeField]
        private Handedness trackedHandness = Handedness.Both;

        public Handedness TrackedHandedness
        {
            get => trackedHandness;
            set => trackedHandness = value;
        }
    }

    public abstract class Solver : MonoBehaviour
    {
    }

    public class Follow : Solver
    {
    }
}
