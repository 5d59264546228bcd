/*
 * Wraps a native indexed triangle set. Every query and mutator passes the stored native handle to
 * an EvdaRexCorePINVOKE entry point, and any pointer that comes back is wrapped in a new managed
 * object. The handle field is set once by the pointer constructor and zeroed by Dispose. After
 * native calls that can fail, the Add methods and the constructor check SWIGPendingException and
 * rethrow on the managed side. The array-taking Add overloads wrap their arguments in list objects
 * and delegate to the list overloads, so the native call and the exception check stay in one
 * place.
 */
namespace evdarex {

public class ModelData_IndexedTriangleSet : ModelData_PolyVertexSet {
  /// <summary>
  /// Native pointer for this type. The base constructor receives the result of the upcast call
  /// instead, so this field is the only place the un-upcast pointer is kept. Dispose zeroes it.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  /// <summary>
  /// With cMemoryOwn set to true, Dispose deletes the native object. Pass false when the pointer's
  /// lifetime is handled elsewhere, so this wrapper never frees it.
  /// </summary>
  public ModelData_IndexedTriangleSet(System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Null-tolerant accessor used when passing a wrapper into native calls. A null argument becomes
  /// a zero handle instead of throwing NullReferenceException, and native code decides what a zero
  /// pointer means.
  /// </summary>
  public static System.Runtime.InteropServices.HandleRef getCPtr(ModelData_IndexedTriangleSet obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs under a lock on the instance so that two concurrent Dispose calls cannot both reach the
  /// delete. The ownership flag is cleared before the delete and the handle is zeroed after it, so
  /// a repeated call skips both steps and only runs base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_IndexedTriangleSet(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Backing for the public parameterless constructor. It creates the native object, takes
  /// ownership (true), and then throws if native construction left a pending exception.
  /// </summary>
  private ModelData_IndexedTriangleSet(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_IndexedTriangleSet(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The count and Has queries return the native value as is. None of the lookups below check for a
  /// pending native exception; only the constructor and the Add methods do.
  /// </summary>
  public int NumberOfFaces() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_NumberOfFaces(swigCPtr);
    return ret;
  }

  public int NumberOfNormals() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_NumberOfNormals(swigCPtr);
    return ret;
  }

  public int NumberOfUVCoordinates() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_NumberOfUVCoordinates(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Looks up by flat vertex index. The result wraps the returned pointer with ownership, so each
  /// call yields a separate managed object that deletes its own native object when disposed.
  /// </summary>
  public ModelData_Point Coordinate(int theVertexIndex) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_Coordinate__SWIG_0_0(swigCPtr, theVertexIndex);
    ModelData_Point ret = new ModelData_Point(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Addresses a vertex by face and slot instead of a flat index. The result is owned by the
  /// returned wrapper, like the flat-index overload.
  /// </summary>
  public ModelData_Point Coordinate(int theFace, int theVertexSlot) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_Coordinate__SWIG_1(swigCPtr, theFace, theVertexSlot);
    ModelData_Point ret = new ModelData_Point(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Returns an int index from native code; this method itself applies no range check to theFace or
  /// theVertexSlot.
  /// </summary>
  public int CoordinateIndex(int theFace, int theVertexSlot) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_CoordinateIndex(swigCPtr, theFace, theVertexSlot);
    return ret;
  }

  /// <summary>
  /// The returned normal wrapper owns the pointer passed from native code, as with the other
  /// per-face and per-vertex getters.
  /// </summary>
  public ModelData_Vectorf FaceNormal(int theFace) {
    ModelData_Vectorf ret = new ModelData_Vectorf(EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_FaceNormal(swigCPtr, theFace), true);
    return ret;
  }

  public bool HasNormals() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_HasNormals(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Face/slot form of the normal lookup. Normal(int) below takes a single index instead.
  /// </summary>
  public ModelData_Vectorf VertexNormal(int theFace, int theVertexSlot) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_VertexNormal(swigCPtr, theFace, theVertexSlot);
    ModelData_Vectorf ret = new ModelData_Vectorf(cPtr, true);
    return ret;
  }

  public ModelData_Vectorf Normal(int theIndex) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_Normal(swigCPtr, theIndex);
    ModelData_Vectorf ret = new ModelData_Vectorf(cPtr, true);
    return ret;
  }

  public int NormalIndex(int theFace, int theVertexSlot) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_NormalIndex(swigCPtr, theFace, theVertexSlot);
    return ret;
  }

  /// <summary>
  /// Returns an owning ModelData_Color wrapper. ColorIndex takes the same face and slot arguments
  /// but returns an int.
  /// </summary>
  public ModelData_Color VertexColor(int theFace, int theVertexSlot) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_VertexColor(swigCPtr, theFace, theVertexSlot);
    ModelData_Color ret = new ModelData_Color(cPtr, true);
    return ret;
  }

  public int ColorIndex(int theFace, int theVertexSlot) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_ColorIndex(swigCPtr, theFace, theVertexSlot);
    return ret;
  }

