namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingPiecewiseContour</c> is a composite curve that represents a sequence of
piecewise-continuous curves joined end-to-end.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
public class ModelData_DrawingPiecewiseContour : ModelData_DrawingGeometry {

#region SWIG Implementation Details
  /// <summary>
  /// The pointer is upcast for the ModelData_DrawingGeometry base, and this class keeps its own
  /// typed handle.
  /// </summary>
  public ModelData_DrawingPiecewiseContour(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_SWIGUpcast(cPtr), cMemoryOwn) {
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingPiecewiseContour obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Clearing ownership before the delete means a repeated Dispose never frees the contour twice.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingPiecewiseContour(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty piecewise-continuous contour.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingPiecewiseContour() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingPiecewiseContour(), true) {
  }

/** <summary>
Returns <c>true</c> if piecewise-continuous contour is closed, otherwise - <c>false</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool IsClosed() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_IsClosed(swigCPtr);
    return ret;
  }

/** <summary>
Attaches trimmed curve <c>theCurve</c> to the piecewise-continuous contour.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool AddCurve(ModelData_TrimmedCurve2d theCurve) {
    // The result comes from the native call. Neither overload checks for a pending native error.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_AddCurve__SWIG_0(swigCPtr, ModelData_TrimmedCurve2d.getCPtr(theCurve));
    return ret;
  }

  /// <summary>
  /// This overload takes a B-spline curve instead of a trimmed curve, and the result is returned
  /// the same way.
  /// </summary>
  public bool AddCurve(ModelData_BSplineCurve2d theCurve) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_AddCurve__SWIG_1(swigCPtr, ModelData_BSplineCurve2d.getCPtr(theCurve));
    return ret;
  }

/** <summary>
Returns the number of curves stored in the piecewise-continuous contour.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public uint NumberOfCurves() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_NumberOfCurves(swigCPtr);
    return ret;
  }

/** <summary>
Returns contour curve with index <c>theIndex</c> stored in the piecewise-continuous contour.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Curve2d Curve(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_Curve(swigCPtr, theIndex);
    // A zero pointer becomes null. The curve is returned as the base Curve2d type and is owned by
    // the wrapper.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Curve2d(cPtr, true);
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPiecewiseContour_GetTypeId();
    return ret;
  }

} // ModelData_DrawingPiecewiseContour

}
