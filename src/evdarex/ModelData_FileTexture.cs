/*
 * Wraps a native texture that refers to a file path, layered on the texture wrapper it derives
 * from. Each constructor creates the native texture and takes ownership, then checks for a pending
 * native exception and rethrows it as a managed one after the wrapper already exists. The
 * parameterless constructor reaches the native side through a private constructor that takes a
 * ModelData_BaseObject.initialized marker. Cast and FilePath return owning wrappers, so callers
 * dispose them.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_FileTexture : ModelData_Texture {
  private HandleRef swigCPtr;

  public ModelData_FileTexture(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_FileTexture_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_FileTexture obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_FileTexture(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Only reached from the parameterless constructor at the end of the class; the marker object is
  /// passed to the native constructor by its handle.
  /// </summary>
  private ModelData_FileTexture(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_FileTexture__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_FileTexture(Base_UTF16String theFilePath) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_FileTexture__SWIG_1(Base_UTF16String.getCPtr(theFilePath)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_FileTexture(Base_UTF16String theFilePath, ModelData_TextureType theTextureType) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_FileTexture__SWIG_2(Base_UTF16String.getCPtr(theFilePath), (int)theTextureType), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_FileTexture(Base_UTF16String theFilePath, ModelData_TextureType theTextureType, ModelData_TextureParameters theParameters) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_FileTexture__SWIG_3(Base_UTF16String.getCPtr(theFilePath), (int)theTextureType, ModelData_TextureParameters.getCPtr(theParameters)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned string is wrapped with ownership and without a zero check, so each call gives the
  /// caller a separate wrapper to dispose.
  /// </summary>
  public Base_UTF16String FilePath() {
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_ModelData_FileTexture_FilePath(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Native errors raised while setting the path are held as pending and surface here as a managed
  /// exception.
  /// </summary>
  public void SetFilePath(Base_UTF16String theFilePath) {
    EvdaRexCorePINVOKE.evdarex_ModelData_FileTexture_SetFilePath(swigCPtr, Base_UTF16String.getCPtr(theFilePath));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_FileTexture_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Returns null when the native cast yields a zero pointer; otherwise the caller owns the new
  /// wrapper.
  /// </summary>
  public static ModelData_FileTexture Cast(ModelData_Texture theBase) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_FileTexture_Cast(ModelData_Texture.getCPtr(theBase));
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_FileTexture(cPtr, true);
  }

  public ModelData_FileTexture() : this(new ModelData_BaseObject.initialized()) {
  }

}

}
