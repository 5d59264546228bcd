/*
 * Exposes a native poly representation, a container of poly shapes. It can be built empty, around
 * one poly shape, or from a B-rep representation with optional mesher parameters and a compute
 * flag. Every public constructor chains to the two-argument constructor, which stores the handle
 * and passes an upcast pointer to ModelData_Representation. Shapes are added with Add, read back
 * together through Get as a ModelData_PolyShapeList, and removed with Clear. Dispose deletes the
 * native object once, only while the wrapper owns it.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PolyRepresentation : ModelData_Representation {
  /// <summary>
  /// Handle seen by this class; the base class keeps its own copy, taken from the upcast pointer.
  /// </summary>
  private HandleRef swigCPtr;

  public ModelData_PolyRepresentation(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PolyRepresentation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PolyRepresentation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    // Clearing ownership before the delete and zeroing the handle after it makes later Dispose
    // calls skip the native delete.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PolyRepresentation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// The marker argument selects the native default constructor, and the wrapper owns the result.
  /// </summary>
  private ModelData_PolyRepresentation(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyRepresentation__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The three B-rep overloads each call a separate native constructor, one for each argument
  /// count.
  /// </summary>
  public ModelData_PolyRepresentation(ModelData_BRepRepresentation theRef, ModelAlgo_BRepMesherParameters theParameters, bool theComputeImmediately) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyRepresentation__SWIG_1(ModelData_BRepRepresentation.getCPtr(theRef), ModelAlgo_BRepMesherParameters.getCPtr(theParameters), theComputeImmediately), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_PolyRepresentation(ModelData_BRepRepresentation theRef, ModelAlgo_BRepMesherParameters theParameters) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyRepresentation__SWIG_2(ModelData_BRepRepresentation.getCPtr(theRef), ModelAlgo_BRepMesherParameters.getCPtr(theParameters)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Like the other solid-based overloads, this one rethrows a pending native exception after
  /// construction; the shape-based overload below does not check for one.
  /// </summary>
  public ModelData_PolyRepresentation(ModelData_BRepRepresentation theRef) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyRepresentation__SWIG_3(ModelData_BRepRepresentation.getCPtr(theRef)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The wrapper owns the new native representation because the ownership flag is passed as true.
  /// </summary>
  public ModelData_PolyRepresentation(ModelData_PolyShape theNode) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PolyRepresentation__SWIG_4(ModelData_PolyShape.getCPtr(theNode)), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PolyRepresentation_GetTypeId();
    return ret;
  }

  public void Add(ModelData_PolyShape theShape) {
    // The shape is passed by handle, and a null theShape reaches native code as a zero pointer.
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyRepresentation_Add(swigCPtr, ModelData_PolyShape.getCPtr(theShape));
  }

  public ModelData_PolyShapeList Get() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyRepresentation_Get(swigCPtr);
    // Get returns null for a zero native pointer; otherwise the returned list wrapper is marked as
    // owning it.
    ModelData_PolyShapeList ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PolyShapeList(cPtr, true);
    return ret;
  }

  public void Clear() {
    EvdaRexCorePINVOKE.evdarex_ModelData_PolyRepresentation_Clear(swigCPtr);
  }

  public static ModelData_PolyRepresentation Cast(ModelData_Representation theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PolyRepresentation_Cast(ModelData_Representation.getCPtr(theBase));
    // A zero pointer from the native cast becomes null, so callers can test the result instead of
    // catching an exception.
    ModelData_PolyRepresentation ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(cPtr, true);
    return ret;
  }

  /// <summary>
  /// An empty representation is built through the private marker constructor.
  /// </summary>
  public ModelData_PolyRepresentation() : this(new ModelData_BaseObject.initialized()) {
  }

}

}
