/*
 * Wraps a native outline visitor so that C# subclasses can override its Apply, VisitEnter and
 * VisitLeave methods. The parameterless constructor creates the native object. SwigDirectorConnect
 * then uses reflection to find which of the six virtual methods a subclass overrides, and
 * registers a static dispatcher plus a weak GCHandle to a per-instance delegate for each one. When
 * native code calls back, the dispatcher recovers the delegate from the handle, and the delegate
 * wraps the raw pointer in a managed outline object and calls the virtual method. Calls made from
 * C# go the other way and pick one of two native entry points, depending on whether the method is
 * overridden.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_PMIOutlineVoidVisitor : ModelData_PMIOutlineVisitor {
  /// <summary>
  /// Holds this class's own native pointer; the base class keeps the upcast form of the same
  /// pointer.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class receives the pointer converted by the upcast call, while this class keeps the
  /// original pointer for its own native calls. cMemoryOwn decides whether Dispose deletes the
  /// native object.
  /// </summary>
  public ModelData_PMIOutlineVoidVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle, so native code receives a null pointer instead of this
  /// call throwing.
  /// </summary>
  public static HandleRef getCPtr(ModelData_PMIOutlineVoidVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The lock makes concurrent disposals run one at a time. The ownership flag is cleared before
  /// the native delete, so a second call never deletes again. The handle is zeroed so later calls
  /// skip the block, but they still reach base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIOutlineVoidVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// When a subclass overrides this overload, the explicit entry point is used, so a call arriving
  /// here (such as base.Apply from the override) runs the native implementation instead of being
  /// routed back into the managed override. Without an override, the ordinary virtual entry point
  /// is used.
  /// </summary>
  public override void Apply(ModelData_PMIPolyOutline theOutline) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_ApplySwigExplicitModelData_PMIOutlineVoidVisitor__SWIG_0(swigCPtr, ModelData_PMIPolyOutline.getCPtr(theOutline));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_Apply__SWIG_0(swigCPtr, ModelData_PMIPolyOutline.getCPtr(theOutline));
  }

  /// <summary>
  /// Same choice as the PolyOutline overload, decided by the check against swigMethodTypes1.
  /// </summary>
  public override void Apply(ModelData_PMIPoly2dOutline theOutline) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_ApplySwigExplicitModelData_PMIOutlineVoidVisitor__SWIG_1(swigCPtr, ModelData_PMIPoly2dOutline.getCPtr(theOutline));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_Apply__SWIG_1(swigCPtr, ModelData_PMIPoly2dOutline.getCPtr(theOutline));
  }

  /// <summary>
  /// Same choice, decided by the check against swigMethodTypes2.
  /// </summary>
  public override void Apply(ModelData_PMICurveOutline theOutline) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_ApplySwigExplicitModelData_PMIOutlineVoidVisitor__SWIG_2(swigCPtr, ModelData_PMICurveOutline.getCPtr(theOutline));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_Apply__SWIG_2(swigCPtr, ModelData_PMICurveOutline.getCPtr(theOutline));
  }

  /// <summary>
  /// Same choice, decided by the check against swigMethodTypes3.
  /// </summary>
  public override void Apply(ModelData_PMICurve2dOutline theOutline) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_ApplySwigExplicitModelData_PMIOutlineVoidVisitor__SWIG_3(swigCPtr, ModelData_PMICurve2dOutline.getCPtr(theOutline));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_Apply__SWIG_3(swigCPtr, ModelData_PMICurve2dOutline.getCPtr(theOutline));
  }

  /// <summary>
  /// Same selection as Apply; the bool from native code is returned unchanged.
  /// </summary>
  public override bool VisitEnter(ModelData_PMICompositeOutline theOutline) {
    bool returnValue = SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes4) ? EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_VisitEnterSwigExplicitModelData_PMIOutlineVoidVisitor(swigCPtr, ModelData_PMICompositeOutline.getCPtr(theOutline)) : EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_VisitEnter(swigCPtr, ModelData_PMICompositeOutline.getCPtr(theOutline));
    return returnValue;
  }

  /// <summary>
  /// The check uses the VisitLeave name, so it is decided separately from VisitEnter even though
  /// both take a composite outline.
  /// </summary>
  public override void VisitLeave(ModelData_PMICompositeOutline theOutline) {
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes5))
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_VisitLeaveSwigExplicitModelData_PMIOutlineVoidVisitor(swigCPtr, ModelData_PMICompositeOutline.getCPtr(theOutline));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_VisitLeave(swigCPtr, ModelData_PMICompositeOutline.getCPtr(theOutline));
  }

  /// <summary>
  /// The chained constructor sets swigCPtr before SwigDirectorConnect runs, which matters because
  /// that method hands the pointer to native code. The new native object is owned by this wrapper.
  /// </summary>
  public ModelData_PMIOutlineVoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIOutlineVoidVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Builds the callback slots, one per overridable method, in the fixed order 0 to 5 that
  /// director_connect expects.
  /// </summary>
  private void SwigDirectorConnect() {
    // Zero means no callback for this slot; the matching dispatcher field also stays null.
    IntPtr swigDelegate0 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      // The static dispatcher is stored in a field so that the delegate passed to native code
      // stays reachable while this instance lives.
      swigDelegate0dispatcher = SwigDirectorApply__SWIG_0_Dispatcher;
	  this.swigDelegate0 = new SwigDelegateModelData_PMIOutlineVoidVisitor_0(SwigDirectorMethodApply__SWIG_0);
      // A weak handle lets native code locate the delegate without the handle itself keeping it
      // alive; the swigDelegate0 field is what keeps it reachable.
      GCHandle gch0 = GCHandle.Alloc(this.swigDelegate0, GCHandleType.Weak);
      swigDelegate0 = GCHandle.ToIntPtr(gch0);
    }
    IntPtr swigDelegate1 = IntPtr.Zero;
    // Slots 1 to 3 repeat the same steps for the other Apply overloads.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1dispatcher = SwigDirectorApply__SWIG_1_Dispatcher;
      this.swigDelegate1 = new SwigDelegateModelData_PMIOutlineVoidVisitor_1(SwigDirectorMethodApply__SWIG_1);
      GCHandle gch1 = GCHandle.Alloc(this.swigDelegate1, GCHandleType.Weak);
      swigDelegate1 = GCHandle.ToIntPtr(gch1);
    }
    IntPtr swigDelegate2 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2dispatcher = SwigDirectorApply__SWIG_2_Dispatcher;
      this.swigDelegate2 = new SwigDelegateModelData_PMIOutlineVoidVisitor_2(SwigDirectorMethodApply__SWIG_2);
      GCHandle gch2 = GCHandle.Alloc(this.swigDelegate2, GCHandleType.Weak);
      swigDelegate2 = GCHandle.ToIntPtr(gch2);
    }
    IntPtr swigDelegate3 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3dispatcher = SwigDirectorApply__SWIG_3_Dispatcher;
      this.swigDelegate3 = new SwigDelegateModelData_PMIOutlineVoidVisitor_3(SwigDirectorMethodApply__SWIG_3);
      GCHandle gch3 = GCHandle.Alloc(this.swigDelegate3, GCHandleType.Weak);
      swigDelegate3 = GCHandle.ToIntPtr(gch3);
    }
    IntPtr swigDelegate4 = IntPtr.Zero;
    // Slot 4 returns a bool, so it uses the bool-returning delegate types.
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes4)) {
      swigDelegate4dispatcher = SwigDirectorVisitEnter_Dispatcher;
      this.swigDelegate4 = new SwigDelegateModelData_PMIOutlineVoidVisitor_4(SwigDirectorMethodVisitEnter);
      GCHandle gch4 = GCHandle.Alloc(this.swigDelegate4, GCHandleType.Weak);
      swigDelegate4 = GCHandle.ToIntPtr(gch4);
    }
    IntPtr swigDelegate5 = IntPtr.Zero;
    // Slot 5 shares its parameter type with slot 4 and differs only in the method name checked.
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes5)) {
      swigDelegate5dispatcher = SwigDirectorVisitLeave_Dispatcher;
      this.swigDelegate5 = new SwigDelegateModelData_PMIOutlineVoidVisitor_5(SwigDirectorMethodVisitLeave);
      GCHandle gch5 = GCHandle.Alloc(this.swigDelegate5, GCHandleType.Weak);
      swigDelegate5 = GCHandle.ToIntPtr(gch5);
    }

    // All six slots are passed together; each slot that is not overridden sends a null dispatcher
    // and a zero handle.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIOutlineVoidVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0, swigDelegate1dispatcher, swigDelegate1, swigDelegate2dispatcher, swigDelegate2, swigDelegate3dispatcher, swigDelegate3, swigDelegate4dispatcher, swigDelegate4, swigDelegate5dispatcher, swigDelegate5);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // The lookup matches the exact parameter types across public and non-public instance methods,
    // so each overload is tested on its own.
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf is false for this class itself, so the result is true only when the matching
    // method is declared in a derived type. Example: if class V derives from this class and
    // overrides Apply(ModelData_PMIPolyOutline), DeclaringType is V and the result is true; with
    // no override, DeclaringType is this class and the result is false.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMIOutlineVoidVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Reached from native code through the dispatcher. A zero pointer becomes null; otherwise it is
  /// wrapped in a new object created as owner of the native outline. Virtual dispatch then reaches
  /// the subclass override.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theOutline) {
    Apply((theOutline == IntPtr.Zero) ? null : new ModelData_PMIPolyOutline(theOutline, true));
  }

  /// <summary>
  /// Same wrapping as slot 0, for the 2D polyline outline.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theOutline) {
    Apply((theOutline == IntPtr.Zero) ? null : new ModelData_PMIPoly2dOutline(theOutline, true));
  }

  /// <summary>
  /// Same wrapping, for the curve outline.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(IntPtr theOutline) {
    Apply((theOutline == IntPtr.Zero) ? null : new ModelData_PMICurveOutline(theOutline, true));
  }

  /// <summary>
  /// Same wrapping, for the 2D curve outline.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(IntPtr theOutline) {
    Apply((theOutline == IntPtr.Zero) ? null : new ModelData_PMICurve2dOutline(theOutline, true));
  }

  /// <summary>
  /// The override's result travels back to native code through the slot 4 dispatcher.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter(IntPtr theOutline) {
    return VisitEnter((theOutline == IntPtr.Zero) ? null : new ModelData_PMICompositeOutline(theOutline, true));
  }

  /// <summary>
  /// Same wrapping as VisitEnter, but nothing is returned.
  /// </summary>
  private void SwigDirectorMethodVisitLeave(IntPtr theOutline) {
    VisitLeave((theOutline == IntPtr.Zero) ? null : new ModelData_PMICompositeOutline(theOutline, true));
  }

  /// <summary>
  /// The method is static and carries the callback attribute, so native code can call it without an
  /// instance. The first argument is the handle made in SwigDirectorConnect, which is turned back
  /// into that instance's delegate.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVoidVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_0_Handle, IntPtr theOutline) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVoidVisitor_0_Handle);
    SwigDelegateModelData_PMIOutlineVoidVisitor_0 newSwigDelegateModelData_PMIOutlineVoidVisitor_0 = (SwigDelegateModelData_PMIOutlineVoidVisitor_0)gch.Target;
    // Invoking the delegate runs SwigDirectorMethodApply__SWIG_0 on the instance that registered
    // it.
    newSwigDelegateModelData_PMIOutlineVoidVisitor_0(theOutline);
  }

  /// <summary>
  /// Same steps as the slot 0 dispatcher, for slot 1.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVoidVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_1_Handle, IntPtr theOutline) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVoidVisitor_1_Handle);
    SwigDelegateModelData_PMIOutlineVoidVisitor_1 newSwigDelegateModelData_PMIOutlineVoidVisitor_1 = (SwigDelegateModelData_PMIOutlineVoidVisitor_1)gch.Target;
    newSwigDelegateModelData_PMIOutlineVoidVisitor_1(theOutline);
  }

  /// <summary>
  /// Same steps, for slot 2.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVoidVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_2_Handle, IntPtr theOutline) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVoidVisitor_2_Handle);
    SwigDelegateModelData_PMIOutlineVoidVisitor_2 newSwigDelegateModelData_PMIOutlineVoidVisitor_2 = (SwigDelegateModelData_PMIOutlineVoidVisitor_2)gch.Target;
    newSwigDelegateModelData_PMIOutlineVoidVisitor_2(theOutline);
  }

  /// <summary>
  /// Same steps, for slot 3.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVoidVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_3_Handle, IntPtr theOutline) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVoidVisitor_3_Handle);
    SwigDelegateModelData_PMIOutlineVoidVisitor_3 newSwigDelegateModelData_PMIOutlineVoidVisitor_3 = (SwigDelegateModelData_PMIOutlineVoidVisitor_3)gch.Target;
    newSwigDelegateModelData_PMIOutlineVoidVisitor_3(theOutline);
  }

  /// <summary>
  /// Same steps, but it returns the bool produced by the VisitEnter override.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVoidVisitor_4_Dispatcher))]
  private static bool SwigDirectorVisitEnter_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_4_Handle, IntPtr theOutline) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVoidVisitor_4_Handle);
    SwigDelegateModelData_PMIOutlineVoidVisitor_4 newSwigDelegateModelData_PMIOutlineVoidVisitor_4 = (SwigDelegateModelData_PMIOutlineVoidVisitor_4)gch.Target;
    return newSwigDelegateModelData_PMIOutlineVoidVisitor_4(theOutline);
  }

  /// <summary>
  /// Same steps, for the VisitLeave slot.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMIOutlineVoidVisitor_5_Dispatcher))]
  private static void SwigDirectorVisitLeave_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_5_Handle, IntPtr theOutline) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMIOutlineVoidVisitor_5_Handle);
    SwigDelegateModelData_PMIOutlineVoidVisitor_5 newSwigDelegateModelData_PMIOutlineVoidVisitor_5 = (SwigDelegateModelData_PMIOutlineVoidVisitor_5)gch.Target;
    newSwigDelegateModelData_PMIOutlineVoidVisitor_5(theOutline);
  }

  /// <summary>
  /// Per-instance delegate types that take the raw outline pointer; slot 4 returns the VisitEnter
  /// result.
  /// </summary>
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_0(IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_1(IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_2(IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_3(IntPtr theOutline);
  public delegate bool SwigDelegateModelData_PMIOutlineVoidVisitor_4(IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_5(IntPtr theOutline);
  /// <summary>
  /// Dispatcher signatures put the handle of the matching per-instance delegate in front of the
  /// outline pointer.
  /// </summary>
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_0_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_0_Handle, IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_1_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_1_Handle, IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_2_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_2_Handle, IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_3_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_3_Handle, IntPtr theOutline);
  public delegate bool SwigDelegateModelData_PMIOutlineVoidVisitor_4_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_4_Handle, IntPtr theOutline);
  public delegate void SwigDelegateModelData_PMIOutlineVoidVisitor_5_Dispatcher(IntPtr swigDelegateModelData_PMIOutlineVoidVisitor_5_Handle, IntPtr theOutline);

  /// <summary>
  /// Parameter signatures for the reflection checks; index n belongs to slot n and to the overload
  /// checked with it.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{
    typeof(ModelData_PMIPolyOutline)
  };
  private static Type[] swigMethodTypes1 = new Type[]{
    typeof(ModelData_PMIPoly2dOutline)
  };
  private static Type[] swigMethodTypes2 = new Type[]{
    typeof(ModelData_PMICurveOutline)
  };
  private static Type[] swigMethodTypes3 = new Type[]{
    typeof(ModelData_PMICurve2dOutline)
  };
  private static Type[] swigMethodTypes4 = new Type[]{
    typeof(ModelData_PMICompositeOutline)
  };
  private static Type[] swigMethodTypes5 = new Type[]{
    typeof(ModelData_PMICompositeOutline)
  };
  /// <summary>
  /// Strong references to the dispatchers given to native code, so they are not collected while the
  /// instance lives. They stay null for slots that are not overridden.
  /// </summary>
  private SwigDelegateModelData_PMIOutlineVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_5_Dispatcher swigDelegate5dispatcher;

  /// <summary>
  /// Strong references to the per-instance delegates, because the GCHandles created for them are
  /// weak.
  /// </summary>
  private SwigDelegateModelData_PMIOutlineVoidVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_2 swigDelegate2;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_3 swigDelegate3;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_4 swigDelegate4;
  private SwigDelegateModelData_PMIOutlineVoidVisitor_5 swigDelegate5;
}

}
