/*
 * Wraps a native record of a missing external reference. It exposes the scene graph element that
 * holds the reference and the file path it names. Each accessor returns a new wrapper that owns
 * the pointer native code returned. The record itself is freed through Dispose or the finalizer
 * when this wrapper owns it.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Base_MissingExternalReference : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_MissingExternalReference(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_MissingExternalReference obj) {
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_MissingExternalReference() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_MissingExternalReference(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  public Base_MissingExternalReference() : this(EvdaRexCorePINVOKE.new_evdarex_Base_MissingExternalReference(), true) {
  }

  public ModelData_SceneGraphElement ParentElement() {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_Base_MissingExternalReference_ParentElement(swigCPtr);
    // A zero pointer from native code becomes null rather than a wrapper around nothing. A
    // non-zero result gets a wrapper that owns it.
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_SceneGraphElement(cPtr, true);
  }

  public Base_UTF16String FilePath() {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_Base_MissingExternalReference_FilePath(swigCPtr);
    // Unlike ParentElement there is no zero check here, so a wrapper is always returned.
    return new Base_UTF16String(cPtr, true);
  }
}

}
