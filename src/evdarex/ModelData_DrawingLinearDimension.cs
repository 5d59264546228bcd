namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingLinearDimension</c> is a concrete dimension element that provides linear
dimension measuring the distance between two points about specific dimension line point.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
public class ModelData_DrawingLinearDimension : ModelData_DrawingDimension {

  /// <summary>
  /// These values cross to the native core as int codes, so the order of members must stay as it
  /// is.
  /// </summary>
  public enum RotationType {
    Horizontal = 0,
    Vertical,
    Aligned
  };


#region SWIG Implementation Details
  /// <summary>
  /// The pointer is upcast for the ModelData_DrawingDimension base, and this class keeps its own
  /// typed handle.
  /// </summary>
  public ModelData_DrawingLinearDimension(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_SWIGUpcast(cPtr), cMemoryOwn) {
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingLinearDimension obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Dispose can be called more than once, because ownership is cleared before the native delete
  /// and the handle is zeroed afterwards.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingLinearDimension(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty linear dimension element.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingLinearDimension() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingLinearDimension__SWIG_0(), true) {
  }

/** <summary>
Constructs linear dimension element using first reference point <c>theFirstReferencePoint</c>, second
reference point <c>theSecondReferencePoint</c>, dimension line point <c>theDimensionLinePoint</c>, measurement
value <c>theMeasurementValue</c> and dimension rotation type <c>theRotation</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingLinearDimension(ModelData_Point2d theFirstReferencePoint, ModelData_Point2d theSecondReferencePoint, ModelData_Point2d theDimensionLinePoint, double theMeasurementValue, ModelData_DrawingLinearDimension.RotationType theRotation) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingLinearDimension__SWIG_1(ModelData_Point2d.getCPtr(theFirstReferencePoint), ModelData_Point2d.getCPtr(theSecondReferencePoint), ModelData_Point2d.getCPtr(theDimensionLinePoint), theMeasurementValue, (int)theRotation), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// This overload takes no rotation type, so the rotation is whatever the native core picks.
  /// </summary>
  public ModelData_DrawingLinearDimension(ModelData_Point2d theFirstReferencePoint, ModelData_Point2d theSecondReferencePoint, ModelData_Point2d theDimensionLinePoint, double theMeasurementValue) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingLinearDimension__SWIG_2(ModelData_Point2d.getCPtr(theFirstReferencePoint), ModelData_Point2d.getCPtr(theSecondReferencePoint), ModelData_Point2d.getCPtr(theDimensionLinePoint), theMeasurementValue), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a first reference point of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d FirstReferencePoint() {
    // Each getter returns a new owned Point2d, so changing it has no effect on the dimension until
    // the point is passed back through the setter.
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_FirstReferencePoint(swigCPtr);
    return new ModelData_Point2d(cPtr, true);
  }

/** <summary>
Sets a first reference point <c>theFirstReferencePoint</c> of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetFirstReferencePoint(ModelData_Point2d theFirstReferencePoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_SetFirstReferencePoint(swigCPtr, ModelData_Point2d.getCPtr(theFirstReferencePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a second reference point for the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d SecondReferencePoint() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_SecondReferencePoint(swigCPtr);
    return new ModelData_Point2d(cPtr, true);
  }

/** <summary>
Sets a second reference point <c>theSecondReferencePoint</c> of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetSecondReferencePoint(ModelData_Point2d theSecondReferencePoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_SetSecondReferencePoint(swigCPtr, ModelData_Point2d.getCPtr(theSecondReferencePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a dimension line point of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d DimensionLinePoint() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_DimensionLinePoint(swigCPtr);
    return new ModelData_Point2d(cPtr, true);
  }

/** <summary>
Sets a dimension line point <c>theDimensionLinePoint</c> of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetDimensionLinePoint(ModelData_Point2d theDimensionLinePoint) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_SetDimensionLinePoint(swigCPtr, ModelData_Point2d.getCPtr(theDimensionLinePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a rotation type of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingLinearDimension.RotationType Rotation() {
    // The native int is cast back without checking that it names a defined member.
    ModelData_DrawingLinearDimension.RotationType ret = (ModelData_DrawingLinearDimension.RotationType)EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_Rotation(swigCPtr);
    return ret;
  }

/** <summary>
Sets a rotation type <c>theRotation</c> of the linear dimension.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetRotation(ModelData_DrawingLinearDimension.RotationType theRotation) {
    // Unlike the point setters, this call never looks for a pending native error.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_SetRotation(swigCPtr, (int)theRotation);
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLinearDimension_GetTypeId();
    return ret;
  }

} // ModelData_DrawingLinearDimension

}
