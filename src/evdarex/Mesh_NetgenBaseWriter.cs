/*
 * Holds a native mesh writer and exposes WriteFile, which the format-specific writer classes
 * inherit. Those subclasses delete the native object through their own delete call, then run this
 * Dispose to clear the base handle.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_NetgenBaseWriter : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Mesh_NetgenBaseWriter(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Mesh_NetgenBaseWriter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Mesh_NetgenBaseWriter() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenBaseWriter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Passes the mesh and file name as native pointers and returns the native result flag. A pending
  /// native error is rethrown before that flag is returned.
  /// </summary>
  public bool WriteFile(Mesh_NetgenMeshDS theNetgenMeshDS, Base_String theFileName) {
    bool ret = EvdaRexMeshPINVOKE.Mesh_NetgenBaseWriter_WriteFile(swigCPtr, Mesh_NetgenMeshDS.getCPtr(theNetgenMeshDS), Base_String.getCPtr(theFileName));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
