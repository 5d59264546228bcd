/*
 * Wraps a native progress scope. A scope is created either under a progress status or nested under
 * another scope, optionally with a scale within its parent. Value and the range accessors forward
 * directly to native code on the wrapped pointer. Constructors rethrow any native exception
 * pending after creation, and disposal frees the native scope only when owned.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Base_ProgressScope : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_ProgressScope(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_ProgressScope obj) {
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_ProgressScope() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_ProgressScope(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// theScaleInParent passes straight to native code; this wrapper does not check its range.
  /// </summary>
  public Base_ProgressScope(Base_ProgressStatus theStatus, float theScaleInParent) : this(EvdaRexCorePINVOKE.new_evdarex_Base_ProgressScope__SWIG_0(Base_ProgressStatus.getCPtr(theStatus), theScaleInParent), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// getCPtr turns a null status into a zero pointer before the native call.
  /// </summary>
  public Base_ProgressScope(Base_ProgressStatus theStatus) : this(EvdaRexCorePINVOKE.new_evdarex_Base_ProgressScope__SWIG_1(Base_ProgressStatus.getCPtr(theStatus)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Despite its name, theStatus here is a parent scope, so the new scope nests inside another
  /// scope.
  /// </summary>
  public Base_ProgressScope(Base_ProgressScope theStatus, float theScaleInParent) : this(EvdaRexCorePINVOKE.new_evdarex_Base_ProgressScope__SWIG_2(Base_ProgressScope.getCPtr(theStatus), theScaleInParent), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public float Value() {
    float ret = EvdaRexCorePINVOKE.evdarex_Base_ProgressScope_Value(swigCPtr);
    return ret;
  }

  /// <summary>
  /// No check that theMin is below theMax here; both values go straight to native code.
  /// </summary>
  public void SetRange(float theMin, float theMax) {
    EvdaRexCorePINVOKE.evdarex_Base_ProgressScope_SetRange(swigCPtr, theMin, theMax);
  }

  public float MinValue() {
    float ret = EvdaRexCorePINVOKE.evdarex_Base_ProgressScope_MinValue(swigCPtr);
    return ret;
  }

  public float MaxValue() {
    float ret = EvdaRexCorePINVOKE.evdarex_Base_ProgressScope_MaxValue(swigCPtr);
    return ret;
  }

  public Base_ProgressStatus Owner() {
    // Each call builds a new owning wrapper around the pointer native code returns, with no zero
    // check.
    Base_ProgressStatus ret = new Base_ProgressStatus(EvdaRexCorePINVOKE.evdarex_Base_ProgressScope_Owner(swigCPtr), true);
    return ret;
  }

}

}
