/*
 * Wraps a native set of texture settings: mipmap generation, magnification and minification
 * filters, U and V wrap modes, blend mode, mapping mode, rotation, scale and translation. Every
 * property is stored on the native object and read back through paired setter and getter calls,
 * with enums passed as integers. Construction goes through a private constructor that passes a
 * fresh ModelData_BaseObject.initialized value to the native constructor and then rethrows any
 * error it recorded. Dispose releases the native object only when this wrapper owns it, then
 * chains to the base.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_TextureParameters : ModelData_BaseObject {
  /// <summary>
  /// Handle typed for this class; the base class keeps its own copy of the upcast pointer.
  /// </summary>
  private HandleRef swigCPtr;

  public ModelData_TextureParameters(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_TextureParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_TextureParameters(swigCPtr);
        }
        // Zeroing the handle even when not owned makes later calls pass a null native pointer
        // instead of one that may already be freed.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Private so that callers use the parameterless constructor; the pending-exception check
  /// surfaces a native construction failure as a managed exception.
  /// </summary>
  private ModelData_TextureParameters(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_TextureParameters(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetGenerateMipmaps(bool theEnabled) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetGenerateMipmaps(swigCPtr, theEnabled);
  }

  public bool GenerateMipmaps() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_GenerateMipmaps(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Enum members are passed by their integer value, so the managed and native enum orders must
  /// match.
  /// </summary>
  public void SetMagnificationFilter(ModelData_TextureMagnificationFilter theFilter) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetMagnificationFilter(swigCPtr, (int)theFilter);
  }

  public ModelData_TextureMagnificationFilter MagnificationFilter() {
    // The returned integer is cast back without validation; an unknown value becomes an unnamed
    // enum value, not an exception.
    ModelData_TextureMagnificationFilter ret = (ModelData_TextureMagnificationFilter)EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_MagnificationFilter(swigCPtr);
    return ret;
  }

  public void SetMinificationFilter(ModelData_TextureMinificationFilter theFilter) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetMinificationFilter(swigCPtr, (int)theFilter);
  }

  public ModelData_TextureMinificationFilter MinificationFilter() {
    ModelData_TextureMinificationFilter ret = (ModelData_TextureMinificationFilter)EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_MinificationFilter(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Both wrap modes are set in a single call, but they are read back separately through WrapModeU
  /// and WrapModeV.
  /// </summary>
  public void SetWrapMode(ModelData_TextureWrapMode theModeU, ModelData_TextureWrapMode theModeV) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetWrapMode(swigCPtr, (int)theModeU, (int)theModeV);
  }

  public ModelData_TextureWrapMode WrapModeU() {
    ModelData_TextureWrapMode ret = (ModelData_TextureWrapMode)EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_WrapModeU(swigCPtr);
    return ret;
  }

  public ModelData_TextureWrapMode WrapModeV() {
    ModelData_TextureWrapMode ret = (ModelData_TextureWrapMode)EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_WrapModeV(swigCPtr);
    return ret;
  }

  public void SetBlendMode(ModelData_TextureBlendMode theMode) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetBlendMode(swigCPtr, (int)theMode);
  }

  public ModelData_TextureBlendMode BlendMode() {
    ModelData_TextureBlendMode ret = (ModelData_TextureBlendMode)EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_BlendMode(swigCPtr);
    return ret;
  }

  public void SetMappingMode(ModelData_TextureMappingMode theMode) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetMappingMode(swigCPtr, (int)theMode);
  }

  public ModelData_TextureMappingMode MappingMode() {
    ModelData_TextureMappingMode ret = (ModelData_TextureMappingMode)EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_MappingMode(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Rotation is a float while scale and translation are doubles, matching the native signatures
  /// used here.
  /// </summary>
  public void SetRotation(float theAngle) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetRotation(swigCPtr, theAngle);
  }

  public float Rotation() {
    float ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_Rotation(swigCPtr);
    return ret;
  }

  /// <summary>
  /// U and V scale are set together; for example SetScale(2.0, 0.5) leads ScaleU to return 2.0 and
  /// ScaleV 0.5, as read from the native object.
  /// </summary>
  public void SetScale(double theScaleU, double theScaleV) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetScale(swigCPtr, theScaleU, theScaleV);
  }

  public double ScaleU() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_ScaleU(swigCPtr);
    return ret;
  }

  public double ScaleV() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_ScaleV(swigCPtr);
    return ret;
  }

  /// <summary>
  /// As with scale, both offsets are written at once and read back one at a time.
  /// </summary>
  public void SetTranslation(double theTranslationU, double theTranslationV) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_SetTranslation(swigCPtr, theTranslationU, theTranslationV);
  }

  public double TranslationU() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_TranslationU(swigCPtr);
    return ret;
  }

  public double TranslationV() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_TranslationV(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Static, so the id is available before any instance exists.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextureParameters_GetTypeId();
    return ret;
  }

  /// <summary>
  /// The public entry point; it builds the marker argument the private constructor needs.
  /// </summary>
  public ModelData_TextureParameters() : this(new ModelData_BaseObject.initialized()) {
  }

}

}
