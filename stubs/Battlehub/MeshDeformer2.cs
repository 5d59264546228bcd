// Stand-in for Battlehub's Mesh Deformer 2 and Spline Editor (SELVEVIK_Battlehub.MeshDeformer2,
// SELVEVIK_Battlehub.SplineEditor): the control-point components the project recognises on its
// objects. Nothing deforms a mesh or edits a spline here. Not the real library.
using UnityEngine;

namespace SELVEVIK_Battlehub.MeshDeformer2
{
    /// <summary>A control point of a deformed mesh.</summary>
    public class ControlPoint : MonoBehaviour
    {
    }
}

namespace SELVEVIK_Battlehub.SplineEditor
{
    /// <summary>A control point of a spline.</summary>
    public class SplineControlPoint : MonoBehaviour
    {
    }
}
