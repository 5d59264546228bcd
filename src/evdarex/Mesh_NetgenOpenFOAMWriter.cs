/*
 * Wraps a native mesh writer handle and forwards each call to EvdaRexMeshPINVOKE. The constructor
 * gives Mesh_NetgenBaseWriter the upcast pointer but keeps the un-cast pointer in its own field.
 * SetBCProvider and SetCompression pass that own pointer to the native side. Dispose releases this
 * level before the base level.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_NetgenOpenFOAMWriter : Mesh_NetgenBaseWriter {
  /// <summary>
  /// Hides the base handle. This one keeps the pointer as this type, while the base gets the upcast
  /// pointer, and the two values may differ.
  /// </summary>
  private new HandleRef swigCPtr;

  public Mesh_NetgenOpenFOAMWriter(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexMeshPINVOKE.Mesh_NetgenOpenFOAMWriter_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Mesh_NetgenOpenFOAMWriter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes the native writer only when owned, then zeroes the handle so repeated calls do
  /// nothing. swigCMemOwn is set false before base.Dispose runs, so the flag no longer marks
  /// ownership at that point.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if( swigCMemOwn ) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenOpenFOAMWriter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public Mesh_NetgenOpenFOAMWriter() : this(EvdaRexMeshPINVOKE.new_Mesh_NetgenOpenFOAMWriter(), true) {
  }

  public void SetBCProvider(Mesh_NetgenOpenFOAMBCProvider theBCProvider) {
    EvdaRexMeshPINVOKE.Mesh_NetgenOpenFOAMWriter_SetBCProvider(swigCPtr, Mesh_NetgenOpenFOAMBCProvider.getCPtr(theBCProvider));
    // The native call reports failure by leaving a pending exception, which is rethrown here.
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetCompression( bool theFlag ) {
    EvdaRexMeshPINVOKE.Mesh_NetgenOpenFOAMWriter_SetCompression(swigCPtr,theFlag);
  }
}

}
