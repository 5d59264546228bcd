/*
 * Wraps a native set of polygon vertices with per-vertex colors and an appearance, layered on the
 * poly shape wrapper. Queries go straight to the native side through the stored handle, and
 * getters that return objects hand back new owning wrappers that the caller disposes. Indices are
 * passed on as given, with no check here against NumberOfVertices or NumberOfColors.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PolyVertexSet : ModelData_PolyShape {
  private HandleRef swigCPtr;

  public ModelData_PolyVertexSet(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PolyVertexSet obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PolyVertexSet(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public void SetAppearance(ModelData_Appearance theAppearance) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_SetAppearance(swigCPtr, ModelData_Appearance.getCPtr(theAppearance));
  }

  public ModelData_Appearance Appearance() {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_Appearance(swigCPtr);
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_Appearance(cPtr, true);
  }

  /// <summary>
  /// Unlike Appearance, the result is wrapped without a zero check, so a zero pointer yields a
  /// wrapper with an empty handle rather than null.
  /// </summary>
  public ModelData_Point Coordinate(int theVertexIndex) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_Coordinate(swigCPtr, theVertexIndex);
    return new ModelData_Point(cPtr, true);
  }

  public bool HasColors() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_HasColors(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Uses the same unchecked wrapping as Coordinate.
  /// </summary>
  public ModelData_Color Color(int theIndex) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_Color(swigCPtr, theIndex);
    return new ModelData_Color(cPtr, true);
  }

  public int NumberOfVertices() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_NumberOfVertices(swigCPtr);
    return ret;
  }

  public int NumberOfColors() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_NumberOfColors(swigCPtr);
    return ret;
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_IsEmpty(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Returns null when the native cast yields a zero pointer; otherwise the caller owns the new
  /// wrapper.
  /// </summary>
  public static ModelData_PolyVertexSet Cast(ModelData_PolyShape theBase) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyVertexSet_Cast(ModelData_PolyShape.getCPtr(theBase));
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_PolyVertexSet(cPtr, true);
  }

}

}
