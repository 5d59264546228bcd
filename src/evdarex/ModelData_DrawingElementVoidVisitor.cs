/*
 * Exposes a native drawing-element visitor to managed code, so that a managed subclass can
 * override any of nine Apply overloads, one per drawing element kind, and have the native side
 * call those overrides. Managed calls to Apply go straight to the native object through
 * EvdaRexCorePINVOKE. SwigDirectorConnect, run only by the public parameterless constructor,
 * registers a callback for each overload that the runtime subclass overrides, and
 * SwigDerivedClassHasMethod finds those overrides by reflection. A native callback enters a static
 * dispatcher, which recovers an instance delegate from a GCHandle, wraps the element pointer in a
 * non-owning proxy and invokes the managed Apply. Dispose deletes the native object only when this
 * wrapper owns it.
 */
namespace evdarex {
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Instances built by the parameterless constructor own their native object. Instances built from
  /// a raw pointer own it only when cMemoryOwn is true.
  /// </summary>
  public class ModelData_DrawingElementVoidVisitor : ModelData_DrawingElementVisitor {
    /// <summary>
    /// Handle to the native object typed as this class; the base class keeps its own handle to the
    /// upcast pointer, and Dispose resets this one to IntPtr.Zero after release.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// Instance delegates for the overridden overloads, indexed like swigMethodTypes0 to
    /// swigMethodTypes8, which stay null for overloads not overridden. Holding them in fields keeps
    /// each delegate reachable as long as this object is, which the weak GCHandle passed to native
    /// code does not do by itself.
    /// </summary>
    private SwigDelegateModelData_DrawingElementVoidVisitor_0 swigDelegate0;
    private SwigDelegateModelData_DrawingElementVoidVisitor_1 swigDelegate1;
    private SwigDelegateModelData_DrawingElementVoidVisitor_2 swigDelegate2;
    private SwigDelegateModelData_DrawingElementVoidVisitor_3 swigDelegate3;
    private SwigDelegateModelData_DrawingElementVoidVisitor_4 swigDelegate4;
    private SwigDelegateModelData_DrawingElementVoidVisitor_5 swigDelegate5;
    private SwigDelegateModelData_DrawingElementVoidVisitor_6 swigDelegate6;
    private SwigDelegateModelData_DrawingElementVoidVisitor_7 swigDelegate7;
    private SwigDelegateModelData_DrawingElementVoidVisitor_8 swigDelegate8;
    /// <summary>
    /// Static dispatcher delegates handed to native code as callbacks; storing them keeps the
    /// marshalled function pointers valid while the native object may still call them.
    /// </summary>
    private SwigDelegateModelData_DrawingElementVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_2_Dispatcher swigDelegate2dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_3_Dispatcher swigDelegate3dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_4_Dispatcher swigDelegate4dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_5_Dispatcher swigDelegate5dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_6_Dispatcher swigDelegate6dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_7_Dispatcher swigDelegate7dispatcher;
    private SwigDelegateModelData_DrawingElementVoidVisitor_8_Dispatcher swigDelegate8dispatcher;
    
