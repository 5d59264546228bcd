/*
 * Wraps a native face, a shape built on a surface, and forwards each call through
 * EvdaRexCorePINVOKE using the stored handle. Every public constructor asks the native side to
 * create a face and then chains to the pointer constructor with ownership set, so disposing the
 * wrapper deletes that face. Returned surfaces, wires and cast results are new owning wrappers, or
 * null when the native call yields a zero pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_Face : ModelData_Shape {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted to its own type, while this class keeps the
  /// unconverted pointer for the calls specific to faces.
  /// </summary>
  public ModelData_Face(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Face_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_Face obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs under a lock so a finalizer and an explicit Dispose cannot both delete the face. Clearing
  /// the inherited ownership flag before base.Dispose means the base then sees the object as no
  /// longer owned.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Face(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_Face(ModelData_Surface theSurface, bool theMakeWire) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Face__SWIG_0(ModelData_Surface.getCPtr(theSurface), theMakeWire), true) {
  }

  public ModelData_Face(ModelData_Surface theSurface) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Face__SWIG_1(ModelData_Surface.getCPtr(theSurface)), true) {
  }

  public ModelData_Face(ModelData_Surface theSurface, ModelData_Wire theWire) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Face__SWIG_2(ModelData_Surface.getCPtr(theSurface), ModelData_Wire.getCPtr(theWire)), true) {
  }

  public ModelData_Face(ModelData_Surface theSurface, double theUMin, double theUMax, double theVMin, double theVMax) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Face__SWIG_3(ModelData_Surface.getCPtr(theSurface), theUMin, theUMax, theVMin, theVMax), true) {
  }

  public bool Append(ModelData_Wire theWire) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Face_Append(swigCPtr, ModelData_Wire.getCPtr(theWire));
    return ret;
  }

  public ModelData_Surface Surface() {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Face_Surface(swigCPtr);
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_Surface(cPtr, true);
  }

  public ModelData_Wire OuterWire() {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Face_OuterWire(swigCPtr);
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_Wire(cPtr, true);
  }

  public static ModelData_Face Cast(ModelData_Shape theShape) {
    global::System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Face_Cast__SWIG_0(ModelData_Shape.getCPtr(theShape));
    return (cPtr == global::System.IntPtr.Zero) ? null : new ModelData_Face(cPtr, true);
  }

}

}
