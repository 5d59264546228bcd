/*
 * Managed wrapper over a native 1-byte string that can be built from another Base_String, a .NET
 * string or a Base_UTF16String, each constructor creating a new native object that this wrapper
 * owns. Comparison, length and emptiness checks run in native code. Equals, GetHashCode and
 * ToString adapt the wrapper to .NET conventions: ToString returns Data(), and GetHashCode hashes
 * through a new Base_StringHash.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** Defines the traditional 1-byte character strings with ANSI or UTF-8 encoding. */
public class Base_String : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_String(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets a null Base_String be passed to native calls as a zero handle, as the copy constructor
  /// and the comparison methods do.
  /// </summary>
  public static HandleRef getCPtr(Base_String obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_String() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_String(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/** Copy constructor. */
  public Base_String(Base_String theOther) : this(EvdaRexCorePINVOKE.new_evdarex_Base_String__SWIG_0(getCPtr(theOther)), true) {
    // The handle is already stored by the chained constructor when this check rethrows a native
    // copy error, so the finalizer still releases it.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Converts a .NET string through the native constructor; unlike the other two constructors, no
  /// pending-exception check follows it.
  /// </summary>
  public Base_String(string theOther) : this(EvdaRexCorePINVOKE.new_evdarex_Base_String__SWIG_1(theOther), true) {
  }

  public Base_String(Base_UTF16String theOther) : this(EvdaRexCorePINVOKE.new_evdarex_Base_String__SWIG_2(Base_UTF16String.getCPtr(theOther)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** This extra API point is needed for [Base_String] class to be dot-sight ready.
 * @return Pointer to plain 1-byte C-style string. */
  public string Data() {
    string ret = EvdaRexCorePINVOKE.evdarex_Base_String_Data(swigCPtr);
    return ret;
  }

  public void Clear() {
    EvdaRexCorePINVOKE.evdarex_Base_String_Clear(swigCPtr);
  }

  public bool IsEqual(Base_String theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_String_IsEqual__SWIG_0(swigCPtr, getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsEqual(string theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_String_IsEqual__SWIG_1(swigCPtr, theOther);
    return ret;
  }

  public bool IsNotEqual(Base_String theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_String_IsNotEqual__SWIG_0(swigCPtr, getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsNotEqual(string theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_String_IsNotEqual__SWIG_1(swigCPtr, theOther);
    return ret;
  }

  public uint Length() {
    uint ret = EvdaRexCorePINVOKE.evdarex_Base_String_Length(swigCPtr);
    return ret;
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_String_IsEmpty(swigCPtr);
    return ret;
  }

  /// <summary>
  /// A new native hasher is created on each call. Its unsigned result is cast to int, so values
  /// above int.MaxValue wrap to negative numbers, for example 4294967295 becomes -1.
  /// </summary>
  public override int GetHashCode() {
    Base_StringHash hasher = new Base_StringHash();
    return (int)(hasher.Apply(this));
  }

  public override string ToString() {
    return Data();
  }

  /// <summary>
  /// Same reference returns true. Another Base_String is compared natively through IsEqual. A .NET
  /// string is compared ordinally with Data(). Anything else, null included, returns false.
  /// </summary>
  public override bool Equals(object o) {
    if (o == this)
      return true;
    else if (o is Base_String)
      return IsEqual((Base_String)o);
    else if (o is string)
      return ToString().Equals((string)o);
    return false;
  }

}

}
