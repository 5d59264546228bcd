/*
 * Manages a native BIM model as a standalone IDisposable. It opens and saves files, holds the
 * model's name, property library and root site, and lets a visitor walk the model. It has no base
 * class, so it keeps its own ownership flag, and its finalizer and Dispose both lead to one
 * guarded delete. Getters return new owning wrappers, and calls that can raise native errors are
 * followed by a pending-exception check that rethrows in managed code.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_BIMModel : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native model. It is set from the constructor argument
  /// and cleared before the delete, so the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  public ModelData_BIMModel(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_BIMModel obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path: runs Dispose(false) when the wrapper was never disposed explicitly. The native
  /// delete is the same in both paths.
  /// </summary>
  ~ModelData_BIMModel() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    // After an explicit Dispose the handle is zero, so finalization would do nothing and is
    // skipped.
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking on this makes concurrent Dispose calls on one wrapper run one at a time. The
    // zero-handle check then turns any repeat into a no-op.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMModel(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelData_BIMModel() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMModel(), true) {
  }

  /// <summary>
  /// Each Save overload calls its own native entry point, chosen by the set of arguments. The bool
  /// comes straight from native code, and a pending native error is rethrown before it can be
  /// returned.
  /// </summary>
  public bool Save(Base_UTF16String theFileName, Base_ProgressStatus theProgressStatus) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Save__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theFileName), Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Save(Base_UTF16String theFileName) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Save__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theFileName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Save(Base_UTF16String theFileName, ModelData_BIMWriterParameters theParameters, Base_ProgressStatus theProgressStatus) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Save__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theFileName), ModelData_BIMWriterParameters.getCPtr(theParameters), Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Save(Base_UTF16String theFileName, ModelData_BIMWriterParameters theParameters) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Save__SWIG_3(swigCPtr, Base_UTF16String.getCPtr(theFileName), ModelData_BIMWriterParameters.getCPtr(theParameters));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Open works like Save, so a false result and a thrown exception are two separate failure
  /// outcomes the caller must handle.
  /// </summary>
  public bool Open(Base_UTF16String theFileName, Base_ProgressStatus theProgressStatus) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Open__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theFileName), Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Open(Base_UTF16String theFileName) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Open__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theFileName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetName(Base_UTF16String theName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_SetName(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String Name() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Name(swigCPtr);
    // The name wrapper takes ownership of the returned pointer, so every call yields an
    // independent object to dispose.
    Base_UTF16String ret = new Base_UTF16String(cPtr, true);
    return ret;
  }

  public void AddProperties(ModelData_BIMPropertyLibrary theProperties) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_AddProperties(swigCPtr, ModelData_BIMPropertyLibrary.getCPtr(theProperties));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_BIMPropertyLibrary Properties() {
    ModelData_BIMPropertyLibrary ret = new ModelData_BIMPropertyLibrary(EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Properties(swigCPtr), true);
    return ret;
  }

  public ModelData_BIMSite Root() {
    // The root is wrapped with ownership and without a null check, unlike Appearance-style getters
    // that turn a zero pointer into null.
    ModelData_BIMSite ret = new ModelData_BIMSite(EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Root(swigCPtr), true);
    return ret;
  }

  public void SetRoot(ModelData_BIMSite theSite) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_SetRoot(swigCPtr, ModelData_BIMSite.getCPtr(theSite));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AssignUuids() {
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_AssignUuids(swigCPtr);
  }

  public void Accept(ModelData_BIMVisitor theVisitor) {
    // Only the visitor's native handle is passed. A null visitor becomes a zero pointer through
    // getCPtr.
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMModel_Accept(swigCPtr, ModelData_BIMVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
