/*
 * Wraps a native collection of property tables. The collection can be counted, extended with
 * single tables or whole libraries, searched by table name, and queried for a property value by
 * name. The nested PropertyTableIterator has no base class and walks the tables through its own
 * native handle, which is created from a library and disposed separately. Lookups return new
 * owning wrappers or null, and the FindProperty overloads report success as a bool while taking
 * the value through a ref argument or a caller-supplied string object.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMPropertyLibrary : Base_PublicObject {
  private HandleRef swigCPtr;

  public ModelData_BIMPropertyLibrary(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMPropertyLibrary obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMPropertyLibrary(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Holds only a native handle and an ownership flag. The iteration position lives on the native
  /// side and is shared by HasNext and Next.
  /// </summary>
  public class PropertyTableIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public PropertyTableIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(PropertyTableIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~PropertyTableIterator() {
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
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMPropertyLibrary_PropertyTableIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Built from the library's handle, and a null library sends a zero pointer. The pending check
    /// follows the chained constructor, which has already taken ownership of the returned iterator.
    /// </summary>
    public PropertyTableIterator(ModelData_BIMPropertyLibrary thePropertyLibrary) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMPropertyLibrary_PropertyTableIterator(ModelData_BIMPropertyLibrary.getCPtr(thePropertyLibrary)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_PropertyTableIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_PropertyTable Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_PropertyTableIterator_Next(swigCPtr);
      // Each returned table is wrapped with ownership, and a zero pointer maps to null. A caller
      // looping on HasNext can therefore still receive null from this call.
      ModelData_PropertyTable ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PropertyTable(cPtr, true);
      return ret;
    }

  }

  public ModelData_BIMPropertyLibrary() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMPropertyLibrary(), true) {
  }

  public uint NumberOfTables() {
    // Returned as uint, so the count is never negative, and comparing it with an int needs a cast.
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_NumberOfTables(swigCPtr);
    return ret;
  }

  public void Add(ModelData_PropertyTable theTable) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_Add__SWIG_0(swigCPtr, ModelData_PropertyTable.getCPtr(theTable));
  }

  /// <summary>
  /// Merges another library into this one. Unlike the single-table overload, this one checks for a
  /// pending native error afterward.
  /// </summary>
  public void Add(ModelData_BIMPropertyLibrary theLibrary) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_Add__SWIG_1(swigCPtr, ModelData_BIMPropertyLibrary.getCPtr(theLibrary));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_PropertyTable Table(Base_UTF16String theTableName) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_Table(swigCPtr, Base_UTF16String.getCPtr(theTableName));
    // The error is checked before wrapping, so no wrapper is created for the returned pointer when
    // a native error is rethrown. A zero pointer comes back as null.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    ModelData_PropertyTable ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PropertyTable(cPtr, true);
    return ret;
  }

  /// <summary>
  /// The value goes by ref, so native code receives the caller's variable. The bool result is what
  /// tells whether a property matched the name.
  /// </summary>
  public bool FindProperty(Base_UTF16String theName, ref int theValue) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_FindProperty__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool FindProperty(Base_UTF16String theName, ref double theValue) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_FindProperty__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theName), ref theValue);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike the numeric overloads, the value here is a string object passed as a pointer, not by
  /// ref. A null theValue sends a zero pointer.
  /// </summary>
  public bool FindProperty(Base_UTF16String theName, Base_UTF16String theValue) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMPropertyLibrary_FindProperty__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theName), Base_UTF16String.getCPtr(theValue));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
