namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingPointSet</c> represents a discrete set of points that can be topologically linked
together.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
public class ModelData_DrawingPointSet : ModelData_DrawingGeometry {

#region SWIG Implementation Details
  /// <summary>
  /// The pointer is upcast for the ModelData_DrawingGeometry base, and this class keeps its own
  /// typed handle.
  /// </summary>
  public ModelData_DrawingPointSet(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPointSet_SWIGUpcast(cPtr), cMemoryOwn) {
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingPointSet obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// A repeated Dispose only zeroes the handle, because ownership was already cleared on the first
  /// call.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingPointSet(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty planar set of points.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingPointSet() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingPointSet(), true) {
  }

/** <summary>
Adds planar point <c>thePoint</c> to the point set.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void AddPoint(ModelData_Point2d thePoint) {
    // A native error, for example one raised for a null point, is rethrown here.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPointSet_AddPoint(swigCPtr, ModelData_Point2d.getCPtr(thePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns the total number of points stored in the point set.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public uint NumberOfPoints() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPointSet_NumberOfPoints(swigCPtr);
    return ret;
  }

/** <summary>
Returns planar point with index <c>theIndex</c> stored in the point set.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d Point(uint theIndex) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPointSet_Point(swigCPtr, theIndex);
    // The pointer is wrapped even when it is zero, unlike Curve in the contour class, so this
    // method never returns null.
    return new ModelData_Point2d(cPtr, true);
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingPointSet_GetTypeId();
    return ret;
  }

} // ModelData_DrawingPointSet

}
