/*
 * Abstract visitor whose native counterpart calls back into managed Apply overrides, one overload
 * per attribute type. The parameterless constructor creates the native visitor and then runs
 * SwigDirectorConnect. For each Apply overload a subclass declares, that method wraps a private
 * method in a delegate, takes a weak GCHandle to it, and registers a static dispatcher plus the
 * handle with native code. When native code visits an attribute, the dispatcher turns the handle
 * back into the delegate. The delegate wraps the raw attribute pointer in a managed object and
 * calls Apply.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class ModelData_DrawingElementAttributeVisitor : global::System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// These fields hold the only strong references to the callback delegates, because their
  /// GCHandles are weak. They must stay alive for as long as native code may call back.
  /// </summary>
  private SwigDelegateModelData_DrawingElementAttributeVisitor_0 swigDelegate0;
  private SwigDelegateModelData_DrawingElementAttributeVisitor_1 swigDelegate1;
  private SwigDelegateModelData_DrawingElementAttributeVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_DrawingElementAttributeVisitor_1_Dispatcher swigDelegate1dispatcher;

  /// <summary>
  /// Parameter type lists used to pick one Apply overload by reflection: index 0 is the tolerance
  /// attribute and index 1 is the display order attribute.
  /// </summary>
  private static System.Type[] swigMethodTypes0 = new System.Type[] { typeof(ModelData_DrawingDimensionToleranceAttribute) };
  public delegate void SwigDelegateModelData_DrawingElementAttributeVisitor_0(global::System.IntPtr theAttribute);
  public delegate void SwigDelegateModelData_DrawingElementAttributeVisitor_0_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVisitor_0_Handle, global::System.IntPtr theAttribute);
  private static System.Type[] swigMethodTypes1 = new System.Type[] { typeof(ModelData_DrawingDisplayOrderAttribute) };
  public delegate void SwigDelegateModelData_DrawingElementAttributeVisitor_1(global::System.IntPtr theAttribute);
  public delegate void SwigDelegateModelData_DrawingElementAttributeVisitor_1_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVisitor_1_Handle, global::System.IntPtr theAttribute);

  public abstract void Apply(ModelData_DrawingDimensionToleranceAttribute theAttribute);
  public abstract void Apply(ModelData_DrawingDisplayOrderAttribute theAttribute);

  /// <summary>
  /// Wraps an existing native visitor without connecting callbacks; in this class only the
  /// parameterless constructor does that.
  /// </summary>
  public ModelData_DrawingElementAttributeVisitor(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_DrawingElementAttributeVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was not called, because Dispose suppresses finalization.
  /// </summary>
  ~ModelData_DrawingElementAttributeVisitor() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingElementAttributeVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The native object must exist, and the chained constructor must have set swigCPtr, before
  /// SwigDirectorConnect passes that pointer to native code.
  /// </summary>
  public ModelData_DrawingElementAttributeVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingElementAttributeVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    global::System.IntPtr delegate0 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_DrawingElementAttributeVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = SwigDirectorApply__SWIG_0_Dispatcher;
      // The weak handle does not keep the delegate alive on its own. Its address is the value
      // native code hands back to the dispatcher.
      GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      delegate0 = GCHandle.ToIntPtr(gch0);
    }

    global::System.IntPtr delegate1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_DrawingElementAttributeVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = SwigDirectorApply__SWIG_1_Dispatcher;
      GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      delegate1 = GCHandle.ToIntPtr(gch1);
    }

    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementAttributeVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, delegate0, swigDelegate1dispatcher, delegate1);
  }

  /// <summary>
  /// Looks up the Apply overload with exactly these parameter types on the runtime type and reports
  /// whether a subclass declares it. Both overloads are abstract here, so any instantiable subclass
  /// declares them, and the result is true for both.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    global::System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_DrawingElementAttributeVisitor));
    return hasDerivedMethod;
  }

  private void SwigDirectorMethodApply__SWIG_0(global::System.IntPtr theAttribute) {
    // A zero pointer becomes null. Otherwise the new wrapper gets ownership (true), so disposing
    // it deletes the native attribute.
    Apply((theAttribute == IntPtr.Zero ? null : new ModelData_DrawingDimensionToleranceAttribute(theAttribute, true)));
  }

  /// <summary>
  /// This method is static so native code can call it without a managed instance, and
  /// MonoPInvokeCallback marks it as a callback target. It recovers the delegate from the handle
  /// registered at connect time and forwards the pointer.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementAttributeVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVisitor_0_Handle, global::System.IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementAttributeVisitor_0_Handle);
    SwigDelegateModelData_DrawingElementAttributeVisitor_0 swigDelegate0 = (SwigDelegateModelData_DrawingElementAttributeVisitor_0)gch.Target;
    swigDelegate0(theAttribute);
  }

  private void SwigDirectorMethodApply__SWIG_1(global::System.IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero ? null : new ModelData_DrawingDisplayOrderAttribute(theAttribute, true)));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementAttributeVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelData_DrawingElementAttributeVisitor_1_Handle, global::System.IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementAttributeVisitor_1_Handle);
    SwigDelegateModelData_DrawingElementAttributeVisitor_1 swigDelegate1 = (SwigDelegateModelData_DrawingElementAttributeVisitor_1)gch.Target;
    swigDelegate1(theAttribute);
  }

}

}
