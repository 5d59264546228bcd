/*
 * Managed wrapper for a native PMI data record that pairs an optional graphical element and
 * semantic element with a PMI type and a property table. Each constructor gets a native object
 * from EvdaRexCorePINVOKE and passes it, with ownership set, to the (IntPtr, bool) constructor.
 * That constructor upcasts the pointer for ModelData_BaseObject and keeps the original for this
 * class's calls. Getters wrap any non-zero pointer they get back in a new owning wrapper, and
 * Dispose deletes the native object once before letting the base clean up.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIData : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_PMIData(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Reached only through the public parameterless constructor at the end of the class, which
  /// supplies a fresh ModelData_BaseObject.initialized marker. After the native call, any error the
  /// native side left pending is rethrown as a managed exception.
  /// </summary>
  private ModelData_PMIData(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIData__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_PMIData(ModelData_PMIGraphicalElement theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIData__SWIG_1(ModelData_PMIGraphicalElement.getCPtr(theElement)), true) {
  }

  /// <summary>
  /// The enum crosses the native boundary as its int value. Type() casts the returned int back the
  /// same way.
  /// </summary>
  public ModelData_PMIData(ModelData_PMIType theType) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIData__SWIG_2((int)theType), true) {
  }

  public ModelData_PMIData(ModelData_PMIType theType, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIData__SWIG_3((int)theType, Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_GetTypeId();
    return ret;
  }

  public void SetGraphicalElement(ModelData_PMIGraphicalElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_SetGraphicalElement(swigCPtr, ModelData_PMIGraphicalElement.getCPtr(theElement));
  }

  public ModelData_PMIGraphicalElement GraphicalElement() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_GraphicalElement(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIGraphicalElement(cPtr, true);
  }

  public void SetSemanticElement(ModelData_PMISemanticElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_SetSemanticElement(swigCPtr, ModelData_PMISemanticElement.getCPtr(theElement));
  }

  public ModelData_PMISemanticElement SemanticElement() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_SemanticElement(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMISemanticElement(cPtr, true);
  }

  public void AddProperties(ModelData_PropertyTable theProperties) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_AddProperties(swigCPtr, ModelData_PropertyTable.getCPtr(theProperties));
  }

  /// <summary>
  /// Each call builds a separate owning wrapper, so two calls give two managed objects that each
  /// need disposing.
  /// </summary>
  public ModelData_PropertyTable Properties() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_Properties(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PropertyTable(cPtr, true);
  }

  public void SetType(ModelData_PMIType theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_SetType(swigCPtr, (int)theType);
  }

  public ModelData_PMIType Type() {
    // The cast has no range check, so a native value outside the declared ModelData_PMIType
    // members still comes through as that raw number.
    ModelData_PMIType ret = (ModelData_PMIType)EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_Type(swigCPtr);
    return ret;
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIData_IsEmpty(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Builds a new native object through the private initialized-marker constructor above, so a
  /// parameterless instance also gets that constructor's pending-exception check.
  /// </summary>
  public ModelData_PMIData() : this(new ModelData_BaseObject.initialized()) {
  }

}

}
