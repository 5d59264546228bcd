/*
 * Wraps a native saved view that pairs a camera with a list of graphical elements and sends each
 * call through EvdaRexCorePINVOKE on the stored native pointer. Elements are added one at a time
 * and counted by NumberOfGraphicalElements, and the nested GraphicalElementIterator walks them by
 * calling HasNext before each Next. The parameterless constructor goes through a private
 * constructor that takes a ModelData_BaseObject.initialized marker. The constructors taking that
 * marker or a name check for an exception the native side recorded and rethrow it. Camera and Next
 * return null for a null native pointer and otherwise a new wrapper marked as owning it.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMISavedView : ModelData_BaseObject {
  private HandleRef swigCPtr;

  public ModelData_PMISavedView(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMISavedView obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISavedView(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Only reached through the parameterless constructor, which passes a new marker object.
  /// </summary>
  private ModelData_PMISavedView(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISavedView__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_PMISavedView(ModelData_PMICamera theCamera) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISavedView__SWIG_1(ModelData_PMICamera.getCPtr(theCamera)), true) {
  }

  public ModelData_PMISavedView(ModelData_PMICamera theCamera, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISavedView__SWIG_2(ModelData_PMICamera.getCPtr(theCamera), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_GetTypeId();
    return ret;
  }

  public void SetCamera(ModelData_PMICamera theCamera) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_SetCamera(swigCPtr, ModelData_PMICamera.getCPtr(theCamera));
  }

  public ModelData_PMICamera Camera() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_Camera(swigCPtr);
    // A zero native pointer becomes null, so callers must test for null before using the camera.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PMICamera(cPtr, true);
  }

  public void AddGraphicalElement(ModelData_PMIGraphicalElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_AddGraphicalElement(swigCPtr, ModelData_PMIGraphicalElement.getCPtr(theElement));
  }

  public uint NumberOfGraphicalElements() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_NumberOfGraphicalElements(swigCPtr);
    return ret;
  }

  public ModelData_PMISavedView() : this(new ModelData_BaseObject.initialized()) {
  }

  public class GraphicalElementIterator : IDisposable {
    private HandleRef swigCPtr;
    /// <summary>
    /// The iterator has no base wrapper, so it keeps its own ownership flag, set from the
    /// constructor argument.
    /// </summary>
    protected bool swigCMemOwn;

    public GraphicalElementIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(GraphicalElementIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only when Dispose() was not called, because Dispose() suppresses finalization, and then
    /// Dispose(false) releases a native iterator that is still owned.
    /// </summary>
    ~GraphicalElementIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            // Clearing the flag before deleting and zeroing the handle afterwards makes repeated
            // Dispose calls, including from the finalizer, do nothing.
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISavedView_GraphicalElementIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// The native iterator is built from the view's pointer, and a null view passes a zero handle.
    /// </summary>
    public GraphicalElementIterator(ModelData_PMISavedView theView) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISavedView_GraphicalElementIterator(ModelData_PMISavedView.getCPtr(theView)), true) {
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_GraphicalElementIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_PMIGraphicalElement Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_PMISavedView_GraphicalElementIterator_Next__SWIG_0(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_PMIGraphicalElement(cPtr, true);
    }
  }
}

}
