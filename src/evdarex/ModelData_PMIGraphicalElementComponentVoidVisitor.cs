/*
 * Lets managed code visit the three PMI graphical element component kinds (outlined, text and
 * triangulated) with a native visitor that can call back into C# overrides. The default
 * constructor creates the native object and then wires callbacks. It wires only the Apply
 * overloads that a subclass overrides, found by reflection over the three parameter-type arrays.
 * On a callback, a static dispatcher turns the handle it receives back into the instance delegate,
 * which wraps the raw pointer and calls the virtual Apply. Calls from C# go straight to native,
 * through one of two entry points per overload.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_PMIGraphicalElementComponentVoidVisitor : ModelData_PMIGraphicalElementComponentVisitor {
  /// <summary>
  /// Pointer to this class's own native object. The base class is given the upcast pointer instead,
  /// so the two are held separately.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Instance delegates for the overridden overloads, numbered to match swigMethodTypes0, 1 and 2.
  /// They are kept in fields because the GCHandles made from them are weak and do not keep them
  /// alive on their own.
  /// </summary>
  private SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0 swigDelegate0;
  private
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1 swigDelegate1;
  private
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2 swigDelegate2;
  /// <summary>
  /// Dispatcher delegates handed to native code as callbacks. Holding them in fields keeps them
  /// from being collected while native code may still call them.
  /// </summary>
  private
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
  private
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
  private
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Dispatcher swigDelegate2dispatcher;

  /// <summary>
  /// Wraps an existing native pointer, and Dispose deletes it only when cMemoryOwn is true. Objects
  /// made this way never run SwigDirectorConnect, so no overrides are wired for them.
  /// </summary>
  public ModelData_PMIGraphicalElementComponentVoidVisitor(IntPtr cPtr,
                                                           bool cMemoryOwn) : base(
      EvdaRexCorePINVOKE.evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_SWIGUpcast(
          cPtr),
      cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null visitor becomes a zero handle, so callers can pass it to native code without their own
  /// null check.
  /// </summary>
  public static HandleRef getCPtr(
      ModelData_PMIGraphicalElementComponentVoidVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The lock means concurrent calls delete at most once. The ownership flag is cleared before the
  /// delete and the handle is zeroed afterwards, so a repeated call goes straight to base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.
              delete_evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_csharp(
                  swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// When the runtime type overrides this overload, a call that reaches here (for example through
  /// base.Apply) goes to the explicit entry point; otherwise it goes to the ordinary one. A null
  /// component is passed as a zero pointer.
  /// </summary>
  public override void Apply(ModelData_PMIOutlinedComponent theComponent) {
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
      EvdaRexCorePINVOKE.
          evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_ApplySwigExplicitModelData_PMIGraphicalElementComponentVoidVisitor__SWIG_0(
              swigCPtr, ModelData_PMIOutlinedComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.
          evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_Apply__SWIG_0(
              swigCPtr, ModelData_PMIOutlinedComponent.getCPtr(theComponent));
  }

  /// <summary>
  /// Same routing as the outlined overload, using swigMethodTypes1 to test for an override of the
  /// text form.
  /// </summary>
  public override void Apply(ModelData_PMITextComponent theComponent) {
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
      EvdaRexCorePINVOKE.
          evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_ApplySwigExplicitModelData_PMIGraphicalElementComponentVoidVisitor__SWIG_1(
              swigCPtr, ModelData_PMITextComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.
          evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_Apply__SWIG_1(
              swigCPtr, ModelData_PMITextComponent.getCPtr(theComponent));
  }

  /// <summary>
  /// Same routing again, using swigMethodTypes2 for the triangulated form.
  /// </summary>
  public override void Apply(ModelData_PMITriangulatedComponent theComponent) {
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes2))
      EvdaRexCorePINVOKE.
          evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_ApplySwigExplicitModelData_PMIGraphicalElementComponentVoidVisitor__SWIG_2(
              swigCPtr, ModelData_PMITriangulatedComponent.getCPtr(theComponent));
    else
      EvdaRexCorePINVOKE.
          evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_Apply__SWIG_2(
              swigCPtr, ModelData_PMITriangulatedComponent.getCPtr(theComponent));
  }

  /// <summary>
  /// Creates and owns a new native visitor, then connects callbacks. This runs after the
  /// constructor chain so that swigCPtr is already set when it is passed to native code.
  /// </summary>
  public ModelData_PMIGraphicalElementComponentVoidVisitor() : this(
      EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_csharp(),
      true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Builds one delegate and one weak handle for each overridden overload, then passes all three
  /// dispatcher and handle pairs to native code in the order 0, 1, 2. For an overload that is not
  /// overridden, the handle stays IntPtr.Zero and the dispatcher field stays null. For example, a
  /// subclass that overrides only the text form sends zero, then the text pair, then zero.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0 = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      this.swigDelegate0 = new
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0(
          SwigDirectorMethodApply__SWIG_0);
      this.swigDelegate0dispatcher = new
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Dispatcher(
          SwigDirectorApply__SWIG_0_Dispatcher);
      // Turns the weak handle into an integer that native code can carry and later hand back to
      // the dispatcher.
      var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle =
          GCHandle.Alloc(this.swigDelegate0, GCHandleType.Weak);
      swigDelegate0 = GCHandle.ToIntPtr(
          SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle);
    }
    IntPtr swigDelegate1 = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      this.swigDelegate1 = new
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1(
          SwigDirectorMethodApply__SWIG_1);
      this.swigDelegate1dispatcher = new
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Dispatcher(
          SwigDirectorApply__SWIG_1_Dispatcher);
      var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle =
          GCHandle.Alloc(this.swigDelegate1, GCHandleType.Weak);
      swigDelegate1 = GCHandle.ToIntPtr(
          SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle);
    }
    IntPtr swigDelegate2 = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      this.swigDelegate2 = new
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2(
          SwigDirectorMethodApply__SWIG_2);
      this.swigDelegate2dispatcher = new
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Dispatcher(
          SwigDirectorApply__SWIG_2_Dispatcher);
      var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle =
          GCHandle.Alloc(this.swigDelegate2, GCHandleType.Weak);
      swigDelegate2 = GCHandle.ToIntPtr(
          SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle);
    }
    EvdaRexCorePINVOKE.
        evdarex_ModelData_PMIGraphicalElementComponentVoidVisitor_director_connect(
            swigCPtr, swigDelegate0dispatcher, swigDelegate0,
            swigDelegate1dispatcher, swigDelegate1, swigDelegate2dispatcher,
            swigDelegate2);
  }

  /// <summary>
  /// Finds the Apply overload with exactly these parameter types on the runtime type, including
  /// non-public instance methods. It reports whether the class declaring that method is a strict
  /// subclass of this one. On this class itself IsSubclassOf is false, so nothing counts as
  /// overridden.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName,
                                         Type[] methodTypes) {
    var methodInfo = GetType().GetMethod(
        methodName, System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Instance,
        null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(
        typeof(ModelData_PMIGraphicalElementComponentVoidVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Reached through swigDelegate0. A zero pointer becomes null; any other pointer becomes a new
  /// owning wrapper, and disposing that wrapper deletes the native component.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(
      IntPtr theComponent) {
    Apply((theComponent == IntPtr.Zero)
              ? null
              : new ModelData_PMIOutlinedComponent(theComponent, true));
  }
  /// <summary>
  /// Static so it can serve as a native callback. It recovers the visitor's delegate from the
  /// handle registered in SwigDirectorConnect and forwards the component pointer to it.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Dispatcher))]
  private static
      void SwigDirectorApply__SWIG_0_Dispatcher(
      IntPtr
          swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle,
                IntPtr theComponent) {
    var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle =
        GCHandle.FromIntPtr(
            swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle);
    var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0 = (
        SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0)
                                                                SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle
                                                                    .Target;
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0(
        theComponent);
  }

  /// <summary>
  /// Same as the outlined form, but wraps the pointer as an owning text component.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(
      IntPtr theComponent) {
    Apply((theComponent == IntPtr.Zero)
              ? null
              : new ModelData_PMITextComponent(theComponent, true));
  }
  /// <summary>
  /// Same recovery and forwarding as the outlined dispatcher, for handle slot 1.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Dispatcher))]
  private static
      void SwigDirectorApply__SWIG_1_Dispatcher(
      IntPtr
          swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle,
                IntPtr theComponent) {
    var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle =
        GCHandle.FromIntPtr(
            swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle);
    var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1 = (
        SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1)
                                                                SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle
                                                                    .Target;
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1(
        theComponent);
  }

  /// <summary>
  /// Same as the outlined form, but wraps the pointer as an owning triangulated component.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(
      IntPtr theComponent) {
    Apply((theComponent == IntPtr.Zero)
              ? null
              : new ModelData_PMITriangulatedComponent(theComponent, true));
  }
  /// <summary>
  /// Same recovery and forwarding, for handle slot 2.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(
      SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Dispatcher))]
  private static
      void SwigDirectorApply__SWIG_2_Dispatcher(
      IntPtr
          swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle,
                IntPtr theComponent) {
    var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle =
        GCHandle.FromIntPtr(
            swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle);
    var SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2 = (
        SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2)
                                                                SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle
                                                                    .Target;
    SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2(
        theComponent);
  }

  /// <summary>
  /// Parameter lists used to pick each Apply overload by reflection. Each array's index matches its
  /// delegate and dispatcher numbers.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]
      { typeof(ModelData_PMIOutlinedComponent) };
  private static Type[] swigMethodTypes1 = new Type[]
      { typeof(ModelData_PMITextComponent) };
  private static Type[] swigMethodTypes2 = new Type[]
      { typeof(ModelData_PMITriangulatedComponent) };

  public delegate
      void SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0(
          IntPtr theComponent);
  /// <summary>
  /// Native code calls this signature, passing the handle from SwigDirectorConnect first and the
  /// component pointer second.
  /// </summary>
  public delegate void
  SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Dispatcher(
      IntPtr
          swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_0_Handle,
      IntPtr theComponent);
  public delegate
      void SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1(
          IntPtr theComponent);
  public delegate void
  SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Dispatcher(
      IntPtr
          swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_1_Handle,
      IntPtr theComponent);
  public delegate
      void SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2(
          IntPtr theComponent);
  public delegate void
  SwigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Dispatcher(
      IntPtr
          swigDelegateModelData_PMIGraphicalElementComponentVoidVisitor_2_Handle,
      IntPtr theComponent);
}
}
