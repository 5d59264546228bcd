/*
 * Lets managed code implement a visitor that native code calls back for each kind of PMI
 * component. The parameterless constructor creates a native director object, and
 * SwigDirectorConnect then checks, for each of the four Apply overloads, that a subclass overrides
 * it. For each one it wraps a private bridge method in a delegate and passes a static dispatcher
 * plus a GCHandle to that delegate to native code. During a visit, native code calls the matching
 * dispatcher with the handle and a raw component pointer. The dispatcher recovers the delegate,
 * and that delegate wraps the pointer in the right managed type and calls the overload.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class ModelData_PMISemanticElementComponentVisitor : global::System.IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// These fields keep the callback delegates reachable for this object's lifetime; the GCHandles
  /// handed to native code are weak and do not keep them alive by themselves.
  /// </summary>
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_2 swigDelegate2;
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_3 swigDelegate3;
  /// <summary>
  /// The dispatcher delegates are stored too, so the function pointers native code holds for them
  /// stay valid while this object lives.
  /// </summary>
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_PMISemanticElementComponentVisitor_3_Dispatcher swigDelegate3dispatcher;

  /// <summary>
  /// Unlike the parameterless constructor, this one does not call SwigDirectorConnect.
  /// </summary>
  public ModelData_PMISemanticElementComponentVisitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMISemanticElementComponentVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer still deletes an owned native object, because Dispose(bool) does not look at its
  /// argument.
  /// </summary>
  ~ModelData_PMISemanticElementComponentVisitor() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticElementComponentVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
  /// <summary>
  /// The native object must exist before SwigDirectorConnect runs, because the connect call passes
  /// its pointer.
  /// </summary>
  public ModelData_PMISemanticElementComponentVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticElementComponentVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// The four blocks are independent. When an override is not found, its delegate and dispatcher
  /// fields stay null and its handle stays zero, and those are the values native code receives.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0Handle = IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle0;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_PMISemanticElementComponentVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // A weak handle gives native code a stable token for the delegate without keeping it alive;
      // the field assigned just above does that.
      swigGCHandle0 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(swigGCHandle0);
    }
    IntPtr swigDelegate1Handle = IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle1;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_PMISemanticElementComponentVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      swigGCHandle1 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegate1Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(swigGCHandle1);
    }
    IntPtr swigDelegate2Handle = IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle2;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_PMISemanticElementComponentVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      swigGCHandle2 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigDelegate2Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(swigGCHandle2);
    }
    IntPtr swigDelegate3Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelData_PMISemanticElementComponentVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      System.Runtime.InteropServices.GCHandle swigGCHandle3 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigDelegate3Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(swigGCHandle3);
    }

    // The four dispatcher and handle pairs are passed in the order of overloads 0 to 3: dimension,
    // geometric tolerance, datum, surface finish.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle, swigDelegate1dispatcher, swigDelegate1Handle, swigDelegate2dispatcher, swigDelegate2Handle, swigDelegate3dispatcher, swigDelegate3Handle);
  }

  /// <summary>
  /// Looks up the Apply overload whose exact parameter types are in methodTypes, searching public
  /// and non-public instance methods, and reports whether a subclass declares it. Because each
  /// Apply here is abstract, a concrete subclass must override it, so the check finds a declaring
  /// type below this class.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMISemanticElementComponentVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// A zero pointer becomes a null argument; otherwise a new dimension wrapper is created with
  /// ownership set.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theComponent) {
    Apply((theComponent == IntPtr.Zero) ? null : new ModelData_PMIDimensionComponent(theComponent, true));
  }

  /// <summary>
  /// Native code enters here and the method turns the handle back into the delegate stored for this
  /// visitor. For example, visiting a dimension component passes the first handle and the component
  /// pointer, which leads through the bridge method to Apply(ModelData_PMIDimensionComponent).
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_0_Handle, IntPtr theComponent) {
    ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_0 swigDelegateModelData_PMISemanticElementComponentVisitor_0 = (ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_0)System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVisitor_0_Handle).Target;
    swigDelegateModelData_PMISemanticElementComponentVisitor_0(theComponent);
  }

  /// <summary>
  /// Same bridge for geometric tolerance components.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theComponent) {
    Apply((theComponent == IntPtr.Zero) ? null : new ModelData_PMIGeometricToleranceComponent(theComponent, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_1_Handle, IntPtr theComponent) {
    ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_1 swigDelegateModelData_PMISemanticElementComponentVisitor_1 = (ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_1)System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVisitor_1_Handle).Target;
    swigDelegateModelData_PMISemanticElementComponentVisitor_1(theComponent);
  }

  /// <summary>
  /// Same bridge for datum components.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(IntPtr theComponent) {
    Apply((theComponent == IntPtr.Zero) ? null : new ModelData_PMIDatumComponent(theComponent, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_2_Handle, IntPtr theComponent) {
    ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_2 swigDelegateModelData_PMISemanticElementComponentVisitor_2 = (ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_2)System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVisitor_2_Handle).Target;
    swigDelegateModelData_PMISemanticElementComponentVisitor_2(theComponent);
  }

  /// <summary>
  /// Unlike the other three bridges, this one passes false as the ownership flag and does not turn
  /// a zero pointer into null.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(IntPtr theComponent) {
    Apply(new ModelData_PMISurfaceFinishComponent(theComponent, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_3_Handle, IntPtr theComponent) {
    ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_3 swigDelegateModelData_PMISemanticElementComponentVisitor_3 = (ModelData_PMISemanticElementComponentVisitor.SwigDelegateModelData_PMISemanticElementComponentVisitor_3)System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVisitor_3_Handle).Target;
    swigDelegateModelData_PMISemanticElementComponentVisitor_3(theComponent);
  }

  /// <summary>
  /// SwigDerivedClassHasMethod uses these type lists to pick each Apply overload by its exact
  /// signature; each index matches the delegate pair that follows it.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{typeof(ModelData_PMIDimensionComponent)};
  /// <summary>
  /// The plain delegate takes only the component pointer and is bound to an instance bridge. The
  /// dispatcher form adds the handle token so that a static method can find that delegate.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_0(IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_0_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_0_Handle, IntPtr theComponent);
  private static Type[] swigMethodTypes1 = new Type[]{typeof(ModelData_PMIGeometricToleranceComponent)};
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_1(IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_1_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_1_Handle, IntPtr theComponent);
  private static Type[] swigMethodTypes2 = new Type[]{typeof(ModelData_PMIDatumComponent)};
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_2(IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_2_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_2_Handle, IntPtr theComponent);
  private static Type[] swigMethodTypes3 = new Type[]{typeof(ModelData_PMISurfaceFinishComponent)};
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_3(IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVisitor_3_Dispatcher(IntPtr swigDelegateModelData_PMISemanticElementComponentVisitor_3_Handle, IntPtr theComponent);

  /// <summary>
  /// For dimension, tolerance and datum components the argument is null when native code passes a
  /// zero pointer.
  /// </summary>
  public abstract void Apply(ModelData_PMIDimensionComponent theComponent);

  public abstract void Apply(ModelData_PMIGeometricToleranceComponent theComponent);

  public abstract void Apply(ModelData_PMIDatumComponent theComponent);

  public abstract void Apply(ModelData_PMISurfaceFinishComponent theComponent);
}
}
