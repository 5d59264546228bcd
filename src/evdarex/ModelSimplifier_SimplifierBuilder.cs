/*
 * Holds a native builder handle, with the same ownership and dispose rules as the simplifier
 * wrapper. Its settings go through EvdaRexAdvGeomPINVOKE: the level and feature size travel as
 * ints, and the shape predicate is passed as a handle. CreatePipeline then asks for a simplifier
 * and returns it as an owning wrapper, which the caller must dispose.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelSimplifier_SimplifierBuilder : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelSimplifier_SimplifierBuilder(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelSimplifier_SimplifierBuilder obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelSimplifier_SimplifierBuilder() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_SimplifierBuilder(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelSimplifier_SimplifierBuilder() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_SimplifierBuilder(), true) {
  }

  public ModelSimplifier_Simplifier CreatePipeline() {
    // Ownership true here, unlike the wrapper AddTool returns, so this pipeline's pointer is
    // deleted when it is disposed.
    ModelSimplifier_Simplifier ret = new ModelSimplifier_Simplifier(EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierBuilder_CreatePipeline(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Members take their declaration order as values, Low 0, Middle 1, High 2, so reordering them
  /// changes the int sent to the native side.
  /// </summary>
  public enum SimplificationLevel {
    Low,
    Middle,
    High
  }

  public ModelSimplifier_SimplifierBuilder.SimplificationLevel Level() {
    // A C# enum cast does not check its range, so an int outside 0 to 2 comes back as an unnamed
    // SimplificationLevel value.
    ModelSimplifier_SimplifierBuilder.SimplificationLevel ret = (ModelSimplifier_SimplifierBuilder.SimplificationLevel)EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierBuilder_Level(swigCPtr);
    return ret;
  }

  public void SetLevel(ModelSimplifier_SimplifierBuilder.SimplificationLevel theValue) {
    // For example, High is sent as 2.
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierBuilder_SetLevel(swigCPtr, (int)theValue);
  }

  /// <summary>
  /// Values follow declaration order: Small 0, Medium 1, Large 2.
  /// </summary>
  public enum SimplifiedFeatureSize {
    Small,
    Medium,
    Large
  }

  public ModelSimplifier_SimplifierBuilder.SimplifiedFeatureSize FeatureSize() {
    // As with Level, an out-of-range int is cast without any check.
    ModelSimplifier_SimplifierBuilder.SimplifiedFeatureSize ret = (ModelSimplifier_SimplifierBuilder.SimplifiedFeatureSize)EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierBuilder_FeatureSize(swigCPtr);
    return ret;
  }

  public void SetFeatureSize(ModelSimplifier_SimplifierBuilder.SimplifiedFeatureSize theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierBuilder_SetFeatureSize(swigCPtr, (int)theValue);
  }

  public void SetShapePredicate(ModelSimplifier_ShapePredicate theFunction) {
    // Only the predicate's handle is passed, as returned by its getCPtr; the builder keeps no C#
    // reference to theFunction.
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierBuilder_SetShapePredicate(swigCPtr, ModelSimplifier_ShapePredicate.getCPtr(theFunction));
  }

}

}
