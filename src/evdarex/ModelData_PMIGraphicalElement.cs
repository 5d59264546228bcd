/*
 * Wraps a native PMI graphical element, a container of graphical components with an associated
 * plane, for use from managed code. Components are added with AddComponent. They are reached
 * either through the nested ComponentIterator or by passing a visitor to Accept, which hands the
 * visitor's native pointer to the element. Native calls that can fail leave a pending exception,
 * which is rethrown straight after the call. The public parameterless constructor builds a new
 * owned native element by way of the private constructor that takes an initialized token.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIGraphicalElement : ModelData_BaseObject {
  /// <summary>
  /// Pointer typed as this class. The base class holds the upcast pointer.
  /// </summary>
  private HandleRef swigCPtr;

  public ModelData_PMIGraphicalElement(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIGraphicalElement obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIGraphicalElement(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Runs the native constructor with the token's pointer and wraps the result as owned. It then
  /// rethrows any exception the native side left pending, so a failed construction surfaces as a
  /// managed exception.
  /// </summary>
  private ModelData_PMIGraphicalElement(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIGraphicalElement(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static new int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_GetTypeId();
    return ret;
  }

  public void SetPlane(ModelData_PMIPlane thePlane) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_SetPlane(swigCPtr, ModelData_PMIPlane.getCPtr(thePlane));
  }

  public ModelData_PMIPlane Plane() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_Plane(swigCPtr);
    // Each call creates a separate wrapper that owns the returned pointer and frees it on Dispose.
    // A zero pointer yields null.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIPlane(cPtr, true);
  }

  public void AddComponent(ModelData_PMIGraphicalElementComponent theComponent) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_AddComponent(swigCPtr, ModelData_PMIGraphicalElementComponent.getCPtr(theComponent));
    // Checked right after the native call, so a native failure while adding becomes a managed
    // exception here.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_IsEmpty(swigCPtr);
    return ret;
  }

  public uint NumberOfComponents() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_NumberOfComponents(swigCPtr);
    return ret;
  }

  public void Accept(ModelData_PMIGraphicalElementComponentVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_Accept(swigCPtr, ModelData_PMIGraphicalElementComponentVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates a fresh initialized token and passes it to the private constructor, which builds and
  /// owns the native element.
  /// </summary>
  public ModelData_PMIGraphicalElement() : this(new ModelData_BaseObject.initialized()) {
  }

  /// <summary>
  /// Iterator over an element's components, backed by its own native object. Unlike the wrappers
  /// above it has no managed base class. It frees the native iterator in Dispose or, if Dispose is
  /// never called, in the finalizer.
  /// </summary>
  public class ComponentIterator : IDisposable {
    protected bool swigCMemOwn;
    private HandleRef swigCPtr;

    public ComponentIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_PMIGraphicalElement.ComponentIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ComponentIterator() {
      // Finalizer path: disposing is false, but an owned native iterator is still freed.
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIGraphicalElement_ComponentIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public ComponentIterator(ModelData_PMIGraphicalElement theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIGraphicalElement_ComponentIterator(ModelData_PMIGraphicalElement.getCPtr(theElement)), true) {
    }

    /// <summary>
    /// Call this before each Next, for example while (it.HasNext()) { var c = it.Next(); }.
    /// </summary>
    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_ComponentIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_PMIGraphicalElementComponent Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElement_ComponentIterator_Next__SWIG_0(swigCPtr);
      // Each returned component is a new wrapper that owns its pointer. A zero pointer yields
      // null.
      return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIGraphicalElementComponent(cPtr, true);
    }
  }

}

}
