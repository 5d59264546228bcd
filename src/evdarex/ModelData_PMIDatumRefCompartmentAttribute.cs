/*
 * Wraps a native compartment attribute that collects datum references and modifier attributes in
 * two indexed lists. A reference can be a single datum reference attribute or a nested
 * compartment, selected by the AddReference overload. References are read back through
 * NumberOfReferences and Reference(index) as the common ModelData_PMISemanticAttribute type.
 * Modifiers use their own add, count and index methods in the same way. The only constructor wraps
 * an existing native pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIDatumRefCompartmentAttribute : ModelData_PMISemanticAttribute {
  private HandleRef swigCPtr;

  public ModelData_PMIDatumRefCompartmentAttribute(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIDatumRefCompartmentAttribute obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIDatumRefCompartmentAttribute(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_GetTypeId();
    return ret;
  }

  public void AddReference(ModelData_PMIDatumRefAttribute theReference) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_AddReference__SWIG_0(swigCPtr, ModelData_PMIDatumRefAttribute.getCPtr(theReference));
  }

  /// <summary>
  /// This overload nests one compartment inside another, and the nested one is counted as a single
  /// reference.
  /// </summary>
  public void AddReference(ModelData_PMIDatumRefCompartmentAttribute theReference) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_AddReference__SWIG_1(swigCPtr, ModelData_PMIDatumRefCompartmentAttribute.getCPtr(theReference));
  }

  public uint NumberOfReferences() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_NumberOfReferences(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The result is typed as the base attribute even when the entry is a nested compartment.
  /// theIndex is passed on without a check here, so bound it with NumberOfReferences. A zero
  /// pointer gives null; anything else gives a new owning wrapper.
  /// </summary>
  public ModelData_PMISemanticAttribute Reference(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_Reference(swigCPtr, theIndex);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMISemanticAttribute(cPtr, true);
  }

  public void AddModifierAttribute(ModelData_PMIModifierAttribute theAttribute) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_AddModifierAttribute(swigCPtr, ModelData_PMIModifierAttribute.getCPtr(theAttribute));
  }

  public uint NumberOfModifierAttributes() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_NumberOfModifierAttributes(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Same shape as Reference: the index is passed unchecked, a zero pointer gives null, and
  /// anything else gives a new owning wrapper.
  /// </summary>
  public ModelData_PMIModifierAttribute ModifierAttribute(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDatumRefCompartmentAttribute_ModifierAttribute(swigCPtr, theIndex);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIModifierAttribute(cPtr, true);
  }

}

}