    /// <summary>
    /// Wraps an existing native pointer: the base receives the pointer converted to the base type,
    /// and cMemoryOwn decides whether Dispose deletes the native object. No callbacks are connected
    /// on this path, so overrides in a subclass are not reached from native code.
    /// </summary>
    public ModelData_DrawingElementVoidVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_DrawingElementVoidVisitor obj) {
      // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of
      // failing here with a null reference.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    protected override void Dispose(bool disposing) {
      // Locking the instance serialises concurrent Dispose calls, so the native delete runs at
      // most once.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // Ownership is cleared before the delete, so a repeated Dispose cannot free the same
            // native object a second time.
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingElementVoidVisitor_csharp(swigCPtr);
          }
          // The handle is zeroed whether or not this wrapper owned the object, so later calls see
          // a released wrapper.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        // The base releases its own state even when this handle was already zero.
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Visits an angular dimension. When the runtime type overrides this overload, the explicit
    /// native entry point runs the native base behaviour; calling the virtual entry instead would
    /// route back through the connected callback into the managed override, so a base.Apply call
    /// from that override would recurse. Without an override, the virtual native call is used.
    /// </summary>
    public override void Apply(ModelData_DrawingAngularDimension arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_0(swigCPtr, ModelData_DrawingAngularDimension.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_0(swigCPtr, ModelData_DrawingAngularDimension.getCPtr(arg0));
      // A native error is recorded as a pending exception during the call and rethrown here, after
      // the native call has returned.
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch as the angular-dimension overload, for curve sets, keyed by swigMethodTypes1
    /// and the _SWIG_1 entry points.
    /// </summary>
    public override void Apply(ModelData_DrawingCurveSet arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_1(swigCPtr, ModelData_DrawingCurveSet.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_1(swigCPtr, ModelData_DrawingCurveSet.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for diametric dimensions, keyed by swigMethodTypes2 and the _SWIG_2 entry
    /// points.
    /// </summary>
    public override void Apply(ModelData_DrawingDiametricDimension arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_2(swigCPtr, ModelData_DrawingDiametricDimension.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_2(swigCPtr, ModelData_DrawingDiametricDimension.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for hatches, keyed by swigMethodTypes3 and the _SWIG_3 entry points.
    /// </summary>
    public override void Apply(ModelData_DrawingHatch arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_3(swigCPtr, ModelData_DrawingHatch.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_3(swigCPtr, ModelData_DrawingHatch.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for linear dimensions, keyed by swigMethodTypes4 and the _SWIG_4 entry points.
    /// </summary>
    public override void Apply(ModelData_DrawingLinearDimension arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_4(swigCPtr, ModelData_DrawingLinearDimension.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_4(swigCPtr, ModelData_DrawingLinearDimension.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for piecewise contours, keyed by swigMethodTypes5 and the _SWIG_5 entry
    /// points.
    /// </summary>
    public override void Apply(ModelData_DrawingPiecewiseContour arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_5(swigCPtr, ModelData_DrawingPiecewiseContour.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_5(swigCPtr, ModelData_DrawingPiecewiseContour.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for point sets, keyed by swigMethodTypes6 and the _SWIG_6 entry points.
    /// </summary>
    public override void Apply(ModelData_DrawingPointSet arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_6(swigCPtr, ModelData_DrawingPointSet.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_6(swigCPtr, ModelData_DrawingPointSet.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for radial dimensions, keyed by swigMethodTypes7 and the _SWIG_7 entry points.
    /// </summary>
    public override void Apply(ModelData_DrawingRadialDimension arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_7(swigCPtr, ModelData_DrawingRadialDimension.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_7(swigCPtr, ModelData_DrawingRadialDimension.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Same dispatch for text, keyed by swigMethodTypes8 and the _SWIG_8 entry points; the
    /// pending-exception check after it applies as in the other overloads.
    /// </summary>
    public override void Apply(ModelData_DrawingText arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes8))
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_ApplySwigExplicitModelData_DrawingElementVoidVisitor__SWIG_8(swigCPtr, ModelData_DrawingText.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_Apply__SWIG_8(swigCPtr, ModelData_DrawingText.getCPtr(arg0));
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Creates a new native visitor that this wrapper owns, then connects callbacks.
    /// </summary>
    public ModelData_DrawingElementVoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingElementVoidVisitor_csharp(), true) {
      // Connecting must follow the chained constructor, because it passes swigCPtr to native code
      // and reads the runtime type of the finished object.
      SwigDirectorConnect();
    }

    /// <summary>
    /// Registers callbacks with the native object for each overridden overload. For an overload not
    /// overridden, its dispatcher field stays null and its handle pointer stays IntPtr.Zero, so the
    /// native side has nothing to call for it. Example: a subclass overriding only
    /// Apply(ModelData_DrawingText) passes a non-zero ip8 and zero for ip0 to ip7.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr ip0 = IntPtr.Zero;
      GCHandle gch0;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateModelData_DrawingElementVoidVisitor_0(SwigDirectorMethodApply__SWIG_0);
        swigDelegate0dispatcher = SwigDirectorApply__SWIG_0_Dispatcher;
        // The handle is weak, so it does not keep the delegate alive; the swigDelegate0 field does
        // that, and the handle's address is what native code hands back to the dispatcher.
        gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        ip0 = GCHandle.ToIntPtr(gch0);
      }
      IntPtr ip1 = IntPtr.Zero;
      GCHandle gch1;
      // Each following block repeats the same steps for the next overload index.
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateModelData_DrawingElementVoidVisitor_1(SwigDirectorMethodApply__SWIG_1);
        swigDelegate1dispatcher = SwigDirectorApply__SWIG_1_Dispatcher;
        gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        ip1 = GCHandle.ToIntPtr(gch1);
      }
      IntPtr ip2 = IntPtr.Zero;
      GCHandle gch2;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
        swigDelegate2 = new SwigDelegateModelData_DrawingElementVoidVisitor_2(SwigDirectorMethodApply__SWIG_2);
        swigDelegate2dispatcher = SwigDirectorApply__SWIG_2_Dispatcher;
        gch2 = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
        ip2 = GCHandle.ToIntPtr(gch2);
      }
      IntPtr ip3 = IntPtr.Zero;
      GCHandle gch3;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
        swigDelegate3 = new SwigDelegateModelData_DrawingElementVoidVisitor_3(SwigDirectorMethodApply__SWIG_3);
        swigDelegate3dispatcher = SwigDirectorApply__SWIG_3_Dispatcher;
        gch3 = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
        ip3 = GCHandle.ToIntPtr(gch3);
      }
      IntPtr ip4 = IntPtr.Zero;
      GCHandle gch4;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
        swigDelegate4 = new SwigDelegateModelData_DrawingElementVoidVisitor_4(SwigDirectorMethodApply__SWIG_4);
        swigDelegate4dispatcher = SwigDirectorApply__SWIG_4_Dispatcher;
        gch4 = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
        ip4 = GCHandle.ToIntPtr(gch4);
      }
      IntPtr ip5 = IntPtr.Zero;
      GCHandle gch5;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
        swigDelegate5 = new SwigDelegateModelData_DrawingElementVoidVisitor_5(SwigDirectorMethodApply__SWIG_5);
        swigDelegate5dispatcher = SwigDirectorApply__SWIG_5_Dispatcher;
        gch5 = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
        ip5 = GCHandle.ToIntPtr(gch5);
      }
      IntPtr ip6 = IntPtr.Zero;
      GCHandle gch6;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
        swigDelegate6 = new SwigDelegateModelData_DrawingElementVoidVisitor_6(SwigDirectorMethodApply__SWIG_6);
        swigDelegate6dispatcher = SwigDirectorApply__SWIG_6_Dispatcher;
        gch6 = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
        ip6 = GCHandle.ToIntPtr(gch6);
      }
      IntPtr ip7 = IntPtr.Zero;
      GCHandle gch7;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
        swigDelegate7 = new SwigDelegateModelData_DrawingElementVoidVisitor_7(SwigDirectorMethodApply__SWIG_7);
        swigDelegate7dispatcher = SwigDirectorApply__SWIG_7_Dispatcher;
        gch7 = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
        ip7 = GCHandle.ToIntPtr(gch7);
      }
      IntPtr ip8 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes8)) {
        swigDelegate8 = new SwigDelegateModelData_DrawingElementVoidVisitor_8(SwigDirectorMethodApply__SWIG_8);
        swigDelegate8dispatcher = SwigDirectorApply__SWIG_8_Dispatcher;
        GCHandle gch8 = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
        ip8 = GCHandle.ToIntPtr(gch8);
      }

      // All nine dispatcher and handle pairs go in one call, in the order of the overload indices,
      // so a change to one overload must keep its position in this list.
      EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVoidVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, ip0, swigDelegate1dispatcher, ip1, swigDelegate2dispatcher, ip2, swigDelegate3dispatcher, ip3, swigDelegate4dispatcher, ip4, swigDelegate5dispatcher, ip5, swigDelegate6dispatcher, ip6, swigDelegate7dispatcher, ip7, swigDelegate8dispatcher, ip8);
    }

    /// <summary>
    /// Reports whether the runtime type gets the named method with exactly these parameter types
    /// from a class below this one, either declared there or inherited from an intermediate
    /// subclass.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
        // Public and non-public instance methods are searched, and the exact parameter types pick
        // one overload out of the nine.
        System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
        // IsSubclassOf is false for the type itself, so for an instance of this exact class, or a
        // subclass that leaves this overload alone, the found method is declared here and the
        // result is false.
        bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_DrawingElementVoidVisitor));
        return hasDerivedMethod;
    }

    /// <summary>
    /// Called for an angular dimension coming from native code. The proxy is created without
    /// ownership, so disposing or collecting it leaves the native element in place, and the virtual
    /// Apply call reaches the subclass override.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_0(IntPtr arg0) {
      Apply(new ModelData_DrawingAngularDimension(arg0, false));
    }

    /// <summary>
    /// Static entry point for native code, marked for ahead-of-time platforms that accept only
    /// static callbacks. It turns the handle address back into a GCHandle and invokes the stored
    /// instance delegate, which carries the visitor instance.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_0_Dispatcher))]
    private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_0_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_0_Handle);
      // The target is the delegate held in swigDelegate0; the weak handle yields it only while
      // that field keeps it reachable.
      var swigDelegateModelData_DrawingElementVoidVisitor_0 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_0)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_0(arg0);
    }

    /// <summary>
    /// Curve-set callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_1(IntPtr arg0) {
      Apply(new ModelData_DrawingCurveSet(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 1, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_1_Dispatcher))]
    private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_1_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_1_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_1 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_1)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_1(arg0);
    }

