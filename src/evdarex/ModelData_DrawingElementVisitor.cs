/*
 * Wraps a native drawing-element visitor so that a managed subclass receives native callbacks
 * through nine Apply overloads, one per drawing element type. The parameterless constructor
 * creates and owns the native object, then SwigDirectorConnect uses reflection to find the Apply
 * overloads the runtime type declares. For each one it builds an instance delegate and a static
 * dispatcher, and passes both to the native side together with weak GCHandle pointers. On a native
 * callback, the slot's dispatcher recovers the delegate from its handle and invokes an instance
 * method, which wraps the raw pointer in the matching element class and calls Apply. Dispose
 * deletes an owned native object before freeing the handles, then zeroes swigCPtr so a second call
 * does nothing.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Subclasses implement every Apply overload. Each overload index 0 to 8 selects the same slot
/// across swigDelegateN, swigDelegateNdispatcher, swigGCHandles and swigMethodTypesN.
/// </summary>
public abstract class ModelData_DrawingElementVisitor : global::System.IDisposable {
  /// <summary>
  /// Native pointer paired with this wrapper. The HandleRef keeps the wrapper reachable for the
  /// duration of each P/Invoke call that receives it, and it is reset to IntPtr.Zero once disposed.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper must delete the native object. Dispose clears it before deleting,
  /// so the delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Instance delegates bound to the SwigDirectorMethodApply methods. The GCHandles to them are
  /// weak, so these fields are what keep the delegates alive while the native side still holds
  /// their handles.
  /// </summary>
  private SwigDelegateModelData_DrawingElementVisitor_0 swigDelegate0;
  private SwigDelegateModelData_DrawingElementVisitor_1 swigDelegate1;
  private SwigDelegateModelData_DrawingElementVisitor_2 swigDelegate2;
  private SwigDelegateModelData_DrawingElementVisitor_3 swigDelegate3;
  private SwigDelegateModelData_DrawingElementVisitor_4 swigDelegate4;
  private SwigDelegateModelData_DrawingElementVisitor_5 swigDelegate5;
  private SwigDelegateModelData_DrawingElementVisitor_6 swigDelegate6;
  private SwigDelegateModelData_DrawingElementVisitor_7 swigDelegate7;
  private SwigDelegateModelData_DrawingElementVisitor_8 swigDelegate8;
  /// <summary>
  /// Static dispatcher delegates passed to native code as callbacks. They are kept in fields so the
  /// garbage collector does not reclaim them while native code still holds the function pointers
  /// made from them.
  /// </summary>
  private SwigDelegateModelData_DrawingElementVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_7_Dispatcher swigDelegate7dispatcher;
  private SwigDelegateModelData_DrawingElementVisitor_8_Dispatcher swigDelegate8dispatcher;
  // Handles passed to the native side, one per delegate slot, released after the native object is deleted.
  private GCHandle[] swigGCHandles = new GCHandle[9];
  
  /// <summary>
  /// Reached from native code through slot 0. The remaining overloads map in declaration order to
  /// slots 1 through 8, ending with ModelData_DrawingText at slot 8.
  /// </summary>
  public abstract void Apply(ModelData_DrawingAngularDimension theElement);

  public abstract void Apply(ModelData_DrawingCurveSet theElement);

  public abstract void Apply(ModelData_DrawingDiametricDimension theElement);

  public abstract void Apply(ModelData_DrawingHatch theElement);

  public abstract void Apply(ModelData_DrawingLinearDimension theElement);

  public abstract void Apply(ModelData_DrawingPiecewiseContour theElement);

  public abstract void Apply(ModelData_DrawingPointSet theElement);

  public abstract void Apply(ModelData_DrawingRadialDimension theElement);

  public abstract void Apply(ModelData_DrawingText theElement);

  /// <summary>
  /// Wraps an existing native pointer without connecting callbacks. Pass cMemoryOwn true only if
  /// this wrapper alone should delete the native object.
  /// </summary>
  public ModelData_DrawingElementVisitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null visitor yields a zero handle, so native code receives a null pointer instead of the
  /// call throwing.
  /// </summary>
  public static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelData_DrawingElementVisitor obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer passes false because other managed objects may already be finalized. Only the
  /// native delete and the handle release run here.
  /// </summary>
  ~ModelData_DrawingElementVisitor() {
    Dispose(false);
  }

  /// <summary>
  /// The finalizer is suppressed after an explicit dispose, because the native object has already
  /// been released.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Locks on the instance so a concurrent Dispose and finalizer cannot both see a non-zero pointer
  /// and delete twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // A non-owning wrapper skips both the delete and the handle release. It only forgets the
        // pointer.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // The native object is deleted before the handles are freed. While it still exists,
          // native code may call a dispatcher, and the dispatcher resolves one of these handles.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_DrawingElementVisitor_csharp(swigCPtr);
          // Slots that were never filled hold default GCHandles whose IsAllocated is false, so
          // freeing skips them.
          for (int i = 0; i < swigGCHandles.Length; i++) {
            if (swigGCHandles[i].IsAllocated) swigGCHandles[i].Free();
          }
        }
        // The pointer is zeroed for owned and non-owned wrappers alike, so any later Dispose fails
        // the outer check and returns at once.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a new native visitor owned by this wrapper. Callbacks are connected only after the
  /// base constructor has stored swigCPtr, because the connect call needs that pointer.
  /// </summary>
  public ModelData_DrawingElementVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_DrawingElementVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Fills the nine callback slots and registers them all in one native call. Slots whose check
  /// fails stay as a null dispatcher with an IntPtr.Zero handle.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigMethodHandle0 = IntPtr.Zero;
    // The nine blocks are identical except for the slot index. Each one pairs a method-type array
    // with its delegate types and its swigGCHandles entry, so a new overload needs every one of
    // these kept in step.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_DrawingElementVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_DrawingElementVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // The handle is weak and the swigDelegate0 field holds the strong reference. The handle only
      // lets native code name the delegate, without pinning or rooting it.
      GCHandle gcHandle0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigGCHandles[0] = gcHandle0;
      // Native code stores this integer form of the handle and passes it back as the dispatcher's
      // first argument.
      swigMethodHandle0 = GCHandle.ToIntPtr(gcHandle0);
    }
    IntPtr swigMethodHandle1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_DrawingElementVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_DrawingElementVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle gcHandle1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigGCHandles[1] = gcHandle1;
      swigMethodHandle1 = GCHandle.ToIntPtr(gcHandle1);
    }
    IntPtr swigMethodHandle2 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_DrawingElementVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_DrawingElementVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle gcHandle2 = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigGCHandles[2] = gcHandle2;
      swigMethodHandle2 = GCHandle.ToIntPtr(gcHandle2);
    }
    IntPtr swigMethodHandle3 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelData_DrawingElementVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_DrawingElementVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      GCHandle gcHandle3 = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigGCHandles[3] = gcHandle3;
      swigMethodHandle3 = GCHandle.ToIntPtr(gcHandle3);
    }
    IntPtr swigMethodHandle4 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateModelData_DrawingElementVisitor_4(SwigDirectorMethodApply__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateModelData_DrawingElementVisitor_4_Dispatcher(SwigDirectorApply__SWIG_4_Dispatcher);
      GCHandle gcHandle4 = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      swigGCHandles[4] = gcHandle4;
      swigMethodHandle4 = GCHandle.ToIntPtr(gcHandle4);
    }
    IntPtr swigMethodHandle5 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateModelData_DrawingElementVisitor_5(SwigDirectorMethodApply__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateModelData_DrawingElementVisitor_5_Dispatcher(SwigDirectorApply__SWIG_5_Dispatcher);
      GCHandle gcHandle5 = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      swigGCHandles[5] = gcHandle5;
      swigMethodHandle5 = GCHandle.ToIntPtr(gcHandle5);
    }
    IntPtr swigMethodHandle6 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateModelData_DrawingElementVisitor_6(SwigDirectorMethodApply__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateModelData_DrawingElementVisitor_6_Dispatcher(SwigDirectorApply__SWIG_6_Dispatcher);
      GCHandle gcHandle6 = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      swigGCHandles[6] = gcHandle6;
      swigMethodHandle6 = GCHandle.ToIntPtr(gcHandle6);
    }
    IntPtr swigMethodHandle7 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateModelData_DrawingElementVisitor_7(SwigDirectorMethodApply__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateModelData_DrawingElementVisitor_7_Dispatcher(SwigDirectorApply__SWIG_7_Dispatcher);
      GCHandle gcHandle7 = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      swigGCHandles[7] = gcHandle7;
      swigMethodHandle7 = GCHandle.ToIntPtr(gcHandle7);
    }
    IntPtr swigMethodHandle8 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes8)) {
      swigDelegate8 = new SwigDelegateModelData_DrawingElementVisitor_8(SwigDirectorMethodApply__SWIG_8);
      swigDelegate8dispatcher = new SwigDelegateModelData_DrawingElementVisitor_8_Dispatcher(SwigDirectorApply__SWIG_8_Dispatcher);
      GCHandle gcHandle8 = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
      swigGCHandles[8] = gcHandle8;
      swigMethodHandle8 = GCHandle.ToIntPtr(gcHandle8);
    }
    // Arguments alternate dispatcher and handle for slots 0 through 8, and the native side relies
    // on that order to route each Apply overload.
    EvdaRexCorePINVOKE.evdarex_ModelData_DrawingElementVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigMethodHandle0, swigDelegate1dispatcher, swigMethodHandle1, swigDelegate2dispatcher, swigMethodHandle2, swigDelegate3dispatcher, swigMethodHandle3, swigDelegate4dispatcher, swigMethodHandle4, swigDelegate5dispatcher, swigMethodHandle5, swigDelegate6dispatcher, swigMethodHandle6, swigDelegate7dispatcher, swigMethodHandle7, swigDelegate8dispatcher, swigMethodHandle8);
  }

  /// <summary>
  /// Returns true when the Apply overload with these parameter types is declared below this class.
  /// That holds whenever a concrete subclass implements it, even through an intermediate class.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks the method up on the runtime type with an exact parameter-type match. Public and
    // non-public instance members are included, so the match does not depend on visibility.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // For a class VisitorA that overrides Apply(ModelData_DrawingHatch), DeclaringType is
    // VisitorA, which is a subclass of this class, so slot 3 is connected.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_DrawingElementVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Wraps the raw pointer for the overload; false sits in the position this class uses for
  /// cMemoryOwn. Overload resolution picks Apply(ModelData_DrawingAngularDimension) from the static
  /// type of the new wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theElement) {
    Apply(new ModelData_DrawingAngularDimension(theElement, false));
  }

  /// <summary>
  /// Static entry point that native code calls for slot 0. It needs no managed instance because the
  /// instance is reached through the delegate bound to it. The attribute names the delegate type
  /// for runtimes that require native callbacks to be declared.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_0_Handle, IntPtr theElement) {
    // Turns the integer that native code passed back into the GCHandle allocated for slot 0.
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_0_Handle);
    // The as-cast yields null if the target is not a slot 0 delegate. The next call then throws
    // NullReferenceException.
    SwigDelegateModelData_DrawingElementVisitor_0 swigDelegateModelData_DrawingElementVisitor_0 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_0;
    // Invokes SwigDirectorMethodApply__SWIG_0 on the visitor instance that owns this delegate.
    swigDelegateModelData_DrawingElementVisitor_0(theElement);
  }

  /// <summary>
  /// Slot 1 wraps the pointer as ModelData_DrawingCurveSet so the curve-set overload of Apply is
  /// chosen.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theElement) {
    Apply(new ModelData_DrawingCurveSet(theElement, false));
  }

  /// <summary>
  /// Slot 1 dispatcher. Like the other dispatchers, it resolves its handle to the instance delegate
  /// and forwards the element pointer unchanged.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_1_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_1_Handle);
    SwigDelegateModelData_DrawingElementVisitor_1 swigDelegateModelData_DrawingElementVisitor_1 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_1;
    swigDelegateModelData_DrawingElementVisitor_1(theElement);
  }

  private void SwigDirectorMethodApply__SWIG_2(IntPtr theElement) {
    Apply(new ModelData_DrawingDiametricDimension(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_2_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_2_Handle);
    SwigDelegateModelData_DrawingElementVisitor_2 swigDelegateModelData_DrawingElementVisitor_2 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_2;
    swigDelegateModelData_DrawingElementVisitor_2(theElement);
  }

  /// <summary>
  /// For example, when native code visits a hatch, it calls the slot 3 dispatcher with handle 3.
  /// That resolves swigDelegate3, whose method lands here, wraps the pointer as
  /// ModelData_DrawingHatch, and runs the subclass's Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(IntPtr theElement) {
    Apply(new ModelData_DrawingHatch(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_3_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_3_Handle);
    SwigDelegateModelData_DrawingElementVisitor_3 swigDelegateModelData_DrawingElementVisitor_3 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_3;
    swigDelegateModelData_DrawingElementVisitor_3(theElement);
  }

  private void SwigDirectorMethodApply__SWIG_4(IntPtr theElement) {
    Apply(new ModelData_DrawingLinearDimension(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_4_Dispatcher))]
  private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_4_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_4_Handle);
    SwigDelegateModelData_DrawingElementVisitor_4 swigDelegateModelData_DrawingElementVisitor_4 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_4;
    swigDelegateModelData_DrawingElementVisitor_4(theElement);
  }

  private void SwigDirectorMethodApply__SWIG_5(IntPtr theElement) {
    Apply(new ModelData_DrawingPiecewiseContour(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_5_Dispatcher))]
  private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_5_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_5_Handle);
    SwigDelegateModelData_DrawingElementVisitor_5 swigDelegateModelData_DrawingElementVisitor_5 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_5;
    swigDelegateModelData_DrawingElementVisitor_5(theElement);
  }

  private void SwigDirectorMethodApply__SWIG_6(IntPtr theElement) {
    Apply(new ModelData_DrawingPointSet(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_6_Dispatcher))]
  private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_6_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_6_Handle);
    SwigDelegateModelData_DrawingElementVisitor_6 swigDelegateModelData_DrawingElementVisitor_6 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_6;
    swigDelegateModelData_DrawingElementVisitor_6(theElement);
  }

  private void SwigDirectorMethodApply__SWIG_7(IntPtr theElement) {
    Apply(new ModelData_DrawingRadialDimension(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_7_Dispatcher))]
  private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_7_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_7_Handle);
    SwigDelegateModelData_DrawingElementVisitor_7 swigDelegateModelData_DrawingElementVisitor_7 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_7;
    swigDelegateModelData_DrawingElementVisitor_7(theElement);
  }

  /// <summary>
  /// Slot 8, the last slot, wraps the pointer as ModelData_DrawingText for the text overload.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_8(IntPtr theElement) {
    Apply(new ModelData_DrawingText(theElement, false));
  }

  /// <summary>
  /// Slot 8 dispatcher, matching the final dispatcher and handle pair in the connect call.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_DrawingElementVisitor_8_Dispatcher))]
  private static void SwigDirectorApply__SWIG_8_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_8_Handle, IntPtr theElement) {
    System.Runtime.InteropServices.GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_DrawingElementVisitor_8_Handle);
    SwigDelegateModelData_DrawingElementVisitor_8 swigDelegateModelData_DrawingElementVisitor_8 = gcHandle.Target as SwigDelegateModelData_DrawingElementVisitor_8;
    swigDelegateModelData_DrawingElementVisitor_8(theElement);
  }

  /// <summary>
  /// Parameter lists for the reflection lookup in SwigDerivedClassHasMethod. Each array holds
  /// exactly one element type, at the same index as its slot.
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
  /// The signature takes only the element pointer, because the delegate is already bound to a
  /// visitor instance.
  /// </summary>
  public delegate void SwigDelegateModelData_DrawingElementVisitor_0(IntPtr theElement);
  /// <summary>
  /// Signature of what native code calls. The first argument is the GCHandle pointer for this slot,
  /// and the second is the element pointer.
  /// </summary>
  public delegate void SwigDelegateModelData_DrawingElementVisitor_0_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_0_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_1(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_1_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_1_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_2(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_2_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_2_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_3(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_3_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_3_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_4(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_4_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_4_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_5(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_5_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_5_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_6(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_6_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_6_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_7(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_7_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_7_Handle, IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_8(IntPtr theElement);
  public delegate void SwigDelegateModelData_DrawingElementVisitor_8_Dispatcher(IntPtr swigDelegateModelData_DrawingElementVisitor_8_Handle, IntPtr theElement);
}

}
