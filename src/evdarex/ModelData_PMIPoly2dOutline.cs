/*
 * Manages a native outline made of a set of 2D polylines, one of the outline kinds handed to
 * ModelData_PMIOutlineVoidVisitor.Apply. The line set reaches native code at construction or
 * through SetLineSet, and is read back through LineSet.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PMIPoly2dOutline : ModelData_PMIOutline {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the upcast pointer; this class keeps the original for its own calls.
  /// </summary>
  public ModelData_PMIPoly2dOutline(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIPoly2dOutline_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIPoly2dOutline obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Clears ownership before the native delete, so a repeated call never deletes twice.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIPoly2dOutline(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_PMIPoly2dOutline(ModelData_PolyLine2dSet theLineSet) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIPoly2dOutline(ModelData_PolyLine2dSet.getCPtr(theLineSet)), true) {
  }

  /// <summary>
  /// Asks native code whether a general outline is of this kind; a null argument is passed as a
  /// zero pointer.
  /// </summary>
  public static bool CompareType(ModelData_PMIOutline theOutline) {
    bool returnValue = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPoly2dOutline_CompareType(ModelData_PMIOutline.getCPtr(theOutline));
    return returnValue;
  }

  public void SetLineSet(ModelData_PolyLine2dSet theLineSet) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIPoly2dOutline_SetLineSet(swigCPtr, ModelData_PolyLine2dSet.getCPtr(theLineSet));
  }

  /// <summary>
  /// Each call returns a new wrapper that owns the returned pointer, or null when the pointer is
  /// zero.
  /// </summary>
  public ModelData_PolyLine2dSet LineSet() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIPoly2dOutline_LineSet(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyLine2dSet(cPtr, true);
  }

}

}