    /// <summary>
    /// Diametric-dimension callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_2(IntPtr arg0) {
      Apply(new ModelData_DrawingDiametricDimension(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 2, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_2_Dispatcher))]
    private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_2_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_2_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_2 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_2)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_2(arg0);
    }

    /// <summary>
    /// Hatch callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_3(IntPtr arg0) {
      Apply(new ModelData_DrawingHatch(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 3, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_3_Dispatcher))]
    private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_3_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_3_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_3 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_3)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_3(arg0);
    }

    /// <summary>
    /// Linear-dimension callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_4(IntPtr arg0) {
      Apply(new ModelData_DrawingLinearDimension(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 4, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_4_Dispatcher))]
    private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_4_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_4_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_4 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_4)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_4(arg0);
    }

    /// <summary>
    /// Piecewise-contour callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_5(IntPtr arg0) {
      Apply(new ModelData_DrawingPiecewiseContour(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 5, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_5_Dispatcher))]
    private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_5_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_5_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_5 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_5)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_5(arg0);
    }

    /// <summary>
    /// Point-set callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_6(IntPtr arg0) {
      Apply(new ModelData_DrawingPointSet(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 6, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_6_Dispatcher))]
    private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_6_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_6_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_6 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_6)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_6(arg0);
    }

    /// <summary>
    /// Radial-dimension callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_7(IntPtr arg0) {
      Apply(new ModelData_DrawingRadialDimension(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 7, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_7_Dispatcher))]
    private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_7_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_7_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_7 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_7)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_7(arg0);
    }

    /// <summary>
    /// Text callback body, non-owning proxy as for index 0.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_8(IntPtr arg0) {
      Apply(new ModelData_DrawingText(arg0, false));
    }

    /// <summary>
    /// Dispatcher for index 8, same handle recovery as index 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVoidVisitor_8_Dispatcher))]
    private static void SwigDirectorApply__SWIG_8_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_8_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVoidVisitor_8_Handle);
      var swigDelegateModelData_DrawingElementVoidVisitor_8 = (ModelData_DrawingElementVoidVisitor.SwigDelegateModelData_DrawingElementVoidVisitor_8)gch.Target;
      swigDelegateModelData_DrawingElementVoidVisitor_8(arg0);
    }

    /// <summary>
    /// Parameter type lists that reflection uses to find each Apply overload; index N matches
    /// delegate N, dispatcher N and the _SWIG_N native entry points, so the lists must stay in step
    /// with them.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_DrawingAngularDimension) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_DrawingCurveSet) };
    private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_DrawingDiametricDimension) };
    private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_DrawingHatch) };
    private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_DrawingLinearDimension) };
    private static Type[] swigMethodTypes5 = new Type[] { typeof(ModelData_DrawingPiecewiseContour) };
    private static Type[] swigMethodTypes6 = new Type[] { typeof(ModelData_DrawingPointSet) };
    private static Type[] swigMethodTypes7 = new Type[] { typeof(ModelData_DrawingRadialDimension) };
    private static Type[] swigMethodTypes8 = new Type[] { typeof(ModelData_DrawingText) };

    /// <summary>
    /// Instance callback signature, which receives only the native element pointer.
    /// </summary>
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_0(IntPtr arg0);
    /// <summary>
    /// Dispatcher signature passed to native code: the first pointer is the GCHandle address from
    /// SwigDirectorConnect, and the second is the element.
    /// </summary>
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_0_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_0_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_1(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_1_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_1_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_2(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_2_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_2_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_3(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_3_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_3_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_4(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_4_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_4_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_5(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_5_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_5_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_6(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_6_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_6_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_7(IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_7_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_7_Handle, IntPtr arg0);
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_8(IntPtr arg0);
    /// <summary>
    /// The remaining pairs follow the same shape for indices 1 to 8.
    /// </summary>
    public delegate void SwigDelegateModelData_DrawingElementVoidVisitor_8_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVoidVisitor_8_Handle, IntPtr arg0);

  }

}
