/*
 * Wraps a native settings object behind a HandleRef and forwards every read and write to
 * EvdaRexCorePINVOKE, passing the handle together with the setting's Id cast to int. Default() is
 * the only way shown here to get an instance, and the wrapper it returns owns the native object
 * until Dispose or finalization. Values can be set and read as int, double, bool or
 * Base_UTF16String. Each of those calls checks the SWIG pending-exception slot right after the
 * native call, so a native failure is thrown as a managed exception on the calling thread.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** General settings class. */
public class Base_Settings : System.IDisposable {
  /// <summary>
  /// Native handle. HandleRef keeps this wrapper reachable while a P/Invoke call that receives it
  /// is running; the handle becomes zero after disposal.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper must delete the native object. It is cleared before the delete call so
  /// that a second disposal cannot delete it again.
  /// </summary>
  private bool swigCMemOwnBase;

  internal Base_Settings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle, so native code receives a null pointer instead of this
  /// method throwing.
  /// </summary>
  internal static HandleRef getCPtr(Base_Settings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_Settings() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Shared by Dispose() and the finalizer, and the disposing flag is never read. The lock stops
  /// two concurrent disposals from both deleting. After it runs, later method calls pass a zero
  /// handle to native code.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_Settings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// ConcurrentMode and Common_ConcurrentMode both equal 0, so either name selects the same native
  /// setting once cast to int.
  /// </summary>
  public enum Id {
    ConcurrentMode = 0,
    Common_ConcurrentMode = 0,
    UseExceptions = 1,
    SubprocessMode = 2,
    EvaluationAnalytics = 3,
    UserDefined = 10000 }

/** Returns read-only instance of [Base_Settings] with default values.
 * @return The default settings, NULL for error. */
  public static Base_Settings Default() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_Base_Settings_Default();
    // A zero pointer from native code becomes null, which is how Default reports failure, so
    // callers must check the result for null.
    Base_Settings ret = (cPtr == IntPtr.Zero) ? null : new Base_Settings(cPtr, true);
    return ret;
  }

/** Sets value for the integer setting.
 * @param[in] theId Settings identifier.
 * @param[in] theVal Value for setting. */
  public void SetValue(Base_Settings.Id theId, int theVal) {
    EvdaRexCorePINVOKE.evdarex_Base_Settings_SetValue__SWIG_0(swigCPtr, (int)theId, theVal);
    // A native error is stored in SWIGPendingException instead of unwinding through the P/Invoke
    // boundary; this check rethrows it once the call has returned.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** Sets value for the double setting.
 * @param[in] theId Settings identifier.
 * @param[in] theVal Value for setting. */
  public void SetValue(Base_Settings.Id theId, double theVal) {
    EvdaRexCorePINVOKE.evdarex_Base_Settings_SetValue__SWIG_1(swigCPtr, (int)theId, theVal);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** Sets value for the boolean setting.
 * @param[in] theId Settings identifier.
 * @param[in] theVal Value for setting. */
  public void SetValue(Base_Settings.Id theId, bool theVal) {
    EvdaRexCorePINVOKE.evdarex_Base_Settings_SetValue__SWIG_2(swigCPtr, (int)theId, theVal);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The caller's default value is sent to native code together with the id, and the native result
  /// is returned unchanged.
  /// </summary>
  public int IntValue(Base_Settings.Id theId, int theDefaultVal) {
    int ret = EvdaRexCorePINVOKE.evdarex_Base_Settings_IntValue(swigCPtr, (int)theId, theDefaultVal);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public double DoubleValue(Base_Settings.Id theId, double theDefaultVal) {
    double ret = EvdaRexCorePINVOKE.evdarex_Base_Settings_DoubleValue(swigCPtr, (int)theId, theDefaultVal);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool BoolValue(Base_Settings.Id theId, bool theDefaultVal) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_Settings_BoolValue(swigCPtr, (int)theId, theDefaultVal);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetValue(Base_Settings.Id theId, Base_UTF16String theValue) {
    EvdaRexCorePINVOKE.evdarex_Base_Settings_SetValue__SWIG_3(swigCPtr, (int)theId, Base_UTF16String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String StringValue(Base_Settings.Id theId, Base_UTF16String theDefaultValue) {
    // The result wrapper is created as owner of its native string, so the caller should dispose
    // it. A null default reaches native code as a zero handle.
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_Base_Settings_StringValue(swigCPtr, (int)theId, Base_UTF16String.getCPtr(theDefaultValue)), true);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
