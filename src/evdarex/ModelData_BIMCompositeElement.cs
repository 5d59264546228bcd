/*
 * Wraps a native composite element that groups other elements. Add attaches child elements, and
 * NumberOfElements and Accept query and walk the children in native code. The nested
 * ElementIterator steps through the children one by one from managed code. The iterator holds its
 * own native handle, separate from the composite's, and frees it through Dispose or its finalizer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMCompositeElement : ModelData_BIMElement {
  private HandleRef swigCPtr;

  public ModelData_BIMCompositeElement(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMCompositeElement obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMCompositeElement(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMCompositeElement() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMCompositeElement(), true) {
  }

  /// <summary>
  /// After the native add, any pending native exception is thrown here.
  /// </summary>
  public void Add(ModelData_BIMElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_Add(swigCPtr, ModelData_BIMElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public uint NumberOfElements() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_NumberOfElements(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The visitor is handed over as a native pointer, so the traversal itself runs in native code.
  /// </summary>
  public void Accept(ModelData_BIMVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_Accept(swigCPtr, ModelData_BIMVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This class derives from no other wrapper, so it keeps its own ownership flag and finalizer
  /// instead of relying on a base Dispose. The typical loop builds it on a composite and calls Next
  /// while HasNext returns true.
  /// </summary>
  public class ElementIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public ElementIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_BIMCompositeElement.ElementIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Dispose(false) from the finalizer still deletes an owned native iterator, so an iterator
    /// that was never disposed is freed once it is collected.
    /// </summary>
    ~ElementIterator() {
      Dispose(false);
    }

    /// <summary>
    /// SuppressFinalize after an explicit Dispose stops the finalizer from repeating the same
    /// cleanup.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMCompositeElement_ElementIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// The iterator owns its own native handle; the composite passed in is only referenced by
    /// pointer.
    /// </summary>
    public ElementIterator(ModelData_BIMCompositeElement theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMCompositeElement_ElementIterator(ModelData_BIMCompositeElement.getCPtr(theElement)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_ElementIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_BIMElement Next() {
      // The wrapper is created without ownership, so it does not delete the child. It is typed as
      // ModelData_BIMElement whatever the child's actual kind, and a subclass's CompareType can
      // test that kind.
      ModelData_BIMElement ret = new ModelData_BIMElement(EvdaRexCorePINVOKE.evdarex_ModelData_BIMCompositeElement_ElementIterator_Next(swigCPtr), false);
      return ret;
    }

  }

}

}
