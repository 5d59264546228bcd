/*
 * Wraps a native set of mesh simplification settings: a degree chosen from three levels, a maximum
 * deviation and a force flag. Each accessor reads or writes the native object directly, so any
 * other wrapper of the same pointer sees the change. None of these accessors checks for a pending
 * native exception.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelSimplifier_MeshSimplifierParameters : IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelSimplifier_MeshSimplifierParameters(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelSimplifier_MeshSimplifierParameters obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelSimplifier_MeshSimplifierParameters() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Locked against a concurrent finalizer. The ownership flag is cleared before the delete so a
  /// repeated call cannot delete twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_MeshSimplifierParameters(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Declaration order gives Low 0, Medium 1 and High 2. The native side must use the same
  /// numbering, since the values cross as plain ints.
  /// </summary>
  public enum DegreeOfSimplificationType {
    Low,
    Medium,
    High
  }

  public ModelSimplifier_MeshSimplifierParameters() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_MeshSimplifierParameters(), true) {
  }

  public ModelSimplifier_MeshSimplifierParameters.DegreeOfSimplificationType DegreeOfSimplification() {
    // The cast does not validate its input. For example, a native value of 3 comes back as an
    // unnamed DegreeOfSimplificationType rather than raising an error.
    ModelSimplifier_MeshSimplifierParameters.DegreeOfSimplificationType ret = (ModelSimplifier_MeshSimplifierParameters.DegreeOfSimplificationType)EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierParameters_DegreeOfSimplification(swigCPtr);
    return ret;
  }

  public void SetDegreeOfSimplification(ModelSimplifier_MeshSimplifierParameters.DegreeOfSimplificationType theValue) {
    // The enum crosses as its int value, so Medium is sent as 1.
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierParameters_SetDegreeOfSimplification(swigCPtr, (int)theValue);
  }

  public double MaxDeviation() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierParameters_MaxDeviation(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The value is passed as given, with no range check on this side.
  /// </summary>
  public void SetMaxDeviation(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierParameters_SetMaxDeviation(swigCPtr, theValue);
  }

  public bool ForceSimplification() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierParameters_ForceSimplification(swigCPtr);
    return ret;
  }

  public void SetForceSimplification(bool theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierParameters_SetForceSimplification(swigCPtr, theValue);
  }
}
}
