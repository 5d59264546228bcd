namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingRadialDimension</c> is a concrete dimension element that provides linear
dimension measuring the distance between the center point of circle and its chord point.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
public class ModelData_DrawingRadialDimension : ModelData_DrawingDimension {

#region SWIG Implementation Details
  /// <summary>
  /// The pointer is upcast for the ModelData_DrawingDimension base, and this class keeps its own
  /// typed handle.
  /// </summary>
  public ModelData_DrawingRadialDimension(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_SWIGUpcast(cPtr), cMemoryOwn) {
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingRadialDimension obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Dispose can be called more than once, because ownership is cleared before the delete and the
  /// handle is zeroed afterwards.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingRadialDimension(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty radial dimension element.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingRadialDimension() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingRadialDimension__SWIG_0(), true) {
  }

/** <summary>
Constructs radial dimension element with center point <c>theCenterPoint</c>, chord point
<c>theChordPoint</c>, dimension endpoint <c>theDimensionEndPoint</c> and measurement value
<c>theMeasurementValue</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingRadialDimension(ModelData_Point2d theCenterPoint, ModelData_Point2d theChordPoint, ModelData_Point2d theDimensionEndPoint, double theMeasurementValue) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingRadialDimension__SWIG_1(ModelData_Point2d.getCPtr(theCenterPoint), ModelData_Point2d.getCPtr(theChordPoint), ModelData_Point2d.getCPtr(theDimensionEndPoint), theMeasurementValue), true) {
    // A native error while the radial dimension is being built is rethrown once the wrapper
    // already exists.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a center point of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d CenterPoint() {
    // Each getter returns a new owned point, so edits to it have no effect until the point is
    // passed back through the matching setter.
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_CenterPoint(swigCPtr);
    return new ModelData_Point2d(cPtr, true);
  }

/** <summary>
Sets a center point <c>theCenterPoint</c> of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetCenterPoint(ModelData_Point2d theCenterPoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_SetCenterPoint(swigCPtr, ModelData_Point2d.getCPtr(theCenterPoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a chord point of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d ChordPoint() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_ChordPoint(swigCPtr);
    return new ModelData_Point2d(cPtr, true);
  }

/** <summary>
Sets a chord point <c>theChordPoint</c> of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetChordPoint(ModelData_Point2d theChordPoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_SetChordPoint(swigCPtr, ModelData_Point2d.getCPtr(theChordPoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a dimension endpoint of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d DimensionEndPoint() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_DimensionEndPoint(swigCPtr);
    return new ModelData_Point2d(cPtr, true);
  }

/** <summary>
Sets a dimension endpoint <c>theDimensionEndPoint</c> of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetDimensionEndPoint(ModelData_Point2d theDimensionEndPoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_SetDimensionEndPoint(swigCPtr, ModelData_Point2d.getCPtr(theDimensionEndPoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a starts from center flag of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool StartsFromCenter() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_StartsFromCenter(swigCPtr);
    return ret;
  }

/** <summary>
Sets a starts from center flag <c>theStartsFromCenter</c> of the radial dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetStartsFromCenter(bool theStartsFromCenter) {
    // This flag setter is the only setter in the class that never checks for a pending native
    // error.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_SetStartsFromCenter(swigCPtr, theStartsFromCenter);
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingRadialDimension_GetTypeId();
    return ret;
  }

} // ModelData_DrawingRadialDimension

}
