/*
 * Wraps a native Mefisto mesh-algorithm factory and its nested size-parameter object as managed
 * classes whose methods each forward to one P/Invoke call on a stored native pointer. Each wrapper
 * keeps a HandleRef and an ownership flag. Dispose deletes the native object only when that flag
 * is set, then zeroes the handle so that later Dispose calls do nothing. A caller fills a
 * Parameters object and hands it to SetParameters, which passes only that object's native pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class MeshAlgo_MefistoFactory : Base_MeshAlgoFactory {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted by the upcast call, while swigCPtr keeps the
  /// unconverted one that this class's own native calls expect.
  /// </summary>
  public MeshAlgo_MefistoFactory(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(MeshAlgo_MefistoFactory obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      // The flag is cleared before deleting and the handle is zeroed afterwards, so a second
      // Dispose, or a finalizer after Dispose, does nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexMeshPINVOKE.delete_MeshAlgo_MefistoFactory(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public MeshAlgo_MefistoFactory() : this(EvdaRexMeshPINVOKE.new_MeshAlgo_MefistoFactory(), true) {
    // Native errors are stored as a pending exception instead of crossing the boundary. Rethrowing
    // here makes a failed construction throw in managed code.
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetParameters(MeshAlgo_MefistoFactory.Parameters theParam) {
    EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_SetParameters(swigCPtr, MeshAlgo_MefistoFactory.Parameters.getCPtr(theParam));
    if (EvdaRexMeshPINVOKE.SWIGPendingException.Pending) throw EvdaRexMeshPINVOKE.SWIGPendingException.Retrieve();
  }

  public class Parameters : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public Parameters(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(MeshAlgo_MefistoFactory.Parameters obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only if Dispose was never called, since Dispose suppresses finalization. It still frees
    /// the native object when this wrapper owns it.
    /// </summary>
    ~Parameters() {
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
            EvdaRexMeshPINVOKE.delete_MeshAlgo_MefistoFactory_Parameters(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public Parameters() : this(EvdaRexMeshPINVOKE.new_MeshAlgo_MefistoFactory_Parameters__SWIG_0(), true) {
    }

    public Parameters(double theAbsMaxSize, double theGlobRelMaxSize, double theLocRelMaxSize) : this(EvdaRexMeshPINVOKE.new_MeshAlgo_MefistoFactory_Parameters__SWIG_1(theAbsMaxSize, theGlobRelMaxSize, theLocRelMaxSize), true) {
    }

    public double GlobAbsMaxSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_Parameters_GlobAbsMaxSize(swigCPtr);
      return ret;
    }

    public void SetGlobAbsMaxSize(double theGlobAbsMaxSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_Parameters_SetGlobAbsMaxSize(swigCPtr, theGlobAbsMaxSize);
    }

    public double GlobRelMaxSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_Parameters_GlobRelMaxSize(swigCPtr);
      return ret;
    }

    public void SetGlobRelMaxSize(double theGlobRelMaxSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_Parameters_SetGlobRelMaxSize(swigCPtr, theGlobRelMaxSize);
    }

    public double LocRelMaxSize() {
      double ret = EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_Parameters_LocRelMaxSize(swigCPtr);
      return ret;
    }

    public void SetLocRelMaxSize(double theLocRelMaxSize) {
      EvdaRexMeshPINVOKE.MeshAlgo_MefistoFactory_Parameters_SetLocRelMaxSize(swigCPtr, theLocRelMaxSize);
    }

  }

}

}
