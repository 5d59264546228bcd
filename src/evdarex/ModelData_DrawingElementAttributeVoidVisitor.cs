/*
 * Concrete visitor whose Apply overloads forward to native Apply entry points; a subclass can
 * extend it by overriding one or both. Construction creates a native void visitor and passes the
 * upcast pointer to the base wrapper, which skips the base class's callback setup. It then runs
 * this class's own SwigDirectorConnect, which registers callbacks only for the overloads a further
 * subclass declares. A native visit of such an attribute then reaches the subclass override
 * through the dispatcher and delegate. Overloads that are not overridden get no callback.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_DrawingElementAttributeVoidVisitor : ModelData_DrawingElementAttributeVisitor {
  /// <summary>
  /// Holds this class's own pointer form while the base keeps the upcast one; Dispose clears both.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// These are separate from the base class's private delegate fields. They keep this class's
  /// callback delegates reachable, because the GCHandles to them are weak.
  /// </summary>
  private SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0 swigDelegate0;
  private SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1 swigDelegate1;
  private SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1_Dispatcher swigDelegate1dispatcher;

  public ModelData_DrawingElementAttributeVoidVisitor(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingElementAttributeVoidVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The ownership flag is the base class's field, so clearing it here stops base.Dispose
        // from deleting the same native visitor a second time.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingElementAttributeVoidVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public override void Apply(ModelData_DrawingDimensionToleranceAttribute theAttribute) {
    // The check is true only when a subclass of this class declares the overload, and then the
    // explicit native entry is used. That is the path a subclass's base.Apply call takes. A plain
    // instance, or a subclass that overrides only the other overload, uses the ordinary entry.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVoidVisitor_ApplySwigExplicitModelData_DrawingElementAttributeVoidVisitor__SWIG_0(swigCPtr, ModelData_DrawingDimensionToleranceAttribute.getCPtr(theAttribute));
    else EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVoidVisitor_Apply__SWIG_0(swigCPtr, ModelData_DrawingDimensionToleranceAttribute.getCPtr(theAttribute));
  }

  public override void Apply(ModelData_DrawingDisplayOrderAttribute theAttribute) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVoidVisitor_ApplySwigExplicitModelData_DrawingElementAttributeVoidVisitor__SWIG_1(swigCPtr, ModelData_DrawingDisplayOrderAttribute.getCPtr(theAttribute));
    else EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVoidVisitor_Apply__SWIG_1(swigCPtr, ModelData_DrawingDisplayOrderAttribute.getCPtr(theAttribute));
  }

  /// <summary>
  /// The native object is created first and the connection made second, because SwigDirectorConnect
  /// passes swigCPtr and the chained constructor has just set it.
  /// </summary>
  public ModelData_DrawingElementAttributeVoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingElementAttributeVoidVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // For a plain instance neither check passes. Both handles stay zero and both dispatcher fields
    // stay null when they are passed to native code.
    global::System.IntPtr delegate0 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = SwigDirectorApply__SWIG_0_Dispatcher;
      GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      delegate0 = GCHandle.ToIntPtr(gch0);
    }

    global::System.IntPtr delegate1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = SwigDirectorApply__SWIG_1_Dispatcher;
      GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      delegate1 = GCHandle.ToIntPtr(gch1);
    }

    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVoidVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, delegate0, swigDelegate1dispatcher, delegate1);
  }

  /// <summary>
  /// Same lookup as in the base class, but tested against this class. For a plain instance, the
  /// Apply found is declared by this class itself, which is not a subclass of itself, so the result
  /// is false. For a subclass that overrides only Apply(ModelData_DrawingDisplayOrderAttribute),
  /// the check is true for swigMethodTypes1 and false for swigMethodTypes0.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    global::System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_DrawingElementAttributeVoidVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Ownership passes to the new wrapper (true), and a zero pointer becomes null before Apply is
  /// called.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(global::System.IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero ? null : new ModelData_DrawingDimensionToleranceAttribute(theAttribute, true)));
  }

  /// <summary>
  /// Native code calls this with the weak handle registered at connect time. It recovers the
  /// delegate and forwards the raw attribute pointer to it.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVoidVisitor_0_Handle, global::System.IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementAttributeVoidVisitor_0_Handle);
    SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0 swigDelegate0 = (SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0)gch.Target;
    swigDelegate0(theAttribute);
  }

  private void SwigDirectorMethodApply__SWIG_1(global::System.IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero ? null : new ModelData_DrawingDisplayOrderAttribute(theAttribute, true)));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVoidVisitor_1_Handle, global::System.IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementAttributeVoidVisitor_1_Handle);
    SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1 swigDelegate1 = (SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1)gch.Target;
    swigDelegate1(theAttribute);
  }

  /// <summary>
  /// These static fields are distinct from the base class's private arrays of the same name. They
  /// select the Apply overload by parameter type for this class's lookups.
  /// </summary>
  private static System.Type[] swigMethodTypes0 = new System.Type[] { typeof(ModelData_DrawingDimensionToleranceAttribute) };
  public delegate void SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0(global::System.IntPtr theAttribute);
  public delegate void SwigDelegateModelData_DrawingElementAttributeVoidVisitor_0_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVoidVisitor_0_Handle, global::System.IntPtr theAttribute);
  private static System.Type[] swigMethodTypes1 = new System.Type[] { typeof(ModelData_DrawingDisplayOrderAttribute) };
  public delegate void SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1(global::System.IntPtr theAttribute);
  public delegate void SwigDelegateModelData_DrawingElementAttributeVoidVisitor_1_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVoidVisitor_1_Handle, global::System.IntPtr theAttribute);
}

}
