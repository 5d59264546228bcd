/*
 * Wraps a native host object, the base of the building wrapper, that contains other BIM objects.
 * NumberOfElements and Accept are answered by native code. The nested ObjectIterator steps through
 * the contents one at a time and yields each as a ModelData_BIMBaseObject wrapper that does not
 * own its native object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMHost : ModelData_BIMBaseObject {
  private HandleRef swigCPtr;

  public ModelData_BIMHost(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMHost_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMHost obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMHost(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_BIMHost() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMHost(), true) {
  }

  /// <summary>
  /// The count comes straight from native code as an unsigned 32-bit value.
  /// </summary>
  public uint NumberOfElements() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMHost_NumberOfElements(swigCPtr);
    return ret;
  }

  public void Accept(ModelData_BIMVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMHost_Accept(swigCPtr, ModelData_BIMVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static bool CompareType(ModelData_BIMBaseObject theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMHost_CompareType(ModelData_BIMBaseObject.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// This iterator has the same shape as the composite's ElementIterator but yields
  /// ModelData_BIMBaseObject, so a subclass's CompareType is needed to tell what each item is.
  /// </summary>
  public class ObjectIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    /// <summary>
    /// The caller decides ownership here; the public constructor that takes a host always passes
    /// true.
    /// </summary>
    public ObjectIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_BIMHost.ObjectIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ObjectIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Locking on the instance means concurrent Dispose calls, including one from the finalizer
    /// thread, delete the native iterator at most once.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMHost_ObjectIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// A null host is passed as a zero pointer; any resulting native exception is thrown after the
    /// wrapper exists, and that wrapper still owns whatever handle was returned.
    /// </summary>
    public ObjectIterator(ModelData_BIMHost theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMHost_ObjectIterator(ModelData_BIMHost.getCPtr(theElement)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMHost_ObjectIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Each call builds a new wrapper created without ownership of the object inside the host.
    /// </summary>
    public ModelData_BIMBaseObject Next() {
      ModelData_BIMBaseObject ret = new ModelData_BIMBaseObject(EvdaRexCorePINVOKE.evdarex_ModelData_BIMHost_ObjectIterator_Next(swigCPtr), false);
      return ret;
    }

  }

}

}
