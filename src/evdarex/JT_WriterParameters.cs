/*
 * Wraps a native JT writer settings object: the class holds a handle to it, and each getter or
 * setter forwards that handle to a matching EvdaRexJTPINVOKE function. Enum values cross the
 * boundary as ints and come back through casts. Dispose frees the native object once, if this
 * wrapper owns it, then clears the handle and chains to the base class.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class JT_WriterParameters : Base_WriterParameters {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class gets the upcast pointer for its own calls, while swigCPtr keeps the unconverted
  /// pointer that this class's native functions expect.
  /// </summary>
  public JT_WriterParameters(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexJTPINVOKE.JT_WriterParameters_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(JT_WriterParameters obj) {
    // A null wrapper maps to a zero handle, so native code receives a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    // The lock keeps two concurrent Dispose calls from both reaching the delete.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The ownership flag is cleared before the delete, so the native object is freed at most
          // once.
          swigCMemOwn = false;
          EvdaRexJTPINVOKE.delete_JT_WriterParameters(swigCPtr);
        }
        // Zeroing the handle makes any later Dispose skip straight to the base call.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public enum FileSplitModeType {
    Monolithic,
    PerPart,
    Shattered
  }

  public enum LayerConversionType {
    None,
    LayerFilter,
    RefSet
  }

  public JT_WriterParameters() : this(EvdaRexJTPINVOKE.new_JT_WriterParameters(), true) {
  }

  public void SetFileSplitMode(JT_WriterParameters.FileSplitModeType theMode) {
    // The enum is passed by position, so Monolithic is 0, PerPart 1 and Shattered 2; reordering
    // the members changes what native code receives.
    EvdaRexJTPINVOKE.JT_WriterParameters_SetFileSplitMode(swigCPtr, (int)theMode);
  }

  public JT_WriterParameters.FileSplitModeType FileSplitMode() {
    // The returned int is cast without a range check, so an unknown value comes back as an unnamed
    // enum number.
    JT_WriterParameters.FileSplitModeType ret = (JT_WriterParameters.FileSplitModeType)EvdaRexJTPINVOKE.JT_WriterParameters_FileSplitMode(swigCPtr);
    return ret;
  }

  public JT_WriterParameters.LayerConversionType LayerConversionMode() {
    JT_WriterParameters.LayerConversionType ret = (JT_WriterParameters.LayerConversionType)EvdaRexJTPINVOKE.JT_WriterParameters_LayerConversionMode(swigCPtr);
    return ret;
  }

  public ModelAlgo_BRepMesherParameters MesherParameters() {
    IntPtr cPtr = EvdaRexJTPINVOKE.JT_WriterParameters_MesherParameters(swigCPtr);
    // The new wrapper owns the returned native object, so disposing it deletes that object.
    ModelAlgo_BRepMesherParameters ret = new ModelAlgo_BRepMesherParameters(cPtr, true);
    return ret;
  }

  public bool SaveBRepRepresentation() {
    bool ret = EvdaRexJTPINVOKE.JT_WriterParameters_SaveBRepRepresentation(swigCPtr);
    return ret;
  }

  public bool SavePolyRepresentation() {
    bool ret = EvdaRexJTPINVOKE.JT_WriterParameters_SavePolyRepresentation(swigCPtr);
    return ret;
  }

  public Base_LengthUnit PolyRepresentationUnit() {
    Base_LengthUnit ret = (Base_LengthUnit)EvdaRexJTPINVOKE.JT_WriterParameters_PolyRepresentationUnit(swigCPtr);
    return ret;
  }

  public bool OverrideInstanceNames() {
    bool ret = EvdaRexJTPINVOKE.JT_WriterParameters_OverrideInstanceNames(swigCPtr);
    return ret;
  }

  public void SetMesherParameters(ModelAlgo_BRepMesherParameters theMesherParameters) {
    EvdaRexJTPINVOKE.JT_WriterParameters_SetMesherParameters(swigCPtr, ModelAlgo_BRepMesherParameters.getCPtr(theMesherParameters));
    // An error recorded during the native call is rethrown here as a C# exception; this is the
    // only setter that checks.
    if (EvdaRexJTPINVOKE.SWIGPendingException.Pending) throw EvdaRexJTPINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetLayerConversionMode(JT_WriterParameters.LayerConversionType theLayerConversionMode) {
    EvdaRexJTPINVOKE.JT_WriterParameters_SetLayerConversionMode(swigCPtr, (int)theLayerConversionMode);
  }

  public void SetSaveBRepRepresentation(bool theSaveBRepRepresentation) {
    EvdaRexJTPINVOKE.JT_WriterParameters_SetSaveBRepRepresentation(swigCPtr, theSaveBRepRepresentation);
  }

  public void SetSavePolyRepresentation(bool theSavePolyRepresentation) {
    EvdaRexJTPINVOKE.JT_WriterParameters_SetSavePolyRepresentation(swigCPtr, theSavePolyRepresentation);
  }

  public void SetPolyRepresentationUnit(Base_LengthUnit thePolyRepresentationUnit) {
    EvdaRexJTPINVOKE.JT_WriterParameters_SetPolyRepresentationUnit(swigCPtr, (int)thePolyRepresentationUnit);
  }

  public void SetOverrideInstanceNames(bool theOverrideInstanceNames) {
    EvdaRexJTPINVOKE.JT_WriterParameters_SetOverrideInstanceNames(swigCPtr, theOverrideInstanceNames);
  }

}

}
