/*
 * Wraps a native solid built from shells. The wrapper holds its own pointer plus the upcast one in
 * the ModelData_Shape base. Cast converts a general shape, and returns null when native code
 * returns no pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_Solid : ModelData_Shape {
  private HandleRef swigCPtr;

  public ModelData_Solid(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Solid_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Solid obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes through the solid entry point if owned. The flag is cleared before base.Dispose, so
  /// the base sees false and does not delete again.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Solid(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The new solid starts from theShell and is owned by this wrapper.
  /// </summary>
  public ModelData_Solid(ModelData_Shell theShell) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Solid(ModelData_Shell.getCPtr(theShell)), true) {
  }

  /// <summary>
  /// Returns the native result of adding the shell.
  /// </summary>
  public bool Append(ModelData_Shell theShell) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Solid_Append(swigCPtr, ModelData_Shell.getCPtr(theShell));
    return ret;
  }

  public static ModelData_Solid Cast(ModelData_Shape theShape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Solid_Cast__SWIG_0(ModelData_Shape.getCPtr(theShape));
    // A zero pointer becomes null. Otherwise the new wrapper owns the result.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Solid(cPtr, true);
  }

}

}
