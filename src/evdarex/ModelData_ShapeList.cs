/*
 * Wraps a native list of shapes. Each call forwards the native handle through P/Invoke. Every
 * element getter wraps the returned pointer in a new ModelData_Shape that owns it, or returns null
 * when the pointer is zero. Dispose or the finalizer deletes the native list only if this wrapper
 * owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_ShapeList : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Records whether this wrapper must delete the native list. Dispose clears it, so the delete
  /// happens at most once.
  /// </summary>
  protected bool swigCMemOwn;

  public ModelData_ShapeList(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_ShapeList obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~ModelData_ShapeList() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock serializes Dispose with itself. After the first run the handle is zero, so any
    // further call does nothing.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_ShapeList(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a new native list that this wrapper owns.
  /// </summary>
  public ModelData_ShapeList() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_ShapeList(), true) {
  }

  public void Append(ModelData_Shape theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_Append(swigCPtr, ModelData_Shape.getCPtr(theElement));
  }

  /// <summary>
  /// The count comes from native code as an unsigned value.
  /// </summary>
  public uint Size() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_Size(swigCPtr);
    return ret;
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_IsEmpty(swigCPtr);
    return ret;
  }

  public ModelData_Shape First() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_First(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  /// <summary>
  /// Each call creates a new owning wrapper around whatever pointer native code returns for
  /// theIndex. A zero pointer gives null.
  /// </summary>
  public ModelData_Shape Element(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_Element__SWIG_0(swigCPtr, theIndex);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  public ModelData_Shape Access(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_Access__SWIG_0(swigCPtr, theIndex);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
  }

  /// <summary>
  /// Passes the index and the shape's pointer straight through, or a zero pointer when theShape is
  /// null.
  /// </summary>
  public void SetElement(uint theIndex, ModelData_Shape theShape) {
    EvdaRexCorePINVOKE.evdarex_ModelData_ShapeList_SetElement(swigCPtr, theIndex, ModelData_Shape.getCPtr(theShape));
  }

}

}
