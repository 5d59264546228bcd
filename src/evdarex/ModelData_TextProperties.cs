/*
 * Wraps a native text-properties object holding justification, rotation and font size for text.
 * Each setter and getter goes straight to the native object, so the values live only there and
 * nothing is cached in the wrapper. Enum values cross the boundary as plain integers.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_TextProperties : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_TextProperties(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_TextProperties obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_TextProperties(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_TextProperties() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_TextProperties(), true) {
  }

  /// <summary>
  /// Values keep their declaration order, TopLeft being 0 and BottomRight 8; for example
  /// MiddleCenter reaches the native side as 4, so reordering these members changes what native
  /// code receives.
  /// </summary>
  public enum JustificationType {
    TopLeft,
    TopCenter,
    TopRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    BottomLeft,
    BottomCenter,
    BottomRight
  }

  public void SetJustification(ModelData_TextProperties.JustificationType theTextAligment) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_SetJustification(swigCPtr, (int)theTextAligment);
  }

  public ModelData_TextProperties.JustificationType Justification() {
    // The native integer is cast back without a range check; a value outside 0 to 8 yields an enum
    // value matching no named member rather than an error.
    ModelData_TextProperties.JustificationType ret = (ModelData_TextProperties.JustificationType)EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_Justification(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Rotation and font size are single-precision floats on both sides, unlike the double-precision
  /// texture scale and translation.
  /// </summary>
  public void SetRotation(float theRotation) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_SetRotation(swigCPtr, theRotation);
  }

  public float Rotation() {
    float ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_Rotation(swigCPtr);
    return ret;
  }

  public void SetFontSize(float theFontSize) {
    EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_SetFontSize(swigCPtr, theFontSize);
  }

  public float FontSize() {
    float ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_FontSize(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Static: the id comes from the native class itself and needs no instance.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_TextProperties_GetTypeId();
    return ret;
  }
}

}
