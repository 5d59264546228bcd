/*
 * Wraps a native text element in a drawing, exposing its string, its origin point, its font size
 * and its text properties through paired setters and getters. Each call passes this wrapper's
 * handle, and setters that take wrapper objects rethrow any exception the native side recorded.
 * The getters for the string, the origin and the properties return new wrappers that own their
 * native objects.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Representation of text within model drawings.
/// </summary>
public class ModelData_DrawingText : ModelData_DrawingElement {
  private HandleRef swigCPtr;
  
  /// <summary>
  /// The base receives the upcast element pointer, while the original pointer stays here for
  /// text-specific calls; ownership follows cMemoryOwn.
  /// </summary>
  public ModelData_DrawingText(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  public static HandleRef getCPtr(ModelData_DrawingText obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  /// <summary>
  /// Ownership is dropped before the delete so that a repeated Dispose is harmless, and the base is
  /// disposed afterwards.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingText(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }
  public ModelData_DrawingText() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingText(), true) {
  }

  public void SetText(Base_UTF16String theText) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_SetText(swigCPtr, Base_UTF16String.getCPtr(theText));
    // Any native failure in SetText, for example from a null string passed as a zero pointer,
    // surfaces here as a managed exception.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Text() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_Text(swigCPtr);
    // The returned string wrapper owns its native object and deletes it when disposed.
    return new Base_UTF16String(cPtr, true);
  }

  public void SetTextOrigin(ModelData_Point2d theTextOrigin) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_SetTextOrigin(swigCPtr, ModelData_Point2d.getCPtr(theTextOrigin));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Point2d TextOrigin() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_TextOrigin(swigCPtr);
    // The returned point owns its native object, the same way Text does.
    return new ModelData_Point2d(cPtr, true);
  }

  /// <summary>
  /// The size is a float, unlike the double coordinates used elsewhere.
  /// </summary>
  public void SetFontSize(float theFontSize) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_SetFontSize(swigCPtr, theFontSize);
  }

  public float FontSize() {
    float ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_FontSize(swigCPtr);
    return ret;
  }

  public void SetTextProperties(ModelData_TextProperties theTextProperties) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_SetTextProperties(swigCPtr, ModelData_TextProperties.getCPtr(theTextProperties));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_TextProperties TextProperties() {
    // The returned properties wrapper is created with ownership, so disposing it deletes that
    // native object.
    ModelData_TextProperties ret = new ModelData_TextProperties(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_TextProperties(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Static and instance-free; the native side supplies the identifier for this type.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingText_GetTypeId();
    return ret;
  }

}

}
