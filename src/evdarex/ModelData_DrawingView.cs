/*
 * Wraps a native drawing view, a placed and scaled group of drawing elements, so that elements can
 * be added to it, given appearances, visited and enumerated. A view can be created with a default
 * placement or from a 2D axis placement, and it can later be moved and rescaled. Elements are
 * added with Add and enumerated through the nested ElementIterator, or processed with a visitor
 * through Accept. Calls that take wrapper arguments rethrow native failures as managed exceptions
 * after the call returns.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Representation of model drawing.
/// </summary>
public class ModelData_DrawingView : ModelData_BaseObject {
  private HandleRef swigCPtr;
  
  /// <summary>
  /// The base receives the upcast pointer, and this class keeps the original one for view calls;
  /// cMemoryOwn decides whether Dispose deletes the native view.
  /// </summary>
  public ModelData_DrawingView(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  public static HandleRef getCPtr(ModelData_DrawingView obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  /// <summary>
  /// Clearing ownership before the delete means that a second Dispose only resets the handle and
  /// then forwards to the base.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingView(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }
  public ModelData_DrawingView() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingView__SWIG_0(), true) {
  }

  /// <summary>
  /// The placement crosses as a handle, and a native failure is rethrown before the new wrapper is
  /// returned.
  /// </summary>
  public ModelData_DrawingView(ModelData_Axis2Placement2d thePosition) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingView__SWIG_1(ModelData_Axis2Placement2d.getCPtr(thePosition)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Axis2Placement2d Position() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_Position(swigCPtr);
    // The position wrapper owns its native object and deletes it when disposed.
    return new ModelData_Axis2Placement2d(cPtr, true);
  }

  public void SetPosition(ModelData_Axis2Placement2d thePosition) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_SetPosition(swigCPtr, ModelData_Axis2Placement2d.getCPtr(thePosition));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Ratio Scale() {
    // Unlike Position, the scale wrapper is created without ownership, so disposing it does not
    // delete the native ratio.
    ModelData_Ratio ret = new ModelData_Ratio(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_Scale(swigCPtr), false);
    return ret;
  }

  public void SetScale(ModelData_Ratio theScale) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_SetScale(swigCPtr, ModelData_Ratio.getCPtr(theScale));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public uint NumberOfElements() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_NumberOfElements(swigCPtr);
    return ret;
  }

  /// <summary>
  /// A null element is passed as a zero pointer, and any resulting native failure is rethrown.
  /// </summary>
  public void Add(ModelData_DrawingElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_Add(swigCPtr, ModelData_DrawingElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The appearance is recorded against a particular element of this view.
  /// </summary>
  public void SetElementAppearance(ModelData_DrawingElement theElement, ModelData_Appearance theAppearance) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_SetElementAppearance(swigCPtr, ModelData_DrawingElement.getCPtr(theElement), ModelData_Appearance.getCPtr(theAppearance));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Appearance ElementAppearance(ModelData_DrawingElement theElement) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_ElementAppearance(swigCPtr, ModelData_DrawingElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    // A zero pointer from native code means there is no appearance for the element, and null is
    // returned instead of a wrapper.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Appearance(cPtr, true);
  }

  /// <summary>
  /// The visitor is handed over as a native handle, and exceptions recorded during the visit are
  /// rethrown after it ends.
  /// </summary>
  public void Accept(ModelData_DrawingElementVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_Accept(swigCPtr, ModelData_DrawingElementVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_GetTypeId();
    return ret;
  }
  /// <summary>
  /// Walks the elements of one view: call HasNext before each Next, and dispose the iterator to
  /// free its native counterpart.
  /// </summary>
  public class ElementIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public ElementIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_DrawingView.ElementIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ElementIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Explicit disposal and finalization follow the same path, because the disposing flag is not
    /// read.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingView_ElementIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }
    /// <summary>
    /// The iterator owns the native iterator built from the view's handle.
    /// </summary>
    public ElementIterator(ModelData_DrawingView theView) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingView_ElementIterator(ModelData_DrawingView.getCPtr(theView)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_ElementIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_DrawingElement Next() {
      // Each element is wrapped as the base element type without ownership, so disposing it leaves
      // the native element alive.
      ModelData_DrawingElement ret = new ModelData_DrawingElement(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingView_ElementIterator_Next(swigCPtr), false);
      return ret;
    }

  }

}

}
