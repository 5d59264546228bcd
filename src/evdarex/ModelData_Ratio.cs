/*
 * Wraps a native ratio object behind a handle. Each accessor, setter, conversion and comparison
 * passes that handle to a native entry point and returns what it gives back. swigCMemOwn decides
 * whether disposal deletes the native object. Dispose then zeroes the handle, so later disposal
 * does nothing.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_Ratio : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the native object; it is cleared before deletion so the
  /// delete runs once.
  /// </summary>
  protected bool swigCMemOwn;

  public ModelData_Ratio(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Ratio obj) {
    // A null wrapper maps to a zero handle, which is what native code receives for a null
    // argument.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_Ratio() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock orders an explicit Dispose against the finalizer's call. Once the handle is zeroed,
    // a second call skips both steps.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Ratio(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Both public constructors pass true, so the wrapper owns the new native object and deletes it
  /// on disposal.
  /// </summary>
  public ModelData_Ratio() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Ratio__SWIG_0(), true) {
  }

  public ModelData_Ratio(uint theNumerator, uint theDenominator) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Ratio__SWIG_1(theNumerator, theDenominator), true) {
  }

  public uint Numerator() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_Numerator(swigCPtr);
    return ret;
  }

  public void SetNumerator(uint theNumerator) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_SetNumerator(swigCPtr, theNumerator);
  }

  public uint Denominator() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_Denominator(swigCPtr);
    return ret;
  }

  public void SetDenominator(uint theDenominator) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_SetDenominator(swigCPtr, theDenominator);
  }

  public double ToDouble() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_ToDouble(swigCPtr);
    return ret;
  }

  public bool IsEqual(ModelData_Ratio theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_IsEqual(swigCPtr, ModelData_Ratio.getCPtr(theOther));
    // An exception recorded by the native call, for example over the argument, is thrown here
    // after the result is read.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsNotEqual(ModelData_Ratio theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Ratio_IsNotEqual(swigCPtr, ModelData_Ratio.getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
