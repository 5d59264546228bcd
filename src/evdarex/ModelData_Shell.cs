/*
 * Wraps a native shell built from faces. The wrapper keeps its own pointer, while the
 * ModelData_Shape base keeps the upcast one. Cast converts a general shape, and returns null when
 * native code returns no pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_Shell : ModelData_Shape {
  private HandleRef swigCPtr;

  public ModelData_Shell(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Shell_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Shell obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes through the shell entry point if owned. Clearing swigCMemOwn first stops the base from
  /// deleting again.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Shell(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The new shell starts from theFace and is owned by this wrapper.
  /// </summary>
  public ModelData_Shell(ModelData_Face theFace) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Shell(ModelData_Face.getCPtr(theFace)), true) {
  }

  /// <summary>
  /// The returned bool is whatever native code reports for adding the face.
  /// </summary>
  public bool Append(ModelData_Face theFace) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Shell_Append(swigCPtr, ModelData_Face.getCPtr(theFace));
    return ret;
  }

  public static ModelData_Shell Cast(ModelData_Shape theShape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Shell_Cast__SWIG_0(ModelData_Shape.getCPtr(theShape));
    // A zero pointer becomes null. Otherwise the new wrapper owns the result.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shell(cPtr, true);
  }

}

}
