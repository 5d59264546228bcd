/*
 * Wraps a native furniture item. An item is created either empty or as a transformed copy of a
 * prototype. Its kind is read and written as a SubType through int casts, and CompareType tests a
 * base object for this type in native code.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMFurniture : ModelData_BIMConstructionElement {
  private HandleRef swigCPtr;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object; pointers whose native object is
  /// owned elsewhere are wrapped with false, as the iterators' Next methods do.
  /// </summary>
  public ModelData_BIMFurniture(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMFurniture_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMFurniture obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMFurniture(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMFurniture() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMFurniture__SWIG_0(), true) {
  }

  /// <summary>
  /// A null prototype reaches native code as a zero pointer, and any exception raised there is
  /// thrown only after this wrapper exists.
  /// </summary>
  public ModelData_BIMFurniture(ModelData_BIMFurniture thePrototype, ModelData_Transformation theTransformation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMFurniture__SWIG_1(ModelData_BIMFurniture.getCPtr(thePrototype), ModelData_Transformation.getCPtr(theTransformation)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_BIMFurniture.SubType GetSubType() {
    // The cast is unchecked, so a native value above 8 yields an unnamed SubType.
    ModelData_BIMFurniture.SubType ret = (ModelData_BIMFurniture.SubType)EvdaRexCorePINVOKE.evdarex_ModelData_BIMFurniture_GetSubType(swigCPtr);
    return ret;
  }

  public void SetSubType(ModelData_BIMFurniture.SubType theSubType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMFurniture_SetSubType(swigCPtr, (int)theSubType);
  }

  /// <summary>
  /// If a native exception is pending, it is thrown and the returned bool is discarded.
  /// </summary>
  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMFurniture_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Bed follows Undefined directly: this enum has no General member, unlike the beam, column and
  /// door subtypes.
  /// </summary>
  public enum SubType {
    Undefined = 0,
    Bed = 1,
    Chair = 2,
    Desk = 3,
    FileCabinet = 4,
    Shelf = 5,
    Sofa = 6,
    Table = 7,
    TechnicalCabinet = 8
  }

}

}