  public bool HasUVCoordinates() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_HasUVCoordinates(swigCPtr);
    return ret;
  }

  /// <summary>
  /// The face/slot and single-index UVCoordinate overloads call different native entry points, and
  /// both wrap the result with ownership.
  /// </summary>
  public ModelData_Point2d UVCoordinate(int theFace, int theVertexSlot) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_UVCoordinate__SWIG_0(swigCPtr, theFace, theVertexSlot);
    ModelData_Point2d ret = new ModelData_Point2d(cPtr, true);
    return ret;
  }

  public ModelData_Point2d UVCoordinate(int theIndex) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_UVCoordinate__SWIG_1(swigCPtr, theIndex);
    ModelData_Point2d ret = new ModelData_Point2d(cPtr, true);
    return ret;
  }

  public int UVCoordinateIndex(int theFace, int theVertexSlot) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_UVCoordinateIndex(swigCPtr, theFace, theVertexSlot);
    return ret;
  }

  /// <summary>
  /// Takes no arguments and returns nothing. Any effect stays on the native object, and no
  /// pending-exception check follows.
  /// </summary>
  public void Merge() {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_Merge(swigCPtr);
  }

  /// <summary>
  /// Static, so it needs no instance or handle. It returns whatever id the native side reports for
  /// this type.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Returns null when the native cast yields a zero pointer, so callers test the result rather
  /// than catch an exception. A null theBase reaches native code as a zero handle through getCPtr.
  /// A non-null result is a new wrapper, separate from theBase, that owns the pointer it was given.
  /// </summary>
  public static ModelData_IndexedTriangleSet Cast(ModelData_PolyShape theBase) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_Cast(ModelData_PolyShape.getCPtr(theBase));
    ModelData_IndexedTriangleSet ret = (cPtr == System.IntPtr.Zero) ? null : new ModelData_IndexedTriangleSet(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Chains through the private constructor, so a new native object is created and owned by this
  /// wrapper.
  /// </summary>
  public ModelData_IndexedTriangleSet() : this(new ModelData_BaseObject.initialized()) {
  }

  /// <summary>
  /// Single-list form: only the point list is passed. Any native failure is rethrown after the call
  /// returns.
  /// </summary>
  public void AddCoordinates(ModelData_PointList theVertices) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddCoordinates__SWIG_0(swigCPtr, ModelData_PointList.getCPtr(theVertices));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Passes the index list alongside the points. Both wrappers go through getCPtr, so a null list
  /// reaches native code as a zero handle.
  /// </summary>
  public void AddCoordinates(ModelData_PointList theVertices, ModelData_IntList theIndices) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddCoordinates__SWIG_1(swigCPtr, ModelData_PointList.getCPtr(theVertices), ModelData_IntList.getCPtr(theIndices));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Adds a third list, theCounts, which is forwarded unchanged. The three-list forms of
  /// AddNormals, AddColors and AddUVCoordinates follow the same pattern.
  /// </summary>
  public void AddCoordinates(ModelData_PointList theVertices, ModelData_IntList theIndices, ModelData_IntList theCounts) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddCoordinates__SWIG_2(swigCPtr, ModelData_PointList.getCPtr(theVertices), ModelData_IntList.getCPtr(theIndices), ModelData_IntList.getCPtr(theCounts));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Unlike AddCoordinates, the normal, color and UV adders have no data-only overload; an index
  /// list is always required.
  /// </summary>
  public void AddNormals(ModelData_VectorfList theNormals, ModelData_IntList theIndices) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddNormals__SWIG_0(swigCPtr, ModelData_VectorfList.getCPtr(theNormals), ModelData_IntList.getCPtr(theIndices));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddNormals(ModelData_VectorfList theNormals, ModelData_IntList theIndices, ModelData_IntList theCounts) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddNormals__SWIG_1(swigCPtr, ModelData_VectorfList.getCPtr(theNormals), ModelData_IntList.getCPtr(theIndices), ModelData_IntList.getCPtr(theCounts));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddColors(ModelData_ColorList theColors, ModelData_IntList theIndices) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddColors__SWIG_0(swigCPtr, ModelData_ColorList.getCPtr(theColors), ModelData_IntList.getCPtr(theIndices));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddColors(ModelData_ColorList theColors, ModelData_IntList theIndices, ModelData_IntList theCounts) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddColors__SWIG_1(swigCPtr, ModelData_ColorList.getCPtr(theColors), ModelData_IntList.getCPtr(theIndices), ModelData_IntList.getCPtr(theCounts));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddUVCoordinates(ModelData_Point2dList theUVCoordinates, ModelData_IntList theIndices) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddUVCoordinates__SWIG_0(swigCPtr, ModelData_Point2dList.getCPtr(theUVCoordinates), ModelData_IntList.getCPtr(theIndices));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddUVCoordinates(ModelData_Point2dList theUVCoordinates, ModelData_IntList theIndices, ModelData_IntList theCounts) {
    EvdaRexCorePINVOKE.evdarex_ModelData_IndexedTriangleSet_AddUVCoordinates__SWIG_1(swigCPtr, ModelData_Point2dList.getCPtr(theUVCoordinates), ModelData_IntList.getCPtr(theIndices), ModelData_IntList.getCPtr(theCounts));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Wraps the array in a new ModelData_PointList and delegates, so the native call and exception
  /// check happen in the list overload.
  /// </summary>
  public void AddCoordinates(ModelData_Point[] theVertices) {
    ModelData_PointList vectormodelData_Point = new ModelData_PointList(theVertices);
    AddCoordinates(vectormodelData_Point);
  }

  /// <summary>
  /// Builds a point list and an int list from the arrays, then calls the two-list overload.
  /// </summary>
  public void AddCoordinates(ModelData_Point[] theVertices, int[] theIndices) {
    ModelData_PointList vectormodelData_Point = new ModelData_PointList(theVertices);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    AddCoordinates(vectormodelData_Point, vectorint);
  }

  /// <summary>
  /// Each array gets its own list wrapper; the counts array becomes the second ModelData_IntList.
  /// </summary>
  public void AddCoordinates(ModelData_Point[] theVertices, int[] theIndices, int[] theCounts) {
    ModelData_PointList vectormodelData_Point = new ModelData_PointList(theVertices);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    ModelData_IntList vectorint2 = new ModelData_IntList(theCounts);
    AddCoordinates(vectormodelData_Point, vectorint, vectorint2);
  }

  /// <summary>
  /// Same array-to-list delegation for normals, ending in the list-based AddNormals.
  /// </summary>
  public void AddNormals(ModelData_Vectorf[] theNormals, int[] theIndices) {
    ModelData_VectorfList vectormodelData_Vectorf = new ModelData_VectorfList(theNormals);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    AddNormals(vectormodelData_Vectorf, vectorint);
  }

  /// <summary>
  /// Three arrays become three list wrappers before the call reaches the list-based AddNormals with
  /// counts.
  /// </summary>
  public void AddNormals(ModelData_Vectorf[] theNormals, int[] theIndices, int[] theCounts) {
    ModelData_VectorfList vectormodelData_Vectorf = new ModelData_VectorfList(theNormals);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    ModelData_IntList vectorint2 = new ModelData_IntList(theCounts);
    AddNormals(vectormodelData_Vectorf, vectorint, vectorint2);
  }

  /// <summary>
  /// Wraps the colors and indices, then calls the list-based AddColors.
  /// </summary>
  public void AddColors(ModelData_Color[] theColors, int[] theIndices) {
    ModelData_ColorList vectormodelData_Color = new ModelData_ColorList(theColors);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    AddColors(vectormodelData_Color, vectorint);
  }

  /// <summary>
  /// Adds a counts list, then calls the three-list AddColors.
  /// </summary>
  public void AddColors(ModelData_Color[] theColors, int[] theIndices, int[] theCounts) {
    ModelData_ColorList vectormodelData_Color = new ModelData_ColorList(theColors);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    ModelData_IntList vectorint2 = new ModelData_IntList(theCounts);
    AddColors(vectormodelData_Color, vectorint, vectorint2);
  }

  /// <summary>
  /// Wraps the UV points and indices, then calls the list-based AddUVCoordinates.
  /// </summary>
  public void AddUVCoordinates(ModelData_Point2d[] theUVCoordinates, int[] theIndices) {
    ModelData_Point2dList vectormodelData_Point2d = new ModelData_Point2dList(theUVCoordinates);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    AddUVCoordinates(vectormodelData_Point2d, vectorint);
  }

  /// <summary>
  /// Last array overload: three list wrappers, then the three-list AddUVCoordinates, which rethrows
  /// any pending native exception.
  /// </summary>
  public void AddUVCoordinates(ModelData_Point2d[] theUVCoordinates, int[] theIndices, int[] theCounts) {
    ModelData_Point2dList vectormodelData_Point2d = new ModelData_Point2dList(theUVCoordinates);
    ModelData_IntList vectorint = new ModelData_IntList(theIndices);
    ModelData_IntList vectorint2 = new ModelData_IntList(theCounts);
    AddUVCoordinates(vectormodelData_Point2d, vectorint, vectorint2);
  }
}
}
