/*
 * Provides a neutral-format mesh writer that inherits WriteFile unchanged. This class only
 * creates, tracks and deletes its own native object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_NetgenNeutralWriter : Mesh_NetgenBaseWriter {
  private HandleRef swigCPtr;

  public Mesh_NetgenNeutralWriter(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexMeshPINVOKE.Mesh_NetgenNeutralWriter_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Mesh_NetgenNeutralWriter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenNeutralWriter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // swigCMemOwn was cleared above when this wrapper owned the object, so the base step only
      // zeroes its upcast handle.
      base.Dispose(disposing);
    }
  }

  public Mesh_NetgenNeutralWriter() : this(EvdaRexMeshPINVOKE.new_Mesh_NetgenNeutralWriter(), true) {
  }

}

}
