/*
 * Wraps a native topological edge built from a 3D curve, from bounding vertices, or from both,
 * with an optional parameter range on the curve. The 2D curves an edge has on a face are attached
 * with SetPCurve, either as a single curve or as a forward and reversed pair, and they are read
 * back per face with PCurve. Getters that can find nothing return null rather than an empty
 * wrapper, and Cast converts a general shape into an edge the same way.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Edges are linear topological entities which are bounded by vertices. In 3D space, an edge has a 3D curve and in 2D (and 2.5D) space an edge may also have one or several 2D curves for each face using this edge.
/// </summary>
public class ModelData_Edge : ModelData_Shape {
  /// <summary>
  /// Edge-typed native pointer, kept apart from the base shape's upcast pointer and reset to zero
  /// on dispose.
  /// </summary>
  private HandleRef swigCPtr;
  
  /// <summary>
  /// The shape base is given the upcast pointer, and ownership follows cMemoryOwn.
  /// </summary>
  public ModelData_Edge(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  public static HandleRef getCPtr(ModelData_Edge obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  /// <summary>
  /// A repeated Dispose does not delete twice, because ownership is cleared before the native
  /// delete.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Edge(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }
  /// <summary>
  /// Each constructor overload maps to its own native constructor and owns the edge it creates.
  /// </summary>
  public ModelData_Edge(ModelData_Curve theCurve) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Edge__SWIG_0(ModelData_Curve.getCPtr(theCurve)), true) {
  }

  public ModelData_Edge(ModelData_Curve theCurve, double theFirstParameter, double theLastParameter) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Edge__SWIG_1(ModelData_Curve.getCPtr(theCurve), theFirstParameter, theLastParameter), true) {
  }

  public ModelData_Edge(ModelData_Curve theCurve, ModelData_Vertex theStartVertex, ModelData_Vertex theEndVertex) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Edge__SWIG_2(ModelData_Curve.getCPtr(theCurve), ModelData_Vertex.getCPtr(theStartVertex), ModelData_Vertex.getCPtr(theEndVertex)), true) {
  }

  public ModelData_Edge(ModelData_Vertex theStartVertex, ModelData_Vertex theEndVertex) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Edge__SWIG_3(ModelData_Vertex.getCPtr(theStartVertex), ModelData_Vertex.getCPtr(theEndVertex)), true) {
  }

  /// <summary>
  /// Sets the curve together with an explicit parameter range, with no result returned.
  /// </summary>
  public void SetCurve(ModelData_Curve theCurve, double theFirstParameter, double theLastParameter) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetCurve__SWIG_0(swigCPtr, ModelData_Curve.getCPtr(theCurve), theFirstParameter, theLastParameter);
  }

  /// <summary>
  /// Without a range, the native call returns a success flag that is passed straight back to the
  /// caller.
  /// </summary>
  public bool SetCurve(ModelData_Curve theCurve) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetCurve__SWIG_1(swigCPtr, ModelData_Curve.getCPtr(theCurve));
    return ret;
  }

  /// <summary>
  /// Attaches a 2D curve for the given face over an explicit parameter range.
  /// </summary>
  public void SetPCurve(ModelData_Curve2d thePCurve, ModelData_Face theFace, double theFirstParameter, double theLastParameter) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetPCurve__SWIG_0(swigCPtr, ModelData_Curve2d.getCPtr(thePCurve), ModelData_Face.getCPtr(theFace), theFirstParameter, theLastParameter);
  }

  public bool SetPCurve(ModelData_Curve2d thePCurve, ModelData_Face theFace) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetPCurve__SWIG_1(swigCPtr, ModelData_Curve2d.getCPtr(thePCurve), ModelData_Face.getCPtr(theFace));
    return ret;
  }

  /// <summary>
  /// The forward and reversed 2D curves are attached together for one face, as the pair that IsSeam
  /// tests for.
  /// </summary>
  public void SetPCurve(ModelData_Curve2d thePCurveForward, ModelData_Curve2d thePCurveReversed, ModelData_Face theFace, double theFirstParameter, double theLastParameter) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetPCurve__SWIG_2(swigCPtr, ModelData_Curve2d.getCPtr(thePCurveForward), ModelData_Curve2d.getCPtr(thePCurveReversed), ModelData_Face.getCPtr(theFace), theFirstParameter, theLastParameter);
  }

  /// <summary>
  /// Same as the ranged pair overload, but it returns the native success flag instead of taking a
  /// range.
  /// </summary>
  public bool SetPCurve(ModelData_Curve2d thePCurveForward, ModelData_Curve2d thePCurveReversed, ModelData_Face theFace) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetPCurve__SWIG_3(swigCPtr, ModelData_Curve2d.getCPtr(thePCurveForward), ModelData_Curve2d.getCPtr(thePCurveReversed), ModelData_Face.getCPtr(theFace));
    return ret;
  }

  public ModelData_Vertex StartVertex() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_StartVertex(swigCPtr);
    // A zero pointer becomes null, so an edge without a start vertex gives null.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Vertex(cPtr, true);
  }

  public ModelData_Vertex EndVertex() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_EndVertex(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Vertex(cPtr, true);
  }

  /// <summary>
  /// Both ref arguments are overwritten by the native call with the curve's parameter range; the
  /// return value is null when there is no curve.
  /// </summary>
  public ModelData_Curve Curve(ref double theFirstParameter, ref double theLastParameter) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_Curve(swigCPtr, ref theFirstParameter, ref theLastParameter);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Curve(cPtr, true);
  }

  /// <summary>
  /// The 2D curve is looked up for the given face, and the range is returned through the ref
  /// arguments as in Curve.
  /// </summary>
  public ModelData_Curve2d PCurve(ModelData_Face theFace, ref double theFirstParameter, ref double theLastParameter) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_PCurve(swigCPtr, ModelData_Face.getCPtr(theFace), ref theFirstParameter, ref theLastParameter);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Curve2d(cPtr, true);
  }

  /// <summary>
  /// The tolerance is stored on the native edge and read back by Tolerance.
  /// </summary>
  public void SetTolerance(double theTolerance) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Edge_SetTolerance(swigCPtr, theTolerance);
  }

  public double Tolerance() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_Tolerance(swigCPtr);
    return ret;
  }

  public bool IsDegenerated() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_IsDegenerated(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Whether the edge is a seam depends on the face passed in.
  /// </summary>
  public bool IsSeam(ModelData_Face theFace) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_IsSeam(swigCPtr, ModelData_Face.getCPtr(theFace));
    return ret;
  }

  /// <summary>
  /// Hides the base Cast and returns null when the native cast yields a zero pointer; otherwise the
  /// returned edge owns its pointer.
  /// </summary>
  public new static ModelData_Edge Cast(ModelData_Shape theShape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Edge_Cast__SWIG_0(ModelData_Shape.getCPtr(theShape));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Edge(cPtr, true);
  }

}

}
