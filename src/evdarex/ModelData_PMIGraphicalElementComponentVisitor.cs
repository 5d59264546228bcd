/*
 * Abstract managed visitor with three Apply overloads, one each for outlined, text and
 * triangulated components, which native code calls. The parameterless constructor creates a native
 * visitor and then connects it. For each Apply overload a derived class implements, it registers a
 * delegate and a static dispatcher, with a weak GCHandle pointer that identifies the delegate.
 * When native code calls a dispatcher, the dispatcher recovers the delegate from the handle. That
 * delegate calls an instance method, which wraps the raw component pointer in the matching typed
 * wrapper and invokes Apply.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public abstract class ModelData_PMIGraphicalElementComponentVisitor : IDisposable {
  /// <summary>
  /// True when Dispose must delete the native visitor. It is cleared before the delete so the
  /// delete runs only once.
  /// </summary>
  protected bool swigCMemOwn;
  private HandleRef swigCPtr;
  public delegate void SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0(IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1(IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2(IntPtr theComponent);
  /// <summary>
  /// Held in fields so the delegates stay reachable, because the weak GCHandles made from them do
  /// not keep them alive.
  /// </summary>
  private SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2 swigDelegate2;
  public delegate void SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Dispatcher(IntPtr swigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Handle, IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Dispatcher(IntPtr swigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Handle, IntPtr theComponent);
  public delegate void SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Dispatcher(IntPtr swigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Handle, IntPtr theComponent);
  /// <summary>
  /// These dispatchers are marshalled to native function pointers. They are held for the visitor's
  /// lifetime so that the delegates behind those pointers are not collected.
  /// </summary>
  private SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Dispatcher swigDelegate2dispatcher;

  /// <summary>
  /// Wraps an existing native visitor without connecting callbacks. Only the parameterless
  /// constructor calls SwigDirectorConnect.
  /// </summary>
  public ModelData_PMIGraphicalElementComponentVisitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIGraphicalElementComponentVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_PMIGraphicalElementComponentVisitor() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// There is no managed base to chain to. The finalizer reaches this method with disposing false
  /// and still frees an owned native visitor.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIGraphicalElementComponentVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelData_PMIGraphicalElementComponentVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIGraphicalElementComponentVisitor_csharp(), true) {
    // Must run after the native visitor exists, because connecting passes swigCPtr to native code.
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // For an overload that is not connected, native code receives this zero pointer together with
    // a null dispatcher field.
    IntPtr delegate0Ptr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // Weak handle: the pointer passed to native code identifies the delegate without rooting it.
      // The field assignment above is what keeps the delegate alive.
      GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      delegate0Ptr = GCHandle.ToIntPtr(gch0);
    }
    IntPtr delegate1Ptr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      delegate1Ptr = GCHandle.ToIntPtr(gch1);
    }
    IntPtr delegate2Ptr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle gch2 = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      delegate2Ptr = GCHandle.ToIntPtr(gch2);
    }

    // All three dispatcher and handle pairs are passed in one call, in overload order 0, 1, 2.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElementComponentVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, delegate0Ptr, swigDelegate1dispatcher, delegate1Ptr, swigDelegate2dispatcher, delegate2Ptr);
  }

  /// <summary>
  /// Looks up the Apply overload with exactly these parameter types on the runtime type and reports
  /// whether a subclass declares it. Every Apply here is abstract, so any instantiable subclass
  /// declares all three, and each check is true for any instance that can exist.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    var methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
      null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMIGraphicalElementComponentVisitor));
    return hasDerivedMethod;
  }

  private void SwigDirectorMethodApply__SWIG_0(IntPtr theComponent) {
    // The raw pointer from native code is wrapped as an owning ModelData_PMIOutlinedComponent, or
    // null for a zero pointer, before the override runs.
    Apply((theComponent == IntPtr.Zero) ? null : new ModelData_PMIOutlinedComponent(theComponent, true));
  }

  /// <summary>
  /// Marks the static method as a native callback of the dispatcher delegate type, as Mono
  /// ahead-of-time targets require. Because the method is static, the handle argument supplies the
  /// visitor's delegate.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Handle, IntPtr theComponent) {
    // The handle pointer comes back exactly as registered in SwigDirectorConnect, and gch.Target
    // yields the delegate bound to this visitor.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIGraphicalElementComponentVisitor_0_Handle);
    var delegateSwigDelegateModelData_PMIGraphicalElementComponentVisitor_0 = (SwigDelegateModelData_PMIGraphicalElementComponentVisitor_0)gch.Target;
    delegateSwigDelegateModelData_PMIGraphicalElementComponentVisitor_0(theComponent);
  }

  private void SwigDirectorMethodApply__SWIG_1(IntPtr theComponent) {
    // Same pattern as overload 0, wrapping the pointer as an owning ModelData_PMITextComponent.
    Apply((theComponent == IntPtr.Zero) ? null : new ModelData_PMITextComponent(theComponent, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Handle, IntPtr theComponent) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIGraphicalElementComponentVisitor_1_Handle);
    var delegateSwigDelegateModelData_PMIGraphicalElementComponentVisitor_1 = (SwigDelegateModelData_PMIGraphicalElementComponentVisitor_1)gch.Target;
    delegateSwigDelegateModelData_PMIGraphicalElementComponentVisitor_1(theComponent);
  }

  private void SwigDirectorMethodApply__SWIG_2(IntPtr theComponent) {
    // Same pattern as overload 0, wrapping the pointer as an owning
    // ModelData_PMITriangulatedComponent.
    Apply((theComponent == IntPtr.Zero) ? null : new ModelData_PMITriangulatedComponent(theComponent, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Handle, IntPtr theComponent) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIGraphicalElementComponentVisitor_2_Handle);
    var delegateSwigDelegateModelData_PMIGraphicalElementComponentVisitor_2 = (SwigDelegateModelData_PMIGraphicalElementComponentVisitor_2)gch.Target;
    delegateSwigDelegateModelData_PMIGraphicalElementComponentVisitor_2(theComponent);
  }

  /// <summary>
  /// Parameter lists that SwigDerivedClassHasMethod uses to pick each Apply overload. Index n
  /// matches delegate n and dispatcher n.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_PMIOutlinedComponent) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_PMITextComponent) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_PMITriangulatedComponent) };
  /// <summary>
  /// Each override receives a wrapper that owns the component pointer, or null when native code
  /// passes zero.
  /// </summary>
  public abstract void Apply(ModelData_PMIOutlinedComponent theComponent);
  public abstract void Apply(ModelData_PMITextComponent theComponent);
  public abstract void Apply(ModelData_PMITriangulatedComponent theComponent);
}

}
