/*
 * Wraps a native outline-visitor object in an abstract managed class, so that managed subclasses
 * receive native visit calls for four leaf outline kinds and for entering and leaving composite
 * outlines. The parameterless constructor creates the native object, takes ownership of it and
 * registers a callback for each visit method declared in a subclass rather than in this base. On a
 * callback, a static dispatcher recovers a delegate from a GCHandle, the delegate wraps the raw
 * pointer in a managed outline object, and the matching abstract method runs. Dispose deletes the
 * native object at most once, and only while this instance owns it, then clears the stored
 * pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class ModelData_PMIOutlineVisitor : global::System.IDisposable {
  /// <summary>
  /// The native pointer for this wrapper. HandleRef keeps this object alive for the length of any
  /// native call that receives it. It holds IntPtr.Zero after disposal.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Dispose clears it before deleting, so
  /// the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// The weak GCHandles made in SwigDirectorConnect do not keep these delegates alive. These fields
  /// do, so a handle's Target stays valid while native code may still call back.
  /// </summary>
  private SwigDelegateModelData_PMIOutlineVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMIOutlineVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMIOutlineVisitor_2 swigDelegate2;
  private SwigDelegateModelData_PMIOutlineVisitor_3 swigDelegate3;
  private SwigDelegateModelData_PMIOutlineVisitor_4 swigDelegate4;
  private SwigDelegateModelData_PMIOutlineVisitor_5 swigDelegate5;
  /// <summary>
  /// These dispatchers are the function pointers passed to native code. Holding them in fields
  /// stops the garbage collector from reclaiming them while the native object can still invoke
  /// them.
  /// </summary>
  private SwigDelegateModelData_PMIOutlineVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMIOutlineVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMIOutlineVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_PMIOutlineVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_PMIOutlineVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelData_PMIOutlineVisitor_5_Dispatcher swigDelegate5dispatcher;

  /// <summary>
  /// Each Apply overload receives a new managed wrapper for the pointer that native code passes, or
  /// null when that pointer is zero.
  /// </summary>
  public abstract void Apply(ModelData_PMIPolyOutline theOutline);

  public abstract void Apply(ModelData_PMIPoly2dOutline theOutline);

  public abstract void Apply(ModelData_PMICurveOutline theOutline);

  public abstract void Apply(ModelData_PMICurve2dOutline theOutline);

  /// <summary>
  /// The bool returned here goes back unchanged to the native caller, through
  /// SwigDirectorVisitEnter_Dispatcher.
  /// </summary>
  public abstract bool VisitEnter(ModelData_PMICompositeOutline theOutline);

  public abstract void VisitLeave(ModelData_PMICompositeOutline theOutline);

  /// <summary>
  /// Wraps an existing pointer without registering any callbacks. cMemoryOwn decides whether
  /// Dispose deletes the native object.
  /// </summary>
  public ModelData_PMIOutlineVisitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls receive a null pointer instead of
  /// throwing here.
  /// </summary>
  public static HandleRef getCPtr(ModelData_PMIOutlineVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Dispose(bool) ignores its flag, so finalization does the same native release as an explicit
  /// Dispose.
  /// </summary>
  ~ModelData_PMIOutlineVisitor() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    // After an explicit release there is nothing left for the finalizer to do.
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock stops two concurrent Dispose calls from both seeing a nonzero pointer and deleting
    // the native object twice.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIOutlineVisitor_csharp(swigCPtr);
        }
        // The pointer is cleared even when it is not owned. Later getCPtr calls then yield zero,
        // and a repeated Dispose does nothing.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// The constructor chain first stores the new native pointer, with ownership set to true. Only
  /// then does it connect callbacks, because director_connect passes swigCPtr and needs it already
  /// set.
  /// </summary>
  public ModelData_PMIOutlineVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIOutlineVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    IntPtr swigDelegate0Ptr = System.IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle0;
    // Each of the six blocks follows the same pattern. If the method is declared in a subclass, it
    // creates the instance delegate and the dispatcher and turns a weak handle into a pointer.
    // Otherwise the pointer stays zero and the dispatcher field stays null.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_PMIOutlineVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_PMIOutlineVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // A weak handle does not keep the delegate alive; the swigDelegate0 field does. The handle
      // is not freed here.
      swigGCHandle0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0Ptr = GCHandle.ToIntPtr(swigGCHandle0);
    }
    IntPtr swigDelegate1Ptr = System.IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle1;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_PMIOutlineVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_PMIOutlineVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      swigGCHandle1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegate1Ptr = GCHandle.ToIntPtr(swigGCHandle1);
    }
    IntPtr swigDelegate2Ptr = System.IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle2;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_PMIOutlineVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_PMIOutlineVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      swigGCHandle2 = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigDelegate2Ptr = GCHandle.ToIntPtr(swigGCHandle2);
    }
    IntPtr swigDelegate3Ptr = System.IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle3;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelData_PMIOutlineVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_PMIOutlineVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      swigGCHandle3 = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigDelegate3Ptr = GCHandle.ToIntPtr(swigGCHandle3);
    }
    IntPtr swigDelegate4Ptr = System.IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle4;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateModelData_PMIOutlineVisitor_4(SwigDirectorMethodVisitEnter);
      swigDelegate4dispatcher = new SwigDelegateModelData_PMIOutlineVisitor_4_Dispatcher(SwigDirectorVisitEnter_Dispatcher);
      swigGCHandle4 = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      swigDelegate4Ptr = GCHandle.ToIntPtr(swigGCHandle4);
    }
    IntPtr swigDelegate5Ptr = System.IntPtr.Zero;
    System.Runtime.InteropServices.GCHandle swigGCHandle5;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateModelData_PMIOutlineVisitor_5(SwigDirectorMethodVisitLeave);
      swigDelegate5dispatcher = new SwigDelegateModelData_PMIOutlineVisitor_5_Dispatcher(SwigDirectorVisitLeave_Dispatcher);
      swigGCHandle5 = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      swigDelegate5Ptr = GCHandle.ToIntPtr(swigGCHandle5);
    }
    // Passes all six dispatcher and handle pairs in one call. A null dispatcher with a zero handle
    // marks a method that has no managed override.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Ptr, swigDelegate1dispatcher, swigDelegate1Ptr, swigDelegate2dispatcher, swigDelegate2Ptr, swigDelegate3dispatcher, swigDelegate3Ptr, swigDelegate4dispatcher, swigDelegate4Ptr, swigDelegate5dispatcher, swigDelegate5Ptr);
  }

  /// <summary>
  /// Looks up the method by name and exact parameter types, public or not, on the runtime type. For
  /// example, if subclass Foo overrides Apply(ModelData_PMIPolyOutline), DeclaringType is Foo, and
  /// IsSubclassOf returns true. If DeclaringType were this base class itself, IsSubclassOf would
  /// return false, because a type is not its own subclass.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMIOutlineVisitor));
    return hasDerivedMethod;
  }

  private void SwigDirectorMethodApply__SWIG_0(global::System.IntPtr theOutline) {
    // Passes true to the new wrapper, marking it as the owner of the native outline pointer it
    // receives.
    Apply((theOutline == (global::System.IntPtr) 0) ? null : new ModelData_PMIPolyOutline(theOutline, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_0_Handle, global::System.IntPtr theOutline) {
        // The method is static because native code calls it through a plain function pointer. The
        // handle argument picks the visitor instance whose delegate runs.
        GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVisitor_0_Handle);
    SwigDelegateModelData_PMIOutlineVisitor_0 swigDelegateModelData_PMIOutlineVisitor_0 = (SwigDelegateModelData_PMIOutlineVisitor_0)gch.Target;
    swigDelegateModelData_PMIOutlineVisitor_0(theOutline);
  }

  private void SwigDirectorMethodApply__SWIG_1(global::System.IntPtr theOutline) {
    // Same translation as the first Apply callback, here for the 2d poly outline overload.
    Apply((theOutline == (global::System.IntPtr) 0) ? null : new ModelData_PMIPoly2dOutline(theOutline, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_1_Handle, global::System.IntPtr theOutline) {
        GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVisitor_1_Handle);
    SwigDelegateModelData_PMIOutlineVisitor_1 swigDelegateModelData_PMIOutlineVisitor_1 = (SwigDelegateModelData_PMIOutlineVisitor_1)gch.Target;
    swigDelegateModelData_PMIOutlineVisitor_1(theOutline);
  }

  private void SwigDirectorMethodApply__SWIG_2(global::System.IntPtr theOutline) {
    // Same translation, for the curve outline overload.
    Apply((theOutline == (global::System.IntPtr) 0) ? null : new ModelData_PMICurveOutline(theOutline, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_2_Handle, global::System.IntPtr theOutline) {
        GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVisitor_2_Handle);
    SwigDelegateModelData_PMIOutlineVisitor_2 swigDelegateModelData_PMIOutlineVisitor_2 = (SwigDelegateModelData_PMIOutlineVisitor_2)gch.Target;
    swigDelegateModelData_PMIOutlineVisitor_2(theOutline);
  }

  private void SwigDirectorMethodApply__SWIG_3(global::System.IntPtr theOutline) {
    // Same translation, for the 2d curve outline overload.
    Apply((theOutline == (global::System.IntPtr) 0) ? null : new ModelData_PMICurve2dOutline(theOutline, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_3_Handle, global::System.IntPtr theOutline) {
        GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVisitor_3_Handle);
    SwigDelegateModelData_PMIOutlineVisitor_3 swigDelegateModelData_PMIOutlineVisitor_3 = (SwigDelegateModelData_PMIOutlineVisitor_3)gch.Target;
    swigDelegateModelData_PMIOutlineVisitor_3(theOutline);
  }

  private bool SwigDirectorMethodVisitEnter(global::System.IntPtr theOutline) {
    // The managed result is returned as-is, so native code sees exactly what the override of
    // VisitEnter decides.
    return VisitEnter((theOutline == (global::System.IntPtr) 0) ? null : new ModelData_PMICompositeOutline(theOutline, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVisitor_4_Dispatcher))]
  private static bool SwigDirectorVisitEnter_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_4_Handle, global::System.IntPtr theOutline) {
        GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVisitor_4_Handle);
    SwigDelegateModelData_PMIOutlineVisitor_4 swigDelegateModelData_PMIOutlineVisitor_4 = (SwigDelegateModelData_PMIOutlineVisitor_4)gch.Target;
    // Returns the delegate's bool to native code. This is the only dispatcher with a result.
    return swigDelegateModelData_PMIOutlineVisitor_4(theOutline);
  }

  private void SwigDirectorMethodVisitLeave(global::System.IntPtr theOutline) {
    // Receives the same composite type as VisitEnter, but through its own delegate pair and with
    // no result.
    VisitLeave((theOutline == (global::System.IntPtr) 0) ? null : new ModelData_PMICompositeOutline(theOutline, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVisitor_5_Dispatcher))]
  private static void SwigDirectorVisitLeave_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_5_Handle, global::System.IntPtr theOutline) {
        GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVisitor_5_Handle);
    SwigDelegateModelData_PMIOutlineVisitor_5 swigDelegateModelData_PMIOutlineVisitor_5 = (SwigDelegateModelData_PMIOutlineVisitor_5)gch.Target;
    swigDelegateModelData_PMIOutlineVisitor_5(theOutline);
  }

  /// <summary>
  /// These parameter-type arrays select the exact overload in SwigDerivedClassHasMethod. Arrays 4
  /// and 5 are identical; they are told apart by the method names VisitEnter and VisitLeave.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{ typeof(ModelData_PMIPolyOutline) };
  private static Type[] swigMethodTypes1 = new Type[]{ typeof(ModelData_PMIPoly2dOutline) };
  private static Type[] swigMethodTypes2 = new Type[]{ typeof(ModelData_PMICurveOutline) };
  private static Type[] swigMethodTypes3 = new Type[]{ typeof(ModelData_PMICurve2dOutline) };
  private static Type[] swigMethodTypes4 = new Type[]{ typeof(ModelData_PMICompositeOutline) };
  private static Type[] swigMethodTypes5 = new Type[]{ typeof(ModelData_PMICompositeOutline) };
    /// <summary>
    /// Each pair has an instance delegate that takes only the outline pointer. Its dispatcher adds
    /// the GCHandle pointer as a first argument, so one static method can serve every visitor
    /// instance.
    /// </summary>
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_0(global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_0_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_0_Handle, global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_1(global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_1_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_1_Handle, global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_2(global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_2_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_2_Handle, global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_3(global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_3_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_3_Handle, global::System.IntPtr theOutline);
    public delegate bool SwigDelegateModelData_PMIOutlineVisitor_4(global::System.IntPtr theOutline);
    public delegate bool SwigDelegateModelData_PMIOutlineVisitor_4_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_4_Handle, global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_5(global::System.IntPtr theOutline);
    public delegate void SwigDelegateModelData_PMIOutlineVisitor_5_Dispatcher(System.IntPtr swigDelegateModelData_PMIOutlineVisitor_5_Handle, global::System.IntPtr theOutline);
}
}
