namespace evdarex {

using System;
using System.Runtime.InteropServices;

/** <summary>
<c>ModelData_DrawingLayer</c> is a primary organizational unit of the drawing model. Each
<c><see cref="ModelData_DrawingElement"/></c> object must be stored in one of the layers.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
public class ModelData_DrawingLayer : ModelData_BaseObject {

#region SWIG Implementation Details
  /// <summary>
  /// Each wrapper keeps its own typed handle next to the upcast pointer given to the base class.
  /// </summary>
  public ModelData_DrawingLayer(IntPtr cPtr, Boolean cMemoryOwn) :
    base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_SWIGUpcast(cPtr), cMemoryOwn) {
    this.swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingLayer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Dispose can be called more than once, because ownership and the handle are both cleared under
  /// the lock.
  /// </summary>
  override protected void Dispose(Boolean disposing)
  {
    lock(this) {
      if (this.swigCPtr.Handle != IntPtr.Zero)
      {
        if (this.swigCMemOwn)
        {
          this.swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingLayer(this.swigCPtr);
        }
        this.swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  private HandleRef swigCPtr;
#endregion

/** <summary>
Constructs an empty layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingLayer() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingLayer__SWIG_0(), true) {
  }

  /// <summary>
  /// This is the only constructor here that takes a ModelData_BaseObject.initialized argument, and
  /// it takes ownership of the new native layer.
  /// </summary>
  public ModelData_DrawingLayer(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingLayer__SWIG_1(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Constructs a layer with name <c>theName</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_DrawingLayer(Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingLayer__SWIG_2(Base_UTF16String.getCPtr(theName)), true) {
    // A native error while the named layer is being built is rethrown once the wrapper already
    // exists.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public new static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_GetTypeId();
    return ret;
  }

/** <summary>
Returns visibility status of the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool IsVisible() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_IsVisible(swigCPtr);
    return ret;
  }

/** <summary>
Sets visibility status <c>theIsVisible</c> of the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetIsVisible(bool theIsVisible) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_SetIsVisible(swigCPtr, theIsVisible);
  }

/** <summary>
Attaches appearance <c>theAppearance</c> to the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void SetAppearance(ModelData_Appearance theAppearance) {
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_SetAppearance(swigCPtr, ModelData_Appearance.getCPtr(theAppearance));
  }

/** <summary>
Returns appearance attached to the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public ModelData_Appearance Appearance() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_Appearance(swigCPtr);
    // A zero pointer, meaning no appearance is attached, becomes null. Any other result is an
    // owned wrapper.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Appearance(cPtr, true);
  }

/** <summary>
Stores element <c>theElement</c> in the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader><item><term> Location </term><term>
<c>ModelData_DrawingLayer.hxx</c>
 </term></item></list>
</summary> */
  public void Add(ModelData_DrawingElement theElement) {
    // The element is passed by handle, and a native failure, for example a null element, is
    // rethrown as a managed exception.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_Add(swigCPtr, ModelData_DrawingElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/** <summary>
Removes element <c>theElement</c> from the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool Remove(ModelData_DrawingElement theElement) {
    // The boolean result comes from the native call and is returned as it is.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_Remove(swigCPtr, ModelData_DrawingElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

/** <summary>
Checks if element <c>theElement</c> is contained in the layer.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public bool Contains(ModelData_DrawingElement theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_Contains(swigCPtr, ModelData_DrawingElement.getCPtr(theElement));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

/** <summary>
Performs the topmost traversal through collection of the layer elements via visitor class instance
<c>theVisitor</c>.
<para>
<i><b>Notes:</b></i>
</para><list type="table"><listheader><term> Since </term><term> Version 3.8 </term></listheader></list>
</summary> */
  public void Accept(ModelData_DrawingElementVisitor theVisitor) {
    // The traversal runs in native code and reaches the visitor through its handle. Errors raised
    // during the traversal are rethrown once it returns.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingLayer_Accept(swigCPtr, ModelData_DrawingElementVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

} // ModelData_DrawingLayer

}
