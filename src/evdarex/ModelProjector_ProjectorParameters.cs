/*
 * Holds projector settings in a native object and exposes each setting as a getter and setter that
 * call straight through to it. Only SetBodyNameFormer checks the pending-exception slot; the other
 * setters and getters pass values through with no error check. The mode enum crosses the boundary
 * as a plain int.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelProjector_ProjectorParameters : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelProjector_ProjectorParameters(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelProjector_ProjectorParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelProjector_ProjectorParameters() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Clearing the ownership flag before deleting keeps a repeated Dispose or the finalizer from
  /// deleting the native object twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelProjector_ProjectorParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The wrapper owns the native parameters it creates; a projector receives them through
  /// SetParameters.
  /// </summary>
  public ModelProjector_ProjectorParameters() : this(EvdaRexAdvGeomPINVOKE.new_ModelProjector_ProjectorParameters(), true) {
  }

  public void SetProcessImplicitIntersections(bool theProcess) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SetProcessImplicitIntersections(swigCPtr, theProcess);
  }

  public bool ProcessImplicitIntersections() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_ProcessImplicitIntersections(swigCPtr);
    return ret;
  }

  public void SetDiscardSmoothEdges(bool theDiscard) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SetDiscardSmoothEdges(swigCPtr, theDiscard);
  }

  public bool DiscardSmoothEdges() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_DiscardSmoothEdges(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The enum is sent as its integer value: PreferQuality is 0 and PreferSpeed is 1.
  /// </summary>
  public void SetMode(ModelProjector_ProjectorParameters.ModeType theMode) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SetMode(swigCPtr, (int)theMode);
  }

  /// <summary>
  /// The int from native code is cast back without checking, so a value other than 0 or 1 yields an
  /// undefined ModeType instead of an exception.
  /// </summary>
  public ModelProjector_ProjectorParameters.ModeType Mode() {
    ModelProjector_ProjectorParameters.ModeType ret = (ModelProjector_ProjectorParameters.ModeType)EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_Mode(swigCPtr);
    return ret;
  }

  public void SetSmoothEdgeAngle(double theAngle) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SetSmoothEdgeAngle(swigCPtr, theAngle);
  }

  public double SmoothEdgeAngle() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SmoothEdgeAngle(swigCPtr);
    return ret;
  }

  public void SetAllowConcurrency(bool theAllow) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SetAllowConcurrency(swigCPtr, theAllow);
  }

  public bool AllowConcurrency() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_AllowConcurrency(swigCPtr);
    return ret;
  }

  public void SetBodyNameFormer(SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t theBodyNameFormer) {
    EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_SetBodyNameFormer(swigCPtr, SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t.getCPtr(theBodyNameFormer));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned wrapper does not own the native pointer, so disposing it leaves the native object
  /// alone.
  /// </summary>
  public SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t BodyNameFormer() {
    SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t ret = new SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t(EvdaRexAdvGeomPINVOKE.ModelProjector_ProjectorParameters_BodyNameFormer(swigCPtr), false);
    return ret;
  }

  /// <summary>
  /// The member order fixes the integer values exchanged with native code, so reordering them
  /// changes what is sent.
  /// </summary>
  public enum ModeType {
    PreferQuality,
    PreferSpeed
  }

}
}
