namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingHatchDefinitionLine</c> element defines a hatch definition line for defining custom user-
defined hatch patterns and is a part of the <c><see cref="ModelData_DrawingHatch"/></c> element.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
public class ModelData_DrawingHatchDefinitionLine : ModelData_BaseObject {

#region SWIG Implementation Details
  /// <summary>
  /// The pointer is upcast for the base class, and this class keeps its own typed handle for its
  /// own calls.
  /// </summary>
  public ModelData_DrawingHatchDefinitionLine(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_SWIGUpcast(cPtr), cMemoryOwn) {
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingHatchDefinitionLine obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// A second call only zeroes the handle and disposes the base, because ownership has already been
  /// cleared.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          // The ownership flag is cleared before the delete, so the native object is freed at most
          // once.
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingHatchDefinitionLine(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty definition line of the custom hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingHatchDefinitionLine() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingHatchDefinitionLine(), true) {
  }

/** <summary>
Sets the rotation angle value <c>theAngle</c> for the definition line (in degrees).
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetAngle(double theAngle) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_SetAngle(swigCPtr, theAngle);
  }

/** <summary>
Returns a rotation angle value of the definition line (in degrees).
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public double Angle() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_Angle(swigCPtr);
    return ret;
  }

/** <summary>
Sets the base point <c>thePoint</c> of the definition line.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetBasePoint(ModelData_Point2d thePoint) {
    // The point is passed by handle, and a native error, for example one raised for a null point,
    // comes back as a managed exception.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_SetBasePoint(swigCPtr, ModelData_Point2d.getCPtr(thePoint));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns a base point of the definition line.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Point2d BasePoint() {
    // The returned point is owned by the wrapper, unlike the definition lines that a hatch
    // returns, so disposing it frees only that native object.
    ModelData_Point2d ret = new ModelData_Point2d(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_BasePoint(swigCPtr), true);
    return ret;
  }

/** <summary>
Sets the offset vector <c>theOffset</c> of the definition line.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetOffset(ModelData_Vector2d theOffset) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_SetOffset(swigCPtr, ModelData_Vector2d.getCPtr(theOffset));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns an offset vector of the definition line.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Vector2d Offset() {
    // The returned vector is owned by the caller in the same way as BasePoint, so disposing it
    // does not change the stored offset.
    ModelData_Vector2d ret = new ModelData_Vector2d(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_Offset(swigCPtr), true);
    return ret;
  }

/** <summary>
Adds dash length value <c>theDash</c> for the definition line. The passed value should correspond to the
length that that will be drawn (positive value), or not drawn (negative value), for the definition line.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void AddDash(double theDash) {
    // The sign of the value carries meaning: a positive length is drawn and a negative length is a
    // gap. Zero is passed through unchanged.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_AddDash(swigCPtr, theDash);
  }

/** <summary>
Returns a total number of dashes for the definition line.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public uint NumberOfDashes() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_NumberOfDashes(swigCPtr);
    return ret;
  }

/** <summary>
Returns dash length value of the definition line with index <c>theIndex</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public double Dash(uint theIndex) {
    // The index goes to the native side unchecked, and no pending native error is checked after
    // this call.
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_Dash(swigCPtr, theIndex);
    return ret;
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatchDefinitionLine_GetTypeId();
    return ret;
  }

} // ModelData_DrawingHatchDefinitionLine

}
