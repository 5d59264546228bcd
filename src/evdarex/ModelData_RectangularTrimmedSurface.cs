/*
 * Wraps a native trimmed surface as a subclass of ModelData_Surface. The base receives the upcast
 * pointer to the same native object, and this class keeps its own pointer for its own calls.
 * Construction, basis lookup and casting all go through native entry points. BasisSurface and Cast
 * return new owning wrappers, or null when the native call gives a zero pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_RectangularTrimmedSurface : ModelData_Surface {
  private HandleRef swigCPtr;

  public ModelData_RectangularTrimmedSurface(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_RectangularTrimmedSurface_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_RectangularTrimmedSurface obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // swigCMemOwn belongs to the base. Clearing it before base.Dispose stops the base from
        // deleting the same native object a second time.
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_RectangularTrimmedSurface(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_RectangularTrimmedSurface(ModelData_Surface theBasisSurface, double U1, double U2, double V1, double V2) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_RectangularTrimmedSurface__SWIG_0(ModelData_Surface.getCPtr(theBasisSurface), U1, U2, V1, V2), true) {
  }

  /// <summary>
  /// Takes two parameters and a flag instead of the four U and V bounds of the constructor above.
  /// The native side owns how the flag is read.
  /// </summary>
  public ModelData_RectangularTrimmedSurface(ModelData_Surface theBasisSurface, double theParameter1, double theParameter2, bool theIsUTrim) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_RectangularTrimmedSurface__SWIG_1(ModelData_Surface.getCPtr(theBasisSurface), theParameter1, theParameter2, theIsUTrim), true) {
  }

  public ModelData_Surface BasisSurface() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_RectangularTrimmedSurface_BasisSurface(swigCPtr);
    // Each call builds a new wrapper that owns the returned pointer, so two calls give two
    // separate wrappers.
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Surface(cPtr, true);
  }

  public static ModelData_RectangularTrimmedSurface Cast(ModelData_Surface theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_RectangularTrimmedSurface_Cast(ModelData_Surface.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_RectangularTrimmedSurface(cPtr, true);
  }

}

}
