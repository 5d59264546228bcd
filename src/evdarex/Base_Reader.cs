/*
 * Wraps a native reader. ReadFile takes a file name as a UTF-16 string, and Transfer fills either
 * a ModelData_Model or a ModelData_BIMModel. Both report success as a bool and rethrow errors
 * raised natively. Statistics returns an owned wrapper, and SetProgressStatus passes a status
 * object's native pointer to the reader.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {
public class Base_Reader : IDisposable {
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public Base_Reader(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static System.Runtime.InteropServices.HandleRef getCPtr(Base_Reader obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_Reader() {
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
          evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_Reader(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// A false result and a thrown exception are separate outcomes; the exception comes from a native
  /// error recorded during the call.
  /// </summary>
  public bool ReadFile(Base_UTF16String theFileName) {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_Reader_ReadFile(swigCPtr, Base_UTF16String.getCPtr(theFileName));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The two Transfer overloads call separate native entry points, chosen by the model type.
  /// </summary>
  public bool Transfer(ModelData_Model theModel) {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_Reader_Transfer__SWIG_0(swigCPtr, ModelData_Model.getCPtr(theModel));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool Transfer(ModelData_BIMModel theModel) {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_Reader_Transfer__SWIG_1(swigCPtr, ModelData_BIMModel.getCPtr(theModel));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The returned wrapper owns its native object, so disposing it deletes that statistics object.
  /// </summary>
  public Base_ReaderStatistics Statistics() {
    Base_ReaderStatistics ret = new Base_ReaderStatistics(evdarex.EvdaRexCorePINVOKE.evdarex_Base_Reader_Statistics(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Only the native pointer is passed, and a null status becomes a zero pointer. This class keeps
  /// no managed reference to theProgressStatus.
  /// </summary>
  public void SetProgressStatus(Base_ProgressStatus theProgressStatus) {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_Reader_SetProgressStatus(swigCPtr, Base_ProgressStatus.getCPtr(theProgressStatus));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

}
}
