/*
 * Lets C# code subclass a native visitor over four kinds of semantic element component and have
 * native code call back into the overrides. The parameterless constructor creates the native
 * visitor and then connects callbacks: for each Apply overload a subclass overrides, an instance
 * delegate is wrapped in a weak GCHandle and passed with a static dispatcher to native code. When
 * native code visits a component, the dispatcher resolves the handle to that delegate, which wraps
 * the raw pointer in a managed component and calls the virtual Apply. Calling Apply from C# goes
 * the other way, picking a native entry point by whether a subclass overrides that overload.
 */
namespace evdarex {

/// <summary>
/// The base class receives the upcast pointer, while swigCPtr keeps the pointer typed as this
/// visitor; every native call in this class uses swigCPtr.
/// </summary>
public class ModelData_PMISemanticElementComponentVoidVisitor : ModelData_PMISemanticElementComponentVisitor {
  /// <summary>
  /// Set to a zero handle by Dispose, after which getCPtr hands that zero handle to native calls.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// The instance delegates are held in fields so they live as long as this visitor; native code
  /// only holds weak GCHandles to them, which would not keep them alive on their own.
  /// </summary>
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2 swigDelegate2;
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3 swigDelegate3;
  /// <summary>
  /// Parameter lists for the reflection lookup of each Apply overload; index n here matches
  /// delegate n, dispatcher n and the native entry points ending in SWIG_n.
  /// </summary>
  private static System.Type[] swigMethodTypes0 = new System.Type[] { typeof(ModelData_PMIDimensionComponent) };
  private static System.Type[] swigMethodTypes1 = new System.Type[] { typeof(ModelData_PMIGeometricToleranceComponent) };
  private static System.Type[] swigMethodTypes2 = new System.Type[] { typeof(ModelData_PMIDatumComponent) };
  private static System.Type[] swigMethodTypes3 = new System.Type[] { typeof(ModelData_PMISurfaceFinishComponent) };
  /// <summary>
  /// The dispatchers are held for the same reason: native code calls function pointers made from
  /// them, and those pointers would dangle if the delegates were collected.
  /// </summary>
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Dispatcher swigDelegate3dispatcher;

  /// <summary>
  /// Wraps an existing native pointer, and cMemoryOwn decides whether Dispose deletes it. This
  /// constructor does not connect callbacks, so native code does not reach the overrides of an
  /// instance built this way.
  /// </summary>
  public ModelData_PMISemanticElementComponentVoidVisitor(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so native code receives a null pointer instead of the
  /// call throwing.
  /// </summary>
  public static System.Runtime.InteropServices.HandleRef getCPtr(ModelData_PMISemanticElementComponentVoidVisitor obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs under a lock on this object. The native visitor is deleted only while this wrapper owns
  /// it, and ownership is cleared first so a second call cannot delete it again. The handle is then
  /// zeroed and the base releases its own part.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticElementComponentVoidVisitor_csharp(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// When a subclass overrides this overload, the explicit native entry point is used, so a
  /// base.Apply call from the override runs the native base behaviour without looping back into
  /// that override. Otherwise the ordinary native entry point is called.
  /// </summary>
  public override void Apply(ModelData_PMIDimensionComponent theComponent) {
    // The reflection lookup runs on every call, not once per instance.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_ApplySwigExplicitModelData_PMISemanticElementComponentVoidVisitor__SWIG_0(swigCPtr, ModelData_PMIDimensionComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_Apply__SWIG_0(swigCPtr, ModelData_PMIDimensionComponent.getCPtr(theComponent));
  }

  public override void Apply(ModelData_PMIGeometricToleranceComponent theComponent) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_ApplySwigExplicitModelData_PMISemanticElementComponentVoidVisitor__SWIG_1(swigCPtr, ModelData_PMIGeometricToleranceComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_Apply__SWIG_1(swigCPtr, ModelData_PMIGeometricToleranceComponent.getCPtr(theComponent));
  }

  public override void Apply(ModelData_PMIDatumComponent theComponent) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_ApplySwigExplicitModelData_PMISemanticElementComponentVoidVisitor__SWIG_2(swigCPtr, ModelData_PMIDatumComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_Apply__SWIG_2(swigCPtr, ModelData_PMIDatumComponent.getCPtr(theComponent));
  }

  /// <summary>
  /// Makes the same choice between the explicit and the ordinary native entry point as the other
  /// three overloads.
  /// </summary>
  public override void Apply(ModelData_PMISurfaceFinishComponent theComponent) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_ApplySwigExplicitModelData_PMISemanticElementComponentVoidVisitor__SWIG_3(swigCPtr, ModelData_PMISurfaceFinishComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_Apply__SWIG_3(swigCPtr, ModelData_PMISurfaceFinishComponent.getCPtr(theComponent));
    // Rethrows, as a managed exception, an exception that native code recorded during the call.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Instance callbacks: each receives the raw native component pointer and converts it before
  /// calling Apply.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0(global::System.IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1(global::System.IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2(global::System.IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3(global::System.IntPtr theComponent);
  /// <summary>
  /// The forms that native code calls. The first argument is the GCHandle of an instance delegate,
  /// and it tells the dispatcher which visitor to call.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Handle, global::System.IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Handle, global::System.IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Handle, global::System.IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Handle, global::System.IntPtr theComponent);

  /// <summary>
  /// Creates an owned native visitor and connects callbacks only afterwards, because connecting
  /// needs the swigCPtr set by the chained constructor.
  /// </summary>
  public ModelData_PMISemanticElementComponentVoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticElementComponentVoidVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// For an overload the subclass does not override, the handle stays zero and the dispatcher field
  /// stays null, and native code receives those values for that slot. Example: a subclass that
  /// overrides only the datum overload passes null and zero for slots 0, 1 and 3, and a dispatcher
  /// and handle for slot 2.
  /// </summary>
  private void SwigDirectorConnect() {
    global::System.IntPtr swigDelegate0_h = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
    {
      swigDelegate0 = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // The handle is weak: native code can reach the delegate through it without it keeping the
      // delegate or this visitor alive, and the swigDelegate0 field keeps the delegate alive
      // instead.
      global::System.Runtime.InteropServices.GCHandle swigDelegate0_gch = global::System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate0, global::System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate0_h = global::System.Runtime.InteropServices.GCHandle.ToIntPtr(swigDelegate0_gch);
    }
    
    global::System.IntPtr swigDelegate1_h = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
    {
      swigDelegate1 = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      global::System.Runtime.InteropServices.GCHandle swigDelegate1_gch = global::System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate1, global::System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate1_h = global::System.Runtime.InteropServices.GCHandle.ToIntPtr(swigDelegate1_gch);
    }
    
    global::System.IntPtr swigDelegate2_h = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2))
    {
      swigDelegate2 = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      global::System.Runtime.InteropServices.GCHandle swigDelegate2_gch = global::System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate2, global::System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate2_h = global::System.Runtime.InteropServices.GCHandle.ToIntPtr(swigDelegate2_gch);
    }
    
    global::System.IntPtr swigDelegate3_h = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3))
    {
      swigDelegate3 = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      global::System.Runtime.InteropServices.GCHandle swigDelegate3_gch = global::System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate3, global::System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate3_h = global::System.Runtime.InteropServices.GCHandle.ToIntPtr(swigDelegate3_gch);
    }
    
