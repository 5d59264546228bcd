/*
 * Wraps a native public object and defines managed equality through native comparison. Equals
 * holds for the same reference or when IsEqual reports equal native objects, and GetHashCode comes
 * from Base_PublicObjectHash applied to this object. Disposal deletes the native object only when
 * this wrapper owns it, and the nested initialized class follows the same rules for its own
 * handle.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {
public class Base_PublicObject : IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_PublicObject(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero pointer, which IsEqual and IsNotEqual pass on to native code as
  /// is.
  /// </summary>
  public static HandleRef getCPtr(Base_PublicObject obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_PublicObject() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The lock and the zero check make the native delete run at most once. A non-owning wrapper only
  /// clears its pointer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_PublicObject(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Acts on the native object this wrapper points to, not on the managed reference.
  /// </summary>
  [Obsolete("Deprecated. Use 'object = null' instead of 'object.Nullify()'.")]
  public void Nullify() {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_PublicObject_Nullify(swigCPtr);
  }

  [Obsolete("Deprecated. Use 'object != null' instead of 'object.IsNull()'.")]
  public bool IsNull() {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_PublicObject_IsNull(swigCPtr);
    return ret;
  }

  public bool IsEqual(Base_PublicObject theObject) {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_PublicObject_IsEqual(swigCPtr, Base_PublicObject.getCPtr(theObject));
    return ret;
  }

  public bool IsNotEqual(Base_PublicObject theObject) {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_PublicObject_IsNotEqual(swigCPtr, Base_PublicObject.getCPtr(theObject));
    return ret;
  }

  /// <summary>
  /// A new owned hasher is built for each call, and its uint result is narrowed to int by a cast,
  /// so large values wrap; 4294967295 becomes -1.
  /// </summary>
  public override int GetHashCode() {
	evdarex.Base_PublicObjectHash anObjectHash = new evdarex.Base_PublicObjectHash();
    return (int) anObjectHash.Apply(this);
  }

  /// <summary>
  /// A null argument or an object of another type yields false without any native call.
  /// </summary>
  public override bool Equals(object o) {
    if (o == this) {
      return true;
    }
    bool result = o is evdarex.Base_PublicObject && IsEqual((evdarex.Base_PublicObject)o);
    return result;
  }

  public class initialized : IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public initialized(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    public static System.Runtime.InteropServices.HandleRef getCPtr(initialized obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~initialized() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_PublicObject_initialized(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public initialized() : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_PublicObject_initialized(), true) {
    }
  }
}
}
