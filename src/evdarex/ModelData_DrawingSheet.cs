/*
 * Wraps a native drawing sheet so managed code can size it, add views to it and walk its views.
 * The sheet size is set either from a paper-size and orientation pair or from an explicit width
 * and height, and Width, Height, PaperSize and Orientation read the current values back from the
 * native side. Views are added with AddView and enumerated through the nested ViewIterator, which
 * is created from a sheet and driven by HasNext and Next. Every call passes the handle held in
 * swigCPtr, so the wrapper must not be used after Dispose has zeroed that handle.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Representation of dwg-model page.
/// </summary>
public class ModelData_DrawingSheet : ModelData_BaseObject {
  /// <summary>
  /// Pointer to the native object as this type, kept apart from the upcast pointer held by the base
  /// class; it is reset to zero on dispose, and any later call then passes a zero pointer to native
  /// code.
  /// </summary>
  private HandleRef swigCPtr;
  
  /// <summary>
  /// The base receives the upcast pointer so that base-class calls address the base part, while
  /// this class keeps the original pointer; cMemoryOwn decides whether Dispose deletes the native
  /// object.
  /// </summary>
  public ModelData_DrawingSheet(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  public static HandleRef getCPtr(ModelData_DrawingSheet obj) {
    // Null becomes a zero handle, so a null sheet can be passed through to native calls without a
    // managed null check.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  /// <summary>
  /// The ownership flag is cleared before the native delete, so a second Dispose never deletes
  /// twice; the base Dispose runs on every call, even when the handle is already zero.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingSheet(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }
  /// <summary>
  /// The new native sheet is owned by this wrapper and is deleted when it is disposed.
  /// </summary>
  public ModelData_DrawingSheet() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingSheet(), true) {
  }

  public double Width() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_Width(swigCPtr);
    return ret;
  }

  public double Height() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_Height(swigCPtr);
    return ret;
  }

  public ModelData_DrawingSheet.PaperSizeType PaperSize() {
    // The native int is cast without range checking, so an unlisted value still yields an enum
    // value; 1000, for example, becomes UserDefinedPaperSize.
    ModelData_DrawingSheet.PaperSizeType ret = (ModelData_DrawingSheet.PaperSizeType)EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_PaperSize(swigCPtr);
    return ret;
  }

  public ModelData_DrawingSheet.OrientationType Orientation() {
    ModelData_DrawingSheet.OrientationType ret = (ModelData_DrawingSheet.OrientationType)EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_Orientation(swigCPtr);
    return ret;
  }

  public void SetStandardSheetSize(ModelData_DrawingSheet.PaperSizeType thePaperSize, ModelData_DrawingSheet.OrientationType theOrientation) {
    // Both enums cross as plain ints: A4 is passed as 5 and Portrait as 1.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_SetStandardSheetSize(swigCPtr, (int)thePaperSize, (int)theOrientation);
  }

  public void SetCustomSheetSize(double theWidth, double theHeight) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_SetCustomSheetSize(swigCPtr, theWidth, theHeight);
  }

  public uint NumberOfViews() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_NumberOfViews(swigCPtr);
    return ret;
  }

  public void AddView(ModelData_DrawingView theView) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_AddView(swigCPtr, ModelData_DrawingView.getCPtr(theView));
    // A native failure is recorded as a pending exception and is rethrown here only after the call
    // returns.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_GetTypeId();
    return ret;
  }
  /// <summary>
  /// Call HasNext before each Next; the iterator owns its native counterpart and deletes it on
  /// Dispose or finalization.
  /// </summary>
  public class ViewIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public ViewIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_DrawingSheet.ViewIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// The finalizer frees the native iterator if Dispose was never called.
    /// </summary>
    ~ViewIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      // The finalizer is suppressed because the native iterator has already been released.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposing flag is ignored, so explicit disposal and finalization take the same path.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingSheet_ViewIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }
    /// <summary>
    /// The native iterator is built from the sheet's handle; a null sheet is passed as a zero
    /// pointer.
    /// </summary>
    public ViewIterator(ModelData_DrawingSheet theSheet) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingSheet_ViewIterator(ModelData_DrawingSheet.getCPtr(theSheet)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_ViewIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_DrawingView Next() {
      // The returned view does not own its native object, so disposing it leaves the native view
      // in place.
      ModelData_DrawingView ret = new ModelData_DrawingView(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingSheet_ViewIterator_Next(swigCPtr), false);
      return ret;
    }

  }

  public enum OrientationType {
    Landscape,
    Portrait
  }

  /// <summary>
  /// The members count up from UnknownPaperSize as 0 through A0 as 1 to E as 10;
  /// UserDefinedPaperSize is set explicitly to 1000.
  /// </summary>
  public enum PaperSizeType {
    UnknownPaperSize,
    A0,
    A1,
    A2,
    A3,
    A4,
    /// <summary>
    /// The standard 8.5 x 11 inches, or ANSI A.
    /// </summary>
    A,
    /// <summary>
    /// The standard 11 by 17 inches, or ANSI B.
    /// </summary>
    B,
    /// <summary>
    /// The standard 17 by 22 inches, or ANSI C.
    /// </summary>
    C,
    /// <summary>
    /// The standard 22 by 34 inches, or ANSI D.
    /// </summary>
    D,
    /// <summary>
    /// The standard 34 by 44 inches, or ANSI E.
    /// </summary>
    E,
    UserDefinedPaperSize = 1000
  }

}

}
