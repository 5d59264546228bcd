/*
 * Managed wrapper over a native UTF-16 string, built either as a copy of another Base_UTF16String
 * or from a .NET string, each constructor creating a native object this wrapper owns. Equality,
 * length and emptiness checks run in native code. Equals, GetHashCode and ToString bridge the
 * wrapper into .NET: ToString and the deprecated ToWString both return Data(), and GetHashCode
 * hashes through a new Base_UTF16StringHash.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** Represents a UTF-16 string, allows for conversion from a 1-byte string and overrides equals operators. */
public class Base_UTF16String : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_UTF16String(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_UTF16String obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_UTF16String() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Runs from both Dispose() and the finalizer. Only an owning wrapper deletes the native string,
  /// and the handle is zeroed either way so later calls pass a null pointer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_UTF16String(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/** Copy constructor. */
  public Base_UTF16String(Base_UTF16String theOther) : this(EvdaRexCorePINVOKE.new_evdarex_Base_UTF16String__SWIG_0(getCPtr(theOther)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** Creates an instance of the [Base_UTF16String] class from an existing .NET string. */
  public Base_UTF16String(string theOther) : this(EvdaRexCorePINVOKE.new_evdarex_Base_UTF16String__SWIG_1(theOther), true) {
    // Unlike the 1-byte Base_String built from a .NET string, this constructor checks for a
    // pending native exception, so a conversion failure is thrown here.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** This extra API point is needed for [Base_UTF16String] class to be dot-sight ready. */
  public string Data() {
    string ret = EvdaRexCorePINVOKE.evdarex_Base_UTF16String_Data(swigCPtr);
    return ret;
  }

  public void Clear() {
    EvdaRexCorePINVOKE.evdarex_Base_UTF16String_Clear(swigCPtr);
  }

  public bool IsEqual(Base_UTF16String theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_UTF16String_IsEqual(swigCPtr, getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsNotEqual(Base_UTF16String theOther) {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_UTF16String_IsNotEqual(swigCPtr, getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public uint Length() {
    uint ret = EvdaRexCorePINVOKE.evdarex_Base_UTF16String_Length(swigCPtr);
    return ret;
  }

  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_UTF16String_IsEmpty(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Uses a new native hasher per call; casting its unsigned result to int wraps large values, so
  /// 4294967295 becomes -1.
  /// </summary>
  public override int GetHashCode() {
    Base_UTF16StringHash hasher = new Base_UTF16StringHash();
    return (int)(hasher.Apply(this));
  }

/** This extra API point is needed for [Base_UTF16String] class to be dot-sight ready.
 * @return Pointer to UTF-16 null-terminated string. */
  [Obsolete("Deprecated. Use 'ToString()' method.", false)]
  public string ToWString() {
    // Kept for compatibility and returns exactly what ToString returns.
    return Data();
  }

  public override string ToString() {
    return Data();
  }

  /// <summary>
  /// Same reference returns true. Another Base_UTF16String is compared natively. A .NET string is
  /// compared ordinally with Data(). Null or any other type gives false.
  /// </summary>
  public override bool Equals(Object o) {
    if (o == this)
      return true;
    else if (o is Base_UTF16String)
      return IsEqual((Base_UTF16String)o);
    else if (o is String)
      return ToString().Equals((String)o);
    return false;
  }

}

}
