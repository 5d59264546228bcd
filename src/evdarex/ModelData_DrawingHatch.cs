namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingHatch</c> element represents a parameterized hatch pattern and is used for marking individual parts
section views to differentiate between their materials
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader><item><term> Dependence </term><term>
<c><see cref="ModelData_DrawingPiecewiseContour"/></c> serves as a hierarchical unit of data for
    constructing the outer and inner boundaries of the hatch pattern. It represents a sequence of
    piecewise-continuous curves joined end-to-end. 
</term></item></list>
</summary> */
public class ModelData_DrawingHatch : ModelData_DrawingElement {

  /// <summary>
  /// Values cross to the native core as their int codes, so the order of members is part of the
  /// interface; Inner must stay 0 and Outer 1.
  /// </summary>
  public enum ContourType {
    Inner = 0,
    Outer
  };

  /// <summary>
  /// Members from Solid to ISO_15 take consecutive codes 0 to 22, while Custom is pinned at 1000,
  /// so new standard patterns can be added without shifting the custom code.
  /// </summary>
  public enum PatternType {
    Solid = 0,
    ANSI_31,
    ANSI_32,
    ANSI_33,
    ANSI_34,
    ANSI_35,
    ANSI_36,
    ANSI_37,
    ANSI_38,
    ISO_02,
    ISO_03,
    ISO_04,
    ISO_05,
    ISO_06,
    ISO_07,
    ISO_08,
    ISO_09,
    ISO_10,
    ISO_11,
    ISO_12,
    ISO_13,
    ISO_14,
    ISO_15,
    /// <summary>
    /// Custom is the pattern type that the definition lines added through AddDefinitionLine are
    /// meant to describe.
    /// </summary>
    Custom = 1000
  };

