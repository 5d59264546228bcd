/*
 * Computes bounding boxes through static native calls for models, scene graph elements,
 * representations, shapes and faces. The result is written into a caller-supplied box object
 * rather than returned. Compute overloads fill a ModelData_Box, except the face overload, which
 * fills a ModelData_Box2d. ComputeMin overloads fill a box and also write into
 * theOutTransformation. After each native call any pending native exception is retrieved and
 * rethrown, so a failure does not return silently.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;


public class ModelAlgo_BoundingBox : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelAlgo_BoundingBox(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelAlgo_BoundingBox obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelAlgo_BoundingBox() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing){
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelAlgo_BoundingBox(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// theBox is an output: the native side writes into the object behind its handle, so the caller
  /// passes an existing box and reads it after the call returns. theForcedFlush is forwarded
  /// unchanged.
  /// </summary>
  public static void Compute(ModelData_Model theSG, ModelData_Box theBox, bool theForcedFlush) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_0(ModelData_Model.getCPtr(theSG), ModelData_Box.getCPtr(theBox), theForcedFlush);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Omitting theForcedFlush selects a separate native overload, so its default is decided
  /// natively, not here.
  /// </summary>
  public static void Compute(ModelData_Model theSG, ModelData_Box theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_1(ModelData_Model.getCPtr(theSG), ModelData_Box.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static void Compute(ModelData_SceneGraphElement theElement, ModelData_Box theBox, bool theForcedFlush) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_2(ModelData_SceneGraphElement.getCPtr(theElement), ModelData_Box.getCPtr(theBox), theForcedFlush);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static void Compute(ModelData_SceneGraphElement theElement, ModelData_Box theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_3(ModelData_SceneGraphElement.getCPtr(theElement), ModelData_Box.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Representations have no forced-flush variant. The overload below adds a transformation handle
  /// that is passed straight through.
  /// </summary>
  public static void Compute(ModelData_Representation theRep, ModelData_Box theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_4(ModelData_Representation.getCPtr(theRep), ModelData_Box.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The transformation goes by handle next to the representation and box, and how it is used is
  /// left to the native call.
  /// </summary>
  public static void Compute(ModelData_Representation theRep, ModelData_Transformation theTransformation, ModelData_Box theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_5(ModelData_Representation.getCPtr(theRep), ModelData_Transformation.getCPtr(theTransformation), ModelData_Box.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static void Compute(ModelData_Shape theShape, ModelData_Transformation theTransformation, ModelData_Box theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_6(ModelData_Shape.getCPtr(theShape), ModelData_Transformation.getCPtr(theTransformation), ModelData_Box.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Faces get a ModelData_Box2d instead of the ModelData_Box used by the other overloads.
  /// </summary>
  public static void Compute(ModelData_Face theFace, ModelData_Box2d theBox) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_Compute__SWIG_7(ModelData_Face.getCPtr(theFace), ModelData_Box2d.getCPtr(theBox));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// ComputeMin has two outputs. theBox receives the box and theOutTransformation receives a
  /// transformation from the native call, both filled through their handles, so callers create them
  /// beforehand and read them afterwards.
  /// </summary>
  public static void ComputeMin(ModelData_Part thePart, ModelData_Box theBox, ModelData_Transformation theOutTransformation, bool theForcedFlush) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_ComputeMin__SWIG_0(ModelData_Part.getCPtr(thePart), ModelData_Box.getCPtr(theBox), ModelData_Transformation.getCPtr(theOutTransformation), theForcedFlush);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static void ComputeMin(ModelData_Part thePart, ModelData_Box theBox, ModelData_Transformation theOutTransformation) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_ComputeMin__SWIG_1(ModelData_Part.getCPtr(thePart), ModelData_Box.getCPtr(theBox), ModelData_Transformation.getCPtr(theOutTransformation));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static void ComputeMin(ModelData_Representation theRep, ModelData_Box theBox, ModelData_Transformation theOutTransformation) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_ComputeMin__SWIG_2(ModelData_Representation.getCPtr(theRep), ModelData_Box.getCPtr(theBox), ModelData_Transformation.getCPtr(theOutTransformation));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public static void ComputeMin(ModelData_Shape theShape, ModelData_Box theBox, ModelData_Transformation theOutTransformation) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_ComputeMin__SWIG_3(ModelData_Shape.getCPtr(theShape), ModelData_Box.getCPtr(theBox), ModelData_Transformation.getCPtr(theOutTransformation));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// theTransformation is an input passed alongside the shape and is separate from the output
  /// theOutTransformation. Both have the same type, so swapping them still compiles.
  /// </summary>
  public static void ComputeMin(ModelData_Shape theShape, ModelData_Transformation theTransformation, ModelData_Box theBox, ModelData_Transformation theOutTransformation) {
    EvdaRexCorePINVOKE.evdarex_ModelAlgo_BoundingBox_ComputeMin__SWIG_4(ModelData_Shape.getCPtr(theShape), ModelData_Transformation.getCPtr(theTransformation), ModelData_Box.getCPtr(theBox), ModelData_Transformation.getCPtr(theOutTransformation));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Every operation here is static, so constructing an instance only allocates a native object
  /// that Dispose or the finalizer later deletes.
  /// </summary>
  public ModelAlgo_BoundingBox() : this(EvdaRexCorePINVOKE.new_evdarex_ModelAlgo_BoundingBox(), true) {
  }

}

}
