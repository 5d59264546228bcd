/*
 * Wraps a native Netgen mesh-algorithm factory and its nested Parameters object, forwarding each
 * method to a P/Invoke call on the stored native pointer. Parameters exposes getter and setter
 * pairs for size limits, grading, segments per edge, curvature, optimisation step counts, a
 * volume-mesh switch and a granularity level. Each pair reads or writes the native object
 * directly. Factory and parameters share one ownership rule: Dispose deletes the native object
 * only when the wrapper owns it, then clears the handle. Settings reach the factory through
 * SetParameters, which passes the parameters' native pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class MeshAlgo_NetgenFactory : Base_MeshAlgoFactory {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class gets the upcast pointer while this class keeps the original for its own calls.
  /// That is why Dispose clears its own handle and then calls base.Dispose.
  /// </summary>
  public MeshAlgo_NetgenFactory(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(MeshAlgo_NetgenFactory obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_MeshAlgo_NetgenFactory(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Whenever the native delete above ran, the inherited ownership flag is already false at
      // this point.
      base.Dispose(disposing);
    }
  }

  public MeshAlgo_NetgenFactory() : this(EvdaRexMeshPINVOKE.new_MeshAlgo_NetgenFactory(), true) {
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetParameters(MeshAlgo_NetgenFactory.Parameters theParam) {
    EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_SetParameters(swigCPtr, MeshAlgo_NetgenFactory.Parameters.getCPtr(theParam));
    // Rethrows in managed code any error that the native SetParameters recorded as pending.
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  public class Parameters : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    /// <summary>
    /// Wraps an existing native parameters object. With cMemoryOwn false, this wrapper never
    /// deletes it.
    /// </summary>
    public Parameters(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(MeshAlgo_NetgenFactory.Parameters obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only when Dispose was not called, and frees the native parameters object if this
    /// wrapper owns it.
    /// </summary>
    ~Parameters() {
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
            EvdaRexMeshPINVOKE.delete_MeshAlgo_NetgenFactory_Parameters(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates a native parameters object owned by this wrapper, holding whatever values the native
    /// constructor sets.
    /// </summary>
    public Parameters() : this(EvdaRexMeshPINVOKE.new_MeshAlgo_NetgenFactory_Parameters(), true) {
    }

    public void SetGranularity(MeshAlgo_NetgenFactory.Parameters.GranularityType theVal) {
      // The enum is sent as its declaration index: Fine becomes 3 and Custom becomes 5. Reordering
      // the enum members therefore changes the values that native code receives.
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetGranularity(swigCPtr, (int)theVal);
    }

    public double GlobAbsMaxSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_GlobAbsMaxSize(swigCPtr);
      return ret;
    }

    public void SetGlobAbsMaxSize(double theGlobAbsMaxSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetGlobAbsMaxSize(swigCPtr, theGlobAbsMaxSize);
    }

    public double GlobRelMaxSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_GlobRelMaxSize(swigCPtr);
      return ret;
    }

    public void SetGlobRelMaxSize(double theGlobRelMaxSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetGlobRelMaxSize(swigCPtr, theGlobRelMaxSize);
    }

    public double LocRelMaxSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_LocRelMaxSize(swigCPtr);
      return ret;
    }

    public void SetLocRelMaxSize(double theLocRelMaxSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetLocRelMaxSize(swigCPtr, theLocRelMaxSize);
    }

    public double GlobAbsMinSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_GlobAbsMinSize(swigCPtr);
      return ret;
    }

    public void SetGlobAbsMinSize(double theGlobAbsMinSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetGlobAbsMinSize(swigCPtr, theGlobAbsMinSize);
    }

    public double GlobRelMinSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_GlobRelMinSize(swigCPtr);
      return ret;
    }

    public void SetGlobRelMinSize(double theGlobRelMinSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetGlobRelMinSize(swigCPtr, theGlobRelMinSize);
    }

    public double Grading() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_Grading(swigCPtr);
      return ret;
    }

    public void SetGrading(double theGrading) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetGrading(swigCPtr, theGrading);
    }

    /// <summary>
    /// Segment and optimisation step counts are unsigned, so negative values cannot be passed from
    /// C#.
    /// </summary>
    public uint SegPerEdge() {
      uint ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SegPerEdge(swigCPtr);
      return ret;
    }

    public void SetSegPerEdge(uint theSegPerEdge) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetSegPerEdge(swigCPtr, theSegPerEdge);
    }

    public double Crv() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_Crv(swigCPtr);
      return ret;
    }

    public void SetCrv(double theCrv) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetCrv(swigCPtr, theCrv);
    }

    public uint OptSteps() {
      uint ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_OptSteps(swigCPtr);
      return ret;
    }

    public void SetOptSteps(uint theOptSteps) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetOptSteps(swigCPtr, theOptSteps);
    }

    public bool IsVolumeMesh() {
      bool ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_IsVolumeMesh(swigCPtr);
      return ret;
    }

    public void SetIsVolumeMesh(bool theIsVolumeMesh) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetIsVolumeMesh(swigCPtr, theIsVolumeMesh);
    }

    public uint VolumeOptSteps() {
      uint ret = EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_VolumeOptSteps(swigCPtr);
      return ret;
    }

    public void SetVolumeOptSteps(uint theVolumeOptSteps) {
      EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_SetVolumeOptSteps(swigCPtr, theVolumeOptSteps);
    }

    public MeshAlgo_NetgenFactory.Parameters.GranularityType Granularity() {
      // Converts the native integer back with a plain cast. A value outside 0 to 5 yields an
      // unnamed GranularityType rather than an error.
      MeshAlgo_NetgenFactory.Parameters.GranularityType ret = (MeshAlgo_NetgenFactory.Parameters.GranularityType)EvdaRexMeshPINVOKE.MeshAlgo_NetgenFactory_Parameters_Granularity(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Members take the default values 0 through 5 in order, which are the integers exchanged by
    /// SetGranularity and Granularity.
    /// </summary>
    public enum GranularityType {
      VeryCoarse,
      Coarse,
      Moderate,
      Fine,
      VeryFine,
      Custom
    }

  }

}

}
