/*
 * Provides native hashing and equality for Base_PublicObject, so it can serve as an
 * IEqualityComparer in dictionaries and sets. Apply returns the native hash, and GetHashCode casts
 * it to int.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {
public class Base_PublicObjectHash : System.Collections.Generic.IEqualityComparer<Base_PublicObject> {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_PublicObjectHash(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static System.Runtime.InteropServices.HandleRef getCPtr(Base_PublicObjectHash obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_PublicObjectHash() {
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
          evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_PublicObjectHash(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// A null object is passed to native code as a zero pointer.
  /// </summary>
  public uint Apply(Base_PublicObject theObject) {
    uint ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_PublicObjectHash_Apply(swigCPtr, Base_PublicObject.getCPtr(theObject));
    return ret;
  }

  /// <summary>
  /// The same reference, including two nulls, is equal, and a single null is unequal. In all other
  /// cases the native IsEqual decides.
  /// </summary>
  public bool Equals(Base_PublicObject theObject1, Base_PublicObject theObject2) {
    if (object.ReferenceEquals(theObject1, theObject2)){
      return true;
    } else {
      return theObject1 != null && theObject2 != null && theObject1.IsEqual(theObject2);
    }
  }

  /// <summary>
  /// The cast wraps values above int.MaxValue; for example 2147483648 becomes -2147483648.
  /// </summary>
  public int GetHashCode(Base_PublicObject theObject) {
    uint valueHashCode = this.Apply(theObject);
    return (int) valueHashCode;
  }

  public Base_PublicObjectHash() : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_PublicObjectHash(), true) {
  }
}
}
