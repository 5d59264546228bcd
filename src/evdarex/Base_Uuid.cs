namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// The parameterless and Base_UuidData constructors are private. Code elsewhere in the assembly
/// builds this class from a byte array or wraps a native pointer.
/// </summary>
internal class Base_Uuid : System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_Uuid(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_Uuid obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_Uuid() {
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
          EvdaRexCorePINVOKE.delete_evdarex_Base_Uuid(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

/** Constructor. Initializes the object with zero uuid. An object initialized with zero uuid represents a «Null» object. */
  private Base_Uuid() : this(EvdaRexCorePINVOKE.new_evdarex_Base_Uuid__SWIG_0(), true) {
  }

  private Base_Uuid(Base_UuidData theData) : this(EvdaRexCorePINVOKE.new_evdarex_Base_Uuid__SWIG_1(Base_UuidData.getCPtr(theData)), true) {
    // A native error during construction is rethrown here as a managed exception.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** Verifies whether UUID is that of a null object or not.
 * An object initialized with zero UUID represents a «Null» object.
 * @return True if UUID is a zero UUID. */
  public bool IsNull() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_Uuid_IsNull(swigCPtr);
    return ret;
  }

/** Returns value for a UUID at a specified position.
 * @param[in] theIndex Position ranging from 0 to 15 (BASE_UUID_Size - 1).
 * @return Value for a UUID at a specified position. */
  public byte Value(uint theIndex) {
    // theIndex must be from 0 to 15, and nothing on the managed side checks that range.
    byte ret = EvdaRexCorePINVOKE.evdarex_Base_Uuid_Value(swigCPtr, theIndex);
    return ret;
  }

  /// <summary>
  /// The bytes pass through a temporary Base_UuidData that this wrapper does not keep.
  /// </summary>
  public Base_Uuid(byte[] theBytes) : this(new Base_UuidData(theBytes)) {
  }

}

}
