/*
 * Wraps a native hole-removal simplifier, exposing its extent, volume and diagonal thresholds, its
 * interference-check switch, and Perform. A C# subclass may override Perform; at construction
 * reflection detects that override and registers a callback, so native code calling Perform
 * reaches the C# method. The object keeps two handles, its own pointer and an upcast pointer given
 * to the base class, and each is deleted by its own Dispose. Every native call is followed by a
 * pending-exception check, so native errors surface as C# exceptions.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelSimplifier_HoleRemoverTool : ModelSimplifier_SimplifierTool {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;
  private SwigDelegateModelSimplifier_HoleRemoverTool_0 swigDelegate0;
  private SwigDelegateModelSimplifier_HoleRemoverTool_0_Dispatcher swigDelegate0dispatcher;

  /// <summary>
  /// The base gets the upcast pointer and always owns it, while this class owns its own pointer
  /// only when cMemoryOwn is true; this constructor does not connect the callback.
  /// </summary>
  internal ModelSimplifier_HoleRemoverTool(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ModelSimplifier_HoleRemoverTool obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The derived pointer is released first, then base.Dispose releases the upcast pointer, all
  /// under one lock so parallel calls cannot both delete.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_HoleRemoverTool_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Only this public constructor connects the callback, so a wrapper made from an existing pointer
  /// never routes native calls to a C# override.
  /// </summary>
  public ModelSimplifier_HoleRemoverTool() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_HoleRemoverTool_csharp(), true) {
    SwigDirectorConnect();
  }

  public override ModelData_Model Perform(ModelData_Model theSource) {
    // When a subclass overrides Perform, the explicit native entry point is called so that a
    // base.Perform call from the override does not go back through the callback into the override
    // again; otherwise the ordinary native call is used. The result wrapper owns its native model.
    ModelData_Model ret = new ModelData_Model(SwigDerivedClassHasMethod("Perform", swigMethodTypes0) ? EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_PerformSwigExplicitModelSimplifier_HoleRemoverTool(swigCPtr, ModelData_Model.getCPtr(theSource)) : EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_Perform(swigCPtr, ModelData_Model.getCPtr(theSource)), true);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public double ExtentThreshold() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_ExtentThreshold(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetExtentThreshold(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_SetExtentThreshold(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public double VolumeThreshold() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_VolumeThreshold(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetVolumeThreshold(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_SetVolumeThreshold(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public double DiagonalThreshold() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_DiagonalThreshold(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetDiagonalThreshold(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_SetDiagonalThreshold(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool PerformInterferenceCheck() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_PerformInterferenceCheck(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetPerformInterferenceCheck(bool theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_SetPerformInterferenceCheck(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// If Perform is not overridden, a null dispatcher and a zero handle are passed, so native code
  /// keeps its own implementation.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Perform", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelSimplifier_HoleRemoverTool_0(SwigDirectorMethodPerform);
      swigDelegate0dispatcher = new SwigDelegateModelSimplifier_HoleRemoverTool_0_Dispatcher(SwigDirectorPerform_Dispatcher);
      // The GCHandle is weak, so the delegate stays alive only through the swigDelegate0 field,
      // which lives as long as this object does.
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_HoleRemoverTool_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr);
  }

  /// <summary>
  /// GetMethod resolves Perform(ModelData_Model) on the runtime type; for a plain HoleRemoverTool
  /// the declaring type is HoleRemoverTool itself, which is not a subclass of itself, so the result
  /// is false, while an override in a subclass gives true.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelSimplifier_HoleRemoverTool));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The native source is wrapped without ownership so the callback does not delete it, and a null
  /// result from Perform gives a zero handle through getCPtr.
  /// </summary>
  private IntPtr SwigDirectorMethodPerform(IntPtr theSource) {
    return ModelData_Model.getCPtr(Perform(new ModelData_Model(theSource, false))).Handle;
  }

  /// <summary>
  /// Native code calls this static method with the handle pointer given at connect time, and it
  /// recovers the delegate and invokes it.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_HoleRemoverTool_0_Dispatcher))]
  private static IntPtr SwigDirectorPerform_Dispatcher(IntPtr swigDelegateModelSimplifier_HoleRemoverTool_0_Handle, IntPtr theSource) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelSimplifier_HoleRemoverTool_0_Handle);
    SwigDelegateModelSimplifier_HoleRemoverTool_0 delegateSwigDelegateModelSimplifier_HoleRemoverTool_0 = (SwigDelegateModelSimplifier_HoleRemoverTool_0)gcHandle.Target;
    return delegateSwigDelegateModelSimplifier_HoleRemoverTool_0(theSource);
  }

  /// <summary>
  /// The parameter list picks the one Perform overload that takes a single ModelData_Model.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Model) };
  public delegate IntPtr SwigDelegateModelSimplifier_HoleRemoverTool_0(IntPtr theSource);
  public delegate IntPtr SwigDelegateModelSimplifier_HoleRemoverTool_0_Dispatcher(IntPtr swigDelegateModelSimplifier_HoleRemoverTool_0_Handle, IntPtr theSource);
}

}
