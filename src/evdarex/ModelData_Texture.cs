/*
 * Base wrapper for native textures that holds a handle, a texture type and parameters, and
 * supports a visitor and an equality test. Type crosses the native boundary as an int and is cast
 * back to ModelData_TextureType, so a native value outside the enum still yields an enum value.
 * Parameters returns an owning wrapper or null.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_Texture : ModelData_BaseObject {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;

  public ModelData_Texture(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Texture_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelData_Texture obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The lock keeps the finalizer and an explicit Dispose from both deleting the texture; the
  /// inherited ownership flag is cleared before base.Dispose runs.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Texture(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_TextureType Type() {
    ModelData_TextureType ret = (ModelData_TextureType)EvdaRexCorePINVOKE.evdarex_ModelData_Texture_Type(swigCPtr);
    return ret;
  }

  public void SetType(ModelData_TextureType theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Texture_SetType(swigCPtr, (int)theType);
  }

  public ModelData_TextureParameters Parameters() {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Texture_Parameters(swigCPtr);
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_TextureParameters(cPtr, true);
  }

  public void SetParameters(ModelData_TextureParameters theParameters) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Texture_SetParameters(swigCPtr, ModelData_TextureParameters.getCPtr(theParameters));
  }

  /// <summary>
  /// Any exception the native call leaves pending is rethrown here after it returns.
  /// </summary>
  public void Accept(ModelData_TextureVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Texture_Accept(swigCPtr, ModelData_TextureVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// A null theT is sent as a zero handle through getCPtr.
  /// </summary>
  public bool IsEqual(ModelData_Texture theT) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Texture_IsEqual(swigCPtr, ModelData_Texture.getCPtr(theT));
    return ret;
  }

}

}
