/*
 * Base wrapper for native semantic element components, which hold a list of semantic attributes
 * that can be added, counted and walked. Traversal goes either through Accept with one of two
 * visitor types, or through the nested AttributeIterator. The iterator keeps its own native handle
 * and ownership flag and implements IDisposable directly instead of deriving from
 * ModelData_BaseObject. Adding an attribute and both Accept calls rethrow any error the native
 * side left pending.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMISemanticElementComponent : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_PMISemanticElementComponent(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMISemanticElementComponent obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticElementComponent(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public void AddAttribute(ModelData_PMISemanticAttribute theAttribute) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_AddAttribute(swigCPtr, ModelData_PMISemanticAttribute.getCPtr(theAttribute));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool HasAttributes() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_HasAttributes(swigCPtr);
    return ret;
  }

  public uint NumberOfAttributes() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_NumberOfAttributes(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The overload is chosen by the visitor's static type at compile time, and each routes to its
  /// own native entry point.
  /// </summary>
  public void Accept(ModelData_PMISemanticAttributeVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_Accept__SWIG_0(swigCPtr, ModelData_PMISemanticAttributeVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void Accept(ModelData_PMISemanticElementComponentVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_Accept__SWIG_1(swigCPtr, ModelData_PMISemanticElementComponentVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public class AttributeIterator : global::System.IDisposable {
    private HandleRef swigCPtr;
    /// <summary>
    /// True means this wrapper must delete the native iterator. Dispose clears the flag before
    /// deleting, so the delete runs at most once.
    /// </summary>
    protected bool swigCMemOwn;

    public AttributeIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_PMISemanticElementComponent.AttributeIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// The finalizer passes false, but Dispose(bool) does the same work either way. An owning
    /// iterator that was never disposed is still released when it is collected.
    /// </summary>
    ~AttributeIterator() {
      Dispose(false);
    }

    /// <summary>
    /// SuppressFinalize after cleanup keeps the finalizer from running a second pass that would
    /// find the handle already zeroed.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      // The lock keeps a Dispose call and the finalizer from both passing the non-zero check at
      // once.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticElementComponent_AttributeIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates a native iterator over theElement's attributes, owned by this wrapper, and rethrows
    /// any pending native error.
    /// </summary>
    public AttributeIterator(ModelData_PMISemanticElementComponent theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticElementComponent_AttributeIterator(ModelData_PMISemanticElementComponent.getCPtr(theElement)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_AttributeIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// The usual loop is while (it.HasNext()) { var a = it.Next(); }. A zero pointer gives null,
    /// and any other result is a new wrapper that owns its native attribute.
    /// </summary>
    public ModelData_PMISemanticAttribute Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponent_AttributeIterator_Next__SWIG_0(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_PMISemanticAttribute(cPtr, true);
    }

  }

}

}