    // One native call hands over all four slots together, in order 0 to 3.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticElementComponentVoidVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0_h, swigDelegate1dispatcher, swigDelegate1_h, swigDelegate2dispatcher, swigDelegate2_h, swigDelegate3dispatcher, swigDelegate3_h);
  }

  /// <summary>
  /// Finds the most derived overload with exactly these parameter types, public or not, and reports
  /// whether a class derived from this one declares it. Example: on a plain instance of this class
  /// the overload is declared here, IsSubclassOf is false for the same type, and the result is
  /// false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMISemanticElementComponentVoidVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// A zero pointer becomes null, and any other pointer is wrapped with ownership. The virtual
  /// Apply call then resolves to the subclass override.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(global::System.IntPtr theComponent) {
    Apply((theComponent == global::System.IntPtr.Zero) ? null : new ModelData_PMIDimensionComponent(theComponent, true));
  }

  /// <summary>
  /// Static because native code calls it through a plain function pointer. The attribute marks it
  /// as a reverse callback for ahead-of-time compiled runtimes. The handle's target is the delegate
  /// set in SwigDirectorConnect.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Handle, global::System.IntPtr theComponent) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVoidVisitor_0_Handle);
    SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0 d = (SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_0)gch.Target;
    d(theComponent);
  }

  /// <summary>
  /// A zero pointer becomes null, and any other pointer gets an owning wrapper before the virtual
  /// Apply call.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(global::System.IntPtr theComponent) {
    Apply((theComponent == global::System.IntPtr.Zero) ? null : new ModelData_PMIGeometricToleranceComponent(theComponent, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Handle, global::System.IntPtr theComponent) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVoidVisitor_1_Handle);
    SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1 d = (SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_1)gch.Target;
    d(theComponent);
  }

  /// <summary>
  /// Same conversion as the other owning callbacks, for datum components.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(global::System.IntPtr theComponent) {
    Apply((theComponent == global::System.IntPtr.Zero) ? null : new ModelData_PMIDatumComponent(theComponent, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Handle, global::System.IntPtr theComponent) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVoidVisitor_2_Handle);
    SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2 d = (SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_2)gch.Target;
    d(theComponent);
  }

  /// <summary>
  /// Wraps the pointer without a zero check and without ownership: a zero pointer still yields a
  /// wrapper, and disposing the wrapper leaves the native component in place.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(global::System.IntPtr theComponent) {
    Apply(new ModelData_PMISurfaceFinishComponent(theComponent, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(global::System.IntPtr swigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Handle, global::System.IntPtr theComponent) {
    // Recovers the delegate registered for slot 3 from the handle that native code passes back.
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticElementComponentVoidVisitor_3_Handle);
    SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3 d = (SwigDelegateModelData_PMISemanticElementComponentVoidVisitor_3)gch.Target;
    d(theComponent);
  }
}
}
