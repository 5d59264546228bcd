/*
 * Provides an Abaqus mesh writer that adds no methods of its own. Writing goes through the
 * inherited WriteFile; this class only creates, tracks and deletes its native object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_NetgenAbaqusWriter : Mesh_NetgenBaseWriter {
  private HandleRef swigCPtr;

  public Mesh_NetgenAbaqusWriter(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexMeshPINVOKE.Mesh_NetgenAbaqusWriter_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Mesh_NetgenAbaqusWriter obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenAbaqusWriter(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Because swigCMemOwn was cleared above, the base Dispose only zeroes its upcast handle and
      // does not delete the native writer again.
      base.Dispose(disposing);
    }
  }

  public Mesh_NetgenAbaqusWriter() : this(EvdaRexMeshPINVOKE.new_Mesh_NetgenAbaqusWriter(), true) {
  }

}

}
