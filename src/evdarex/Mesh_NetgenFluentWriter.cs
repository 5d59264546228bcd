/*
 * Provides a Fluent mesh writer that inherits WriteFile unchanged. This class only creates, tracks
 * and deletes its own native object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_NetgenFluentWriter : Mesh_NetgenBaseWriter {
  private HandleRef swigCPtr;

  public Mesh_NetgenFluentWriter(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexMeshPINVOKE.Mesh_NetgenFluentWriter_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Mesh_NetgenFluentWriter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenFluentWriter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // swigCMemOwn is already false whenever the delete above ran, so the base Dispose only
      // zeroes its upcast handle.
      base.Dispose(disposing);
    }
  }

  public Mesh_NetgenFluentWriter() : this(EvdaRexMeshPINVOKE.new_Mesh_NetgenFluentWriter(), true) {
  }

}

}
