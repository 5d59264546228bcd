/*
 * Wraps a native PMI semantic element and its component iterator as managed objects that hold
 * native pointers and forward every call through EvdaRexCorePINVOKE. A new element is created
 * natively, components are added and counted on the native side, and they are reached either
 * through Accept with a visitor or by stepping a ComponentIterator with HasNext and then Next.
 * Each wrapper deletes its native object on Dispose only while it owns it.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PMISemanticElement : ModelData_BaseObject {
  /// <summary>
  /// Holds the pointer as this type, while the base constructor receives the upcast form of the
  /// same native object.
  /// </summary>
  private HandleRef swigCPtr;

  public ModelData_PMISemanticElement(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null element becomes a zero handle rather than throwing, so callers can pass null straight
  /// to native calls.
  /// </summary>
  public static HandleRef getCPtr(ModelData_PMISemanticElement obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Clears the ownership flag before deleting, so a repeated Dispose cannot delete twice, and
  /// zeroes the handle before the base class releases its own state.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticElement(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private ModelData_PMISemanticElement(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticElement(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    // A native error recorded during construction is rethrown here as a managed exception.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  new public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_GetTypeId();
    return ret;
  }

  public void AddComponent(ModelData_PMISemanticElementComponent theComponent) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_AddComponent(swigCPtr, ModelData_PMISemanticElementComponent.getCPtr(theComponent));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_IsEmpty(swigCPtr);
    return ret;
  }

  public uint NumberOfComponents() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_NumberOfComponents(swigCPtr);
    return ret;
  }

  public void Accept(ModelData_PMISemanticElementComponentVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_Accept(swigCPtr, ModelData_PMISemanticElementComponentVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates a new native element owned by this wrapper, going through the private tag constructor.
  /// </summary>
  public ModelData_PMISemanticElement() : this(new ModelData_BaseObject.initialized()) {
  }

  public class ComponentIterator : global::System.IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public ComponentIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_PMISemanticElement.ComponentIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ComponentIterator() {
      Dispose(false);
    }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticElement_ComponentIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// The iterator is created natively from the element's handle and is owned by this wrapper.
    /// </summary>
    public ComponentIterator(ModelData_PMISemanticElement theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticElement_ComponentIterator(ModelData_PMISemanticElement.getCPtr(theElement)), true) {
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_ComponentIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_PMISemanticElementComponent Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElement_ComponentIterator_Next__SWIG_0(swigCPtr);
      // A zero pointer from native code yields null; otherwise the component wrapper is created
      // with ownership set.
      return (cPtr == IntPtr.Zero) ? null : new ModelData_PMISemanticElementComponent(cPtr, true);
    }
  }

}
}