  /// <summary>
  /// These int codes are passed to the native side unchanged, so reordering members would change
  /// the meaning of stored styles.
  /// </summary>
  public enum StyleType {
    Standard = 0,
    Mirrored,
    Double
  };


#region SWIG Implementation Details
  /// <summary>
  /// The native pointer is upcast before it reaches the base class, so base and derived wrappers
  /// each hold a handle that fits their own type.
  /// </summary>
  public ModelData_DrawingHatch(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_SWIGUpcast(cPtr), cMemoryOwn) {
    // The HandleRef keeps this wrapper reachable while a native call that uses the pointer is
    // still running.
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so the native side, not this method, decides what a null
  /// argument means.
  /// </summary>
  public static HandleRef getCPtr(ModelData_DrawingHatch obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Disposing twice does nothing the second time, because the handle is zeroed and ownership is
  /// cleared before the base dispose runs.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          // Ownership is cleared before the native delete, so a second Dispose can never delete
          // the same object again.
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingHatch(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // The base is disposed inside the same lock, so no other thread sees a half-released
      // wrapper.
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingHatch() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingHatch(), true) {
  }

/** <summary>
Adds contour <c>theContour</c> of the specified type <c>theType</c> to the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool AddContour(ModelData_DrawingPiecewiseContour theContour, ModelData_DrawingHatch.ContourType theType) {
    // The enum is sent as its int code. A native error is rethrown here as a managed exception
    // instead of being lost.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_AddContour__SWIG_0(swigCPtr, ModelData_DrawingPiecewiseContour.getCPtr(theContour), (int)theType);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

/** <summary>
Adds contour <c>theContour</c> to the hatch pattern. The contour type (inner or outer) is
automatically determined by Drawing Modeling Framework.
<para>
<i><b>Note:</b></i>&#160;This method is just a convenient shortcut for calling
<c><see cref="ModelData_DrawingHatch.AddContour(ModelData_DrawingPiecewiseContour,
ModelData_DrawingHatch.ContourType)"/></c>.
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool AddContour(ModelData_DrawingPiecewiseContour theContour) {
    // The native side picks Inner or Outer itself, and the boolean result is passed back
    // unchanged.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_AddContour__SWIG_1(swigCPtr, ModelData_DrawingPiecewiseContour.getCPtr(theContour));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

/** <summary>
Returns total number of contours belonging to the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public uint NumberOfContours() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_NumberOfContours(swigCPtr);
    return ret;
  }

/** <summary>
Returns a contour with index <c>theIndex</c> that belongs to the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingPiecewiseContour Contour(uint theIndex) {
    // The wrapper does not own the returned contour, so disposing it never frees memory that
    // belongs to the hatch.
    ModelData_DrawingPiecewiseContour ret = new ModelData_DrawingPiecewiseContour(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_Contour(swigCPtr, theIndex), false);
    return ret;
  }

/** <summary>
Returns a type of contour with index <c>theIndex</c> that belongs to the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingHatch.ContourType TypeOfContour(uint theIndex) {
    // The native int is cast back without a range check, so an unknown code comes back as an
    // unnamed enum value.
    ModelData_DrawingHatch.ContourType ret = (ModelData_DrawingHatch.ContourType)EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_TypeOfContour(swigCPtr, theIndex);
    return ret;
  }

/** <summary>
Sets the style type <c>theStyle</c> of the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetStyle(ModelData_DrawingHatch.StyleType theStyle) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_SetStyle(swigCPtr, (int)theStyle);
  }

/** <summary>
Returns a style type of the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingHatch.StyleType Style() {
    ModelData_DrawingHatch.StyleType ret = (ModelData_DrawingHatch.StyleType)EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_Style(swigCPtr);
    return ret;
  }

/** <summary>
Sets the pattern type <c>thePattern</c> of the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetPattern(ModelData_DrawingHatch.PatternType thePattern) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_SetPattern(swigCPtr, (int)thePattern);
  }

/** <summary>
Returns a pattern type of the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingHatch.PatternType Pattern() {
    // The cast does not check that the value is defined, so any native code outside the listed
    // members is returned as it is.
    ModelData_DrawingHatch.PatternType ret = (ModelData_DrawingHatch.PatternType)EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_Pattern(swigCPtr);
    return ret;
  }

/** <summary>
Sets the scaling ratio <c>theScale</c> for the hatch pattern. The scaling ratio <c>theScale</c> must be
positive.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetScale(double theScale) {
    // No check for a positive value is made here, and this call never looks for a pending native
    // error.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_SetScale(swigCPtr, theScale);
  }

/** <summary>
Returns a scaling ratio of the hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public double Scale() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_Scale(swigCPtr);
    return ret;
  }

/** <summary>
Sets the rotation angle value <c>theAngle</c> for the hatch pattern (in degrees).
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetAngle(double theAngle) {
    // The angle is in degrees, as the summary says.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_SetAngle(swigCPtr, theAngle);
  }

/** <summary>
Returns a rotation angle value of the hatch pattern (in degrees).
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public double Angle() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_Angle(swigCPtr);
    return ret;
  }

/** <summary>
Adds hatch definition line <c>theDefinitionLine</c> for the custom hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void AddDefinitionLine(ModelData_DrawingHatchDefinitionLine theDefinitionLine) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_AddDefinitionLine(swigCPtr, ModelData_DrawingHatchDefinitionLine.getCPtr(theDefinitionLine));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Returns total number of hatch definition lines for the custom hatch pattern.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public uint NumberOfDefenitionLines() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_NumberOfDefenitionLines(swigCPtr);
    return ret;
  }

/** <summary>
Returns a hatch definition line for the custom hatch pattern with index <c>theIndex</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingHatchDefinitionLine DefinitionLine(uint theIndex) {
    // The definition line returned here is not owned by the wrapper, so it depends on the hatch
    // that holds it.
    ModelData_DrawingHatchDefinitionLine ret = new ModelData_DrawingHatchDefinitionLine(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_DefinitionLine(swigCPtr, theIndex), false);
    return ret;
  }

  /// <summary>
  /// This hides the base GetTypeId, so a call through a base-typed reference gets the base type id.
  /// </summary>
  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingHatch_GetTypeId();
    return ret;
  }

} // ModelData_DrawingHatch

}
