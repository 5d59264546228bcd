/*
 * Wraps a native writer-parameters object in a managed class: each getter and setter passes the
 * held pointer to a matching EvdaRexSTEPPINVOKE function and converts enums to and from int. The
 * constructor gives Base_WriterParameters an upcast pointer but keeps its own. Dispose deletes the
 * native object only when this wrapper owns it, then zeroes the handle, so later calls pass a zero
 * handle.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class STEP_WriterParameters : Base_WriterParameters {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the pointer converted by STEP_WriterParameters_SWIGUpcast, while this
  /// class keeps the unconverted cPtr for its own calls.
  /// </summary>
  public STEP_WriterParameters(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexSTEPPINVOKE.STEP_WriterParameters_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(STEP_WriterParameters obj) {
    // A null wrapper maps to a zero handle, so callers never dereference null.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing the ownership flag before deleting, under the lock, keeps a repeated Dispose
          // from deleting the same native object twice.
          swigCMemOwn = false;
          EvdaRexSTEPPINVOKE.delete_STEP_WriterParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // The base class is disposed even when this handle was already zero.
      base.Dispose(disposing);
    }
  }

  public STEP_WriterParameters() : this(EvdaRexSTEPPINVOKE.new_STEP_WriterParameters(), true) {
  }

  public BRepRepresentationType PreferredBRepRepresentationType() {
    // An int outside the declared members still casts without error, giving an unnamed enum value.
    BRepRepresentationType ret = (BRepRepresentationType)EvdaRexSTEPPINVOKE.STEP_WriterParameters_PreferredBRepRepresentationType(swigCPtr);
    return ret;
  }

  public ExternalReferencesModeType ExternalReferencesMode() {
    ExternalReferencesModeType ret = (ExternalReferencesModeType)EvdaRexSTEPPINVOKE.STEP_WriterParameters_ExternalReferencesMode(swigCPtr);
    return ret;
  }

  public VersionType Version() {
    VersionType ret = (VersionType)EvdaRexSTEPPINVOKE.STEP_WriterParameters_Version(swigCPtr);
    return ret;
  }

  public bool WritePCurves() {
    bool ret = EvdaRexSTEPPINVOKE.STEP_WriterParameters_WritePCurves(swigCPtr);
    return ret;
  }

  public SchemaType SchemaVersion() {
    SchemaType ret = (SchemaType)EvdaRexSTEPPINVOKE.STEP_WriterParameters_SchemaVersion__SWIG_0(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The enum's int value passes through unchanged, for example NonManifoldSurface as 3.
  /// </summary>
  public void SetPreferredBRepRepresentationType(BRepRepresentationType thePreferredBRepRepresentationType) {
    EvdaRexSTEPPINVOKE.STEP_WriterParameters_SetPreferredBRepRepresentationType(swigCPtr, (int)thePreferredBRepRepresentationType);
  }

  public void SetExternalReferencesMode(ExternalReferencesModeType theExternalReferencesMode) {
    EvdaRexSTEPPINVOKE.STEP_WriterParameters_SetExternalReferencesMode(swigCPtr, (int)theExternalReferencesMode);
  }

  public void SetVersion(VersionType theVersion) {
    EvdaRexSTEPPINVOKE.STEP_WriterParameters_SetVersion(swigCPtr, (int)theVersion);
  }

  public void SetWritePCurves(bool theWritePCurves) {
    EvdaRexSTEPPINVOKE.STEP_WriterParameters_SetWritePCurves(swigCPtr, theWritePCurves);
  }

  public enum VersionType {
    /// <summary>
    /// Numbering starts at 1, so V2 is 2 and no member is 0.
    /// </summary>
    V1 = 1,
    V2
  }

  public enum BRepRepresentationType {
    Auto = 0,
    AdvancedBRep,
    ManifoldSurface,
    NonManifoldSurface,
    EdgeBasedWireframe
  }

  public enum ExternalReferencesModeType {
    Monolithic = 0,
    PerPart,
    PerAssembly
  }

  public enum SchemaType {
    AP214 = 0,
    AP242
  }

}

}
