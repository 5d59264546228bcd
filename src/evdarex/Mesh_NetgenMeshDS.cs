/*
 * Wraps a native Netgen mesh data structure that the writer classes take as input. Callers assign
 * boundary-condition indices to model faces, set the number and names of boundary conditions, and
 * query point and element counts. They can also ask the native mesh to refine uniformly or to
 * become second order. Each of these is one P/Invoke call on the stored pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Mesh_NetgenMeshDS : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Mesh_NetgenMeshDS(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Mesh_NetgenMeshDS obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Mesh_NetgenMeshDS() {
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
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenMeshDS(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Mesh_NetgenMeshDS() : this(EvdaRexMeshPINVOKE.new_Mesh_NetgenMeshDS(), true) {
  }

  public bool SetFaceBCIndex(ModelData_Face theFace, int theBCIndex) {
    // Returns the native success flag unchanged and, unlike SetBCName, does not check for a
    // pending native exception.
    bool ret = EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_SetFaceBCIndex(swigCPtr, ModelData_Face.getCPtr(theFace), theBCIndex);
    return ret;
  }

  public void SetNumberOfBCs(uint theNum) {
    EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_SetNumberOfBCs(swigCPtr, theNum);
  }

  public void SetBCName(int theBCIndex, Base_String theName) {
    EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_SetBCName(swigCPtr, theBCIndex, Base_String.getCPtr(theName));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each count is read from the native mesh on every call; this wrapper caches nothing.
  /// </summary>
  public uint NumberOfPoints() {
    uint ret = EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_NumberOfPoints(swigCPtr);
    return ret;
  }

  public uint NumberOfBoundaryFaces() {
    uint ret = EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_NumberOfBoundaryFaces(swigCPtr);
    return ret;
  }

  public uint NumberOfSurfaceElements() {
    uint ret = EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_NumberOfSurfaceElements(swigCPtr);
    return ret;
  }

  public uint NumberOfVolumeElements() {
    uint ret = EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_NumberOfVolumeElements(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Returns nothing; any change shows only through later native queries such as the counts above.
  /// </summary>
  public void RefineUniform() {
    EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_RefineUniform(swigCPtr);
  }

  public void MakeSecondOrder() {
    EvdaRexMeshPINVOKE.Mesh_NetgenMeshDS_MakeSecondOrder(swigCPtr);
  }

}

}
