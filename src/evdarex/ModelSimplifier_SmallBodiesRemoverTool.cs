/*
 * Wraps a native small-bodies remover tool that a C# subclass can extend by overriding Perform.
 * The internal constructor gives the base class an upcast handle and keeps the derived handle
 * here. The public constructor then connects a callback, so the native side can call an overriding
 * Perform. Perform and the threshold and visual-quality accessors forward to EvdaRexAdvGeomPINVOKE
 * and rethrow any queued exception. Dispose first releases the derived handle, then lets the base
 * release its own.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelSimplifier_SmallBodiesRemoverTool : ModelSimplifier_SimplifierTool {
  private HandleRef swigCPtr;
  private bool swigCMemOwnDerived;
  private SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0 swigDelegate0;
  private SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Dispatcher swigDelegate0dispatcher;

  /// <summary>
  /// The base always gets ownership true of the upcast pointer, whatever cMemoryOwn is; cMemoryOwn
  /// governs only the derived handle kept here.
  /// </summary>
  internal ModelSimplifier_SmallBodiesRemoverTool(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ModelSimplifier_SmallBodiesRemoverTool obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_SmallBodiesRemoverTool_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // This runs even when the derived handle is already zero, so the base handle is still
      // released.
      base.Dispose(disposing);
    }
  }

  public ModelSimplifier_SmallBodiesRemoverTool() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_SmallBodiesRemoverTool_csharp(), true) {
    // Only this constructor connects the callback; instances built through the internal
    // constructor get no callback.
    SwigDirectorConnect();
  }

  public override ModelData_Model Perform(ModelData_Model theSource) {
    // When a subclass overrides Perform, the PerformSwigExplicit entry is called instead of the
    // plain one. In both cases the result model is owned by the new wrapper.
    ModelData_Model ret = new ModelData_Model(SwigDerivedClassHasMethod("Perform", swigMethodTypes0) ? EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_PerformSwigExplicitModelSimplifier_SmallBodiesRemoverTool(swigCPtr, ModelData_Model.getCPtr(theSource)) : EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_Perform(swigCPtr, ModelData_Model.getCPtr(theSource)), true);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public double Threshold() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_Threshold(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetThreshold(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_SetThreshold(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool RemovalIsVisualQualityAware() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_RemovalIsVisualQualityAware(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetRemovalIsVisualQualityAware(bool theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_SetRemovalIsVisualQualityAware(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public double VisualQualityThreshold() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_VisualQualityThreshold(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetVisualQualityThreshold(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_SetVisualQualityThreshold(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    IntPtr delegate0 = IntPtr.Zero;
    // The callback is set up only when a subclass overrides Perform. Otherwise a zero context and
    // a null dispatcher are sent.
    if (SwigDerivedClassHasMethod("Perform", swigMethodTypes0)) {
      // The weak GCHandle does not keep the delegate alive, so these fields are what stop it from
      // being collected while native code still holds the handle.
      swigDelegate0 = new SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0(SwigDirectorMethodPerform);
      swigDelegate0dispatcher = new SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Dispatcher(SwigDirectorPerform_Dispatcher);
      GCHandle callback0Handle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      // This handle value is the context that SwigDirectorPerform_Dispatcher later turns back into
      // the delegate.
      delegate0 = GCHandle.ToIntPtr(callback0Handle);
    }
    
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SmallBodiesRemoverTool_director_connect(swigCPtr, swigDelegate0dispatcher, delegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // GetType() is the runtime type, so the lookup finds the most-derived Perform taking one
    // ModelData_Model.
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // On a plain instance, DeclaringType is this class itself. IsSubclassOf is false for a type
    // compared with itself, so the result is false. A subclass that overrides Perform gives true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelSimplifier_SmallBodiesRemoverTool));
    return hasDerivedMethod;
  }

  private IntPtr SwigDirectorMethodPerform(IntPtr theSource) {
    // The incoming pointer is wrapped with ownership false, so the temporary wrapper never deletes
    // the caller's model. Perform's result goes back as a bare handle.
    return ModelData_Model.getCPtr(Perform(new ModelData_Model(theSource, false))).Handle;
  }

  /// <summary>
  /// Static so native code can call it without an instance; the instance is reached through the
  /// delegate stored behind the handle.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Dispatcher))]
  private static IntPtr SwigDirectorPerform_Dispatcher(IntPtr swigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Handle, IntPtr theSource) {
    GCHandle swigDelegateModelSimplifier_SmallBodiesRemoverTool_0HandleCopy = GCHandle.FromIntPtr(swigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Handle);
    SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0 swigDelegateModelSimplifier_SmallBodiesRemoverTool_0Copy = (SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0)swigDelegateModelSimplifier_SmallBodiesRemoverTool_0HandleCopy.Target;
    return swigDelegateModelSimplifier_SmallBodiesRemoverTool_0Copy(theSource);
  }

  /// <summary>
  /// The parameter signature both reflection lookups use to find Perform(ModelData_Model).
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Model) };
  public delegate IntPtr SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0(IntPtr theSource);
  public delegate IntPtr SwigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Dispatcher(IntPtr swigDelegateModelSimplifier_SmallBodiesRemoverTool_0_Handle, IntPtr theSource);
}

}
