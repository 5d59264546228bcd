namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** Base JT reader parameters. */
public class Base_ReaderParameters : System.IDisposable {
  /// <summary>
  /// The HandleRef ties the native pointer to this wrapper. The wrapper then stays alive until each
  /// native call returns, so the finalizer cannot delete the object during a call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. False when it only borrows a pointer
  /// held elsewhere.
  /// </summary>
  protected bool swigCMemOwn;

  public Base_ReaderParameters(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_ReaderParameters obj) {
    // A null wrapper becomes a zero handle, which reaches the native side as a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_ReaderParameters() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Both Dispose and the finalizer run this. The lock, and the flag cleared before the delete
  /// call, make repeat calls harmless, so the native object is deleted at most once.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_ReaderParameters(swigCPtr);
        }
        // The handle is zeroed for borrowed pointers too. Later calls then pass a null pointer
        // instead of one whose owner may already have freed it.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/** Returns a flag specifies whether to delay the conversion of solid hydrid bodies into LOD0 JT graphs.
 * Delayed conversion is need to perform the delayed solid conversion
 * step that results in more refined representations of the solid bodies.
 * @return Whether to delay the conversion.
 *  */
  public bool DelayedConversion() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_DelayedConversion__SWIG_0(swigCPtr);
    return ret;
  }

/** Returns a flag specifying whether to retrieve product manufacturing information from the read document.
 * Also gives a flag specifying whether to retrieve product manufacturing information
 * from the read document and place it into a separate JT file.
 * @return Whether to retrieve product manufcturing information from the read document.
 *  */
  public bool ReadPMI() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_ReadPMI__SWIG_0(swigCPtr);
    return ret;
  }

/** Returns a flag that specifies whether to save external reference paths.
 *
 * @return A flag that specifies whether to save external reference paths.
 *  */
  public bool SaveExternalReferencePaths() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_SaveExternalReferencePaths__SWIG_0(swigCPtr);
    return ret;
  }

/** Sets the length unit. *
 * @param[in] LengthUnit A unit of length obtained from the read file. */
  public void SetLengthUnit(Base_LengthUnit LengthUnit) {
    // The enum crosses as its int value, so each Base_LengthUnit member must keep the number the
    // native side expects.
    EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_SetLengthUnit(swigCPtr, (int)LengthUnit);
  }

/** Returns a flag specifying whether to retrieve drawing entities from the read document. *
 * @return Whether to retrieve drawing entities from the read document.
 *  */
  public bool ReadDrawing() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_ReadDrawing__SWIG_0(swigCPtr);
    return ret;
  }

/** Specifies whether to delay the conversion of solid hydrid bodies into LOD0 JT graphs.
 * Delayed conversion is need to perform the delayed solid conversion
 * step that results in more refined representations of the solid bodies.
 * @param[in] theDC The flag specifies whether to delay the conversion.
 *  */
  public void SetDelayedConversion(bool theDC) {
    EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_SetDelayedConversion(swigCPtr, theDC);
  }

/** Specifies whether to retrieve product manufacturing infromation
 * from the read document for it to be stored in a separate JT file. *
 * @param[in] theReadPMI The flag specifies whether to retrieve product manufacturing information. */
  public void SetReadPMI(bool theReadPMI) {
    EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_SetReadPMI(swigCPtr, theReadPMI);
  }

/** Sets whether to retrieve external references paths or not. *
 *  */
  public void SetSaveExternalReferencePaths(bool theSaveExternalReferencePaths) {
    EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_SetSaveExternalReferencePaths(swigCPtr, theSaveExternalReferencePaths);
  }

/** Specifies whether to retrieve drawing entities from the read document.
 * @param[in] theReadDrawing The flag specifies whether to read drawings or not.
 *  */
  public void SetReadDrawing(bool theReadDrawing) {
    EvdaRexCorePINVOKE.evdarex_Base_ReaderParameters_SetReadDrawing(swigCPtr, theReadDrawing);
  }

}

}
