/*
 * Holds the settings a B-rep mesher reads, as a native parameter object reached through
 * EvdaRexCorePINVOKE. Each setter writes one value straight into the native object and each getter
 * reads it back, so nothing is cached on the managed side. A change is therefore seen at once by
 * every wrapper sharing the same native pointer, such as the view returned by
 * ModelAlgo_BRepMesher.Parameters. Enum values cross the boundary as int casts.
 * ComputationalMeshAlgo hands out a new owning wrapper. Ownership and disposal follow the same
 * pattern as the mesher: an owning instance deletes its native object once.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelAlgo_BRepMesherParameters : IDisposable {
  /// <summary>
  /// Native object address, kept reachable during each native call through HandleRef.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// False for the non-owning view a mesher hands out, so disposing that view leaves the native
  /// parameters alive.
  /// </summary>
  protected bool swigCMemOwn;

  public ModelAlgo_BRepMesherParameters(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_BRepMesherParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_BRepMesherParameters() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Deletes the native parameters only when this wrapper owns them. The handle is zeroed either
  /// way, so every later call here is a no-op.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_BRepMesherParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Granularity is sent as its underlying int, so Fine travels as 2 and Custom as 3.
  /// </summary>
  public ModelAlgo_BRepMesherParameters(ModelAlgo_BRepMesherParameters.Granularity theGranularity, bool theMergeFaceSets) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepMesherParameters__SWIG_0((int)theGranularity, theMergeFaceSets), true) {
  }

  public ModelAlgo_BRepMesherParameters(ModelAlgo_BRepMesherParameters.Granularity theGranularity) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepMesherParameters__SWIG_1((int)theGranularity), true) {
  }

  public ModelAlgo_BRepMesherParameters() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepMesherParameters__SWIG_2(), true) {
  }

  /// <summary>
  /// Builds the native object from theOther's handle and owns the result. A null theOther is sent
  /// as a zero handle, and a native error raised by that is rethrown here.
  /// </summary>
  public ModelAlgo_BRepMesherParameters(ModelAlgo_BRepMesherParameters theOther) : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BRepMesherParameters__SWIG_3(ModelAlgo_BRepMesherParameters.getCPtr(theOther)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetGranularity(ModelAlgo_BRepMesherParameters.Granularity theVal) {
    // No pending-exception check follows, and the native side receives whatever int the enum
    // holds, including values outside Coarse to Custom produced by an unchecked cast.
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetGranularity(swigCPtr, (int)theVal);
  }

  public ModelAlgo_BRepMesherParameters.Granularity GetGranularity() {
    // The native int is cast without validation, so an out-of-range number comes back as an
    // unnamed Granularity value rather than as an error.
    ModelAlgo_BRepMesherParameters.Granularity ret = (ModelAlgo_BRepMesherParameters.Granularity)EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_GetGranularity(swigCPtr);
    return ret;
  }

  public void SetChordalDeflection(double theValue) {
    // The double goes to native code with no range check on the managed side; zero or negative
    // values pass through unchanged.
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetChordalDeflection(swigCPtr, theValue);
  }

  public double ChordalDeflection() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_ChordalDeflection(swigCPtr);
    return ret;
  }

  public void SetIsRelativeChordalDeflection(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetIsRelativeChordalDeflection(swigCPtr, theValue);
  }

  public bool IsRelativeChordalDeflection() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_IsRelativeChordalDeflection(swigCPtr);
    return ret;
  }

  public void SetMaxEdgeLength(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetMaxEdgeLength(swigCPtr, theValue);
  }

  public double MaxEdgeLength() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_MaxEdgeLength(swigCPtr);
    return ret;
  }

  public void SetIsRelativeMaxEdgeLength(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetIsRelativeMaxEdgeLength(swigCPtr, theValue);
  }

  public bool IsRelativeMaxEdgeLength() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_IsRelativeMaxEdgeLength(swigCPtr);
    return ret;
  }

  public void SetAngularDeflection(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetAngularDeflection(swigCPtr, theValue);
  }

  public double AngularDeflection() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_AngularDeflection(swigCPtr);
    return ret;
  }

  public void SetTriangulatorVersion(ModelAlgo_BRepMesherParameters.TriangulatorVersion theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetTriangulatorVersion(swigCPtr, (int)theValue);
  }

  public ModelAlgo_BRepMesherParameters.TriangulatorVersion GetTriangulatorVersion() {
    // Native values 1 to 3 read as V1 to V3; any other int is cast as is, with no error.
    ModelAlgo_BRepMesherParameters.TriangulatorVersion ret = (ModelAlgo_BRepMesherParameters.TriangulatorVersion)EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_GetTriangulatorVersion(swigCPtr);
    return ret;
  }

  public bool MergeFaceSets() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_MergeFaceSets(swigCPtr);
    return ret;
  }

  public bool GenerateFaceMeshAssociations() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_GenerateFaceMeshAssociations(swigCPtr);
    return ret;
  }

  public bool PreserveVisualizationMesh() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_PreserveVisualizationMesh(swigCPtr);
    return ret;
  }

  public void SetSaveBRepToPolyAssociations(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetSaveBRepToPolyAssociations(swigCPtr, theValue);
  }

  public bool SaveBRepToPolyAssociations() {
    // Reads the same native flag that SetSaveBRepToPolyAssociations writes, with no managed copy
    // in between.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SaveBRepToPolyAssociations(swigCPtr);
    return ret;
  }

  public void SetSaveAppearances(bool theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetSaveAppearances(swigCPtr, theValue);
  }

  public bool SaveAppearances() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SaveAppearances(swigCPtr);
    return ret;
  }

  public Base_MeshAlgoFactory ComputationalMeshAlgo() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_ComputationalMeshAlgo(swigCPtr);
    // The returned factory owns its pointer, so disposing it deletes that native object; a null
    // native result gives null.
    return (cPtr == IntPtr.Zero) ? null : new Base_MeshAlgoFactory(cPtr, true);
  }

  public void SetMergeFaceSets(bool theIsMerge) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetMergeFaceSets(swigCPtr, theIsMerge);
  }

  public void SetGenerateFaceMeshAssociations(bool theIsGenMap) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetGenerateFaceMeshAssociations(swigCPtr, theIsGenMap);
  }

  public bool GenerateUVCoordinates() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_GenerateUVCoordinates(swigCPtr);
    return ret;
  }

  public void SetGenerateUVCoordinates(bool theIsGet) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetGenerateUVCoordinates(swigCPtr, theIsGet);
  }

  public void SetPreserveVisualizationMesh(bool theIsPreserve) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetPreserveVisualizationMesh(swigCPtr, theIsPreserve);
  }

  public void SetComputationalMeshAlgo(Base_MeshAlgoFactory theMeshAlgoFactory) {
    // A null factory is sent as a zero handle; a native error recorded during the call is rethrown
    // here.
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BRepMesherParameters_SetComputationalMeshAlgo(swigCPtr, Base_MeshAlgoFactory.getCPtr(theMeshAlgoFactory));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Underlying ints are implicit: Coarse 0, Medium 1, Fine 2, Custom 3. These are the numbers
  /// passed to and read from native code.
  /// </summary>
  public enum Granularity {
    Coarse,
    Medium,
    Fine,
    Custom
  }

  /// <summary>
  /// Explicit values start at 1, so this enum's default value, 0, matches none of the named
  /// members.
  /// </summary>
  public enum TriangulatorVersion {
    V1 = 1,
    V2 = 2,
    V3 = 3
  }

}

}
