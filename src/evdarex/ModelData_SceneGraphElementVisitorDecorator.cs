/*
 * Wraps a native visitor decorator built around another element visitor, so that native
 * scene-graph traversal can call back into C# overrides of Apply, VisitEnter and VisitLeave.
 * Construction from a visitor creates and owns the native object, then registers one callback slot
 * for each overload that a subclass overrides, chosen by reflection. Native code calls a static
 * dispatcher, which turns a handle back into an instance delegate. That delegate wraps the raw
 * pointer in a managed object and calls the virtual method. Each public override sends its call to
 * one of two native entry points, again chosen by whether a subclass overrides that overload.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Subclass this and override any of the five visit methods; only the overloads a subclass declares
/// or overrides get a native callback.
/// </summary>
public class ModelData_SceneGraphElementVisitorDecorator : ModelData_Model.ElementVisitor {
  /// <summary>
  /// Raw pointer to the native decorator, kept apart from the upcast pointer passed to the base
  /// class; it is zeroed on Dispose.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Instance delegates, one per overload slot 0 to 4, keep the bound callbacks reachable. Their
  /// GCHandles are weak, so these fields are what stop the delegates from being collected while
  /// this object lives.
  /// </summary>
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_0 swigDelegate0;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_1 swigDelegate1;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_2 swigDelegate2;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_3 swigDelegate3;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_4 swigDelegate4;
  /// <summary>
  /// Static dispatcher delegates handed to native code as function pointers. Keeping them in fields
  /// stops the marshaled pointers from going stale; slots that are not overridden stay null.
  /// </summary>
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_SceneGraphElementVisitorDecorator_4_Dispatcher swigDelegate4dispatcher;

  /// <summary>
  /// The base class receives the pointer upcast to the element-visitor type, while this class keeps
  /// the original pointer; cMemoryOwn decides whether Dispose deletes the native object.
  /// </summary>
  public ModelData_SceneGraphElementVisitorDecorator(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for a null wrapper, so native calls receive a null pointer rather than a
  /// dereference failing in C#.
  /// </summary>
  public static HandleRef getCPtr(ModelData_SceneGraphElementVisitorDecorator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Locked on the instance so that concurrent Dispose calls cannot both delete the native object.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // swigCMemOwn is inherited, not declared here. It is cleared before the delete, so a
        // repeated Dispose finds the handle already zero and skips deletion.
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs whether or not this class released anything, so base-class cleanup always happens.
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Creates a native decorator around theRef's pointer, with this wrapper owning it. A null theRef
  /// passes a zero pointer.
  /// </summary>
  public ModelData_SceneGraphElementVisitorDecorator(ModelData_Model.ElementVisitor theRef) : this(EvdaRexCorePINVOKE.new_evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_csharp(ModelData_Model.ElementVisitor.getCPtr(theRef)), true) {
    // Native errors are queued rather than thrown across the boundary; this surfaces one before
    // callbacks get wired to a half-built object.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    // Must run after the native object exists, because it registers callbacks on swigCPtr.
    SwigDirectorConnect();
  }

  /// <summary>
  /// With no subclass override, this takes the plain native entry. With an override, this body is
  /// reached only through base.Apply and takes the explicit entry instead.
  /// </summary>
  public override void Apply(ModelData_Part thePart) {
    // Parameter types pick the exact overload; here only Apply(ModelData_Part) counts.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
      EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_ApplySwigExplicitModelData_SceneGraphElementVisitorDecorator(swigCPtr, ModelData_Part.getCPtr(thePart));
    else
      EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_Apply(swigCPtr, ModelData_Part.getCPtr(thePart));
  }

  /// <summary>
  /// Returns whatever the native entry reports for the assembly; the Assembly overload is matched
  /// by swigMethodTypes1.
  /// </summary>
  public override bool VisitEnter(ModelData_Assembly theAssembly) {
    bool ret = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) ? EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitEnterSwigExplicitModelData_SceneGraphElementVisitorDecorator__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly)) : EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitEnter__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
    return ret;
  }

  /// <summary>
  /// Same pattern as the Assembly overload, but matched by swigMethodTypes3, so overriding only one
  /// VisitEnter overload leaves the other on its plain path.
  /// </summary>
  public override bool VisitEnter(ModelData_Instance theInstance) {
    bool ret = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) ? EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitEnterSwigExplicitModelData_SceneGraphElementVisitorDecorator__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance)) : EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitEnter__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
    return ret;
  }

  /// <summary>
  /// Matched by swigMethodTypes2. Although its parameter types equal those of slot 1, the method
  /// name keeps the lookups apart.
  /// </summary>
  public override void VisitLeave(ModelData_Assembly theAssembly) {
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2))
      EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitLeaveSwigExplicitModelData_SceneGraphElementVisitorDecorator__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
    else
      EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitLeave__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
  }

  /// <summary>
  /// Matched by swigMethodTypes4, the Instance counterpart of slot 2.
  /// </summary>
  public override void VisitLeave(ModelData_Instance theInstance) {
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4))
      EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitLeaveSwigExplicitModelData_SceneGraphElementVisitorDecorator__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
    else
      EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_VisitLeave__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
  }

  /// <summary>
  /// Each slot keeps a zero handle and a null dispatcher unless its overload is overridden. For
  /// example, a subclass overriding only VisitLeave(ModelData_Instance) passes a real pair in slot
  /// 4 and four empty pairs.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
    {
      swigDelegate0 = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_0(SwigDirectorMethodApply);
      swigDelegate0dispatcher = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_0_Dispatcher(SwigDirectorApply_Dispatcher);
      // The handle is weak, so it does not keep the delegate alive on its own; swigDelegate0 does.
      // The handle's integer form is what native code hands back to the dispatcher.
      swigDelegate0Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(GCHandle.Alloc(swigDelegate0, GCHandleType.Weak));
    }
    IntPtr swigDelegate1Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1))
    {
      swigDelegate1 = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_1(SwigDirectorMethodVisitEnter__SWIG_0);
      swigDelegate1dispatcher = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_1_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
      swigDelegate1Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(GCHandle.Alloc(swigDelegate1, GCHandleType.Weak));
    }
    IntPtr swigDelegate2Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2))
    {
      swigDelegate2 = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_2(SwigDirectorMethodVisitLeave__SWIG_0);
      swigDelegate2dispatcher = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_2_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
      swigDelegate2Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(GCHandle.Alloc(swigDelegate2, GCHandleType.Weak));
    }
    IntPtr swigDelegate3Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3))
    {
      swigDelegate3 = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_3(SwigDirectorMethodVisitEnter__SWIG_1);
      swigDelegate3dispatcher = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_3_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
      swigDelegate3Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(GCHandle.Alloc(swigDelegate3, GCHandleType.Weak));
    }
    IntPtr swigDelegate4Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4))
    {
      swigDelegate4 = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_4(SwigDirectorMethodVisitLeave__SWIG_1);
      swigDelegate4dispatcher = new SwigDelegateModelData_SceneGraphElementVisitorDecorator_4_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
      swigDelegate4Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(GCHandle.Alloc(swigDelegate4, GCHandleType.Weak));
    }
    // Sends all five dispatcher and handle pairs in one call, in slot order 0 to 4, which must
    // match the native signature.
    EvdaRexCorePINVOKE.evdarex_internal_ModelData_SceneGraphElementVisitorDecorator_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle, swigDelegate1dispatcher, swigDelegate1Handle, swigDelegate2dispatcher, swigDelegate2Handle, swigDelegate3dispatcher, swigDelegate3Handle, swigDelegate4dispatcher, swigDelegate4Handle);
  }

  /// <summary>
  /// Looks up the overload with exactly these parameter types on the runtime type. It reports true
  /// only when the declaring type derives from this class, so a plain instance of this class yields
  /// false for every slot.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf is false for the type itself, so a method declared in this class does not count
    // as overridden.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_SceneGraphElementVisitorDecorator));
    return hasDerivedMethod;
  }

  /// <summary>
  /// A zero pointer becomes a null argument. Otherwise a new wrapper is made with its ownership
  /// flag set to true, then the virtual Apply runs, which reaches the subclass override.
  /// </summary>
  private void SwigDirectorMethodApply(IntPtr thePart) {
    Apply((thePart == IntPtr.Zero) ? null : new ModelData_Part(thePart, true));
  }

  /// <summary>
  /// Static, so native code can call it without a bound instance; the attribute names the
  /// dispatcher delegate type it serves.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_SceneGraphElementVisitorDecorator_0_Dispatcher))]
  private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_0_Handle, IntPtr thePart) {
    // Rebuilds the handle from the integer that native code passed back. Target yields the
    // instance delegate created in SwigDirectorConnect.
    GCHandle swigDelegateModelData_SceneGraphElementVisitorDecorator_0Handle = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementVisitorDecorator_0_Handle);
    SwigDelegateModelData_SceneGraphElementVisitorDecorator_0 swigDelegateModelData_SceneGraphElementVisitorDecorator_0 = (SwigDelegateModelData_SceneGraphElementVisitorDecorator_0)swigDelegateModelData_SceneGraphElementVisitorDecorator_0Handle.Target;
    swigDelegateModelData_SceneGraphElementVisitorDecorator_0(thePart);
  }

  /// <summary>
  /// Same conversion as for Apply, but it returns the override's bool result back to native code.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_0(IntPtr theAssembly) {
    return VisitEnter((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_SceneGraphElementVisitorDecorator_1_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_1_Handle, IntPtr theAssembly) {
    GCHandle swigDelegateModelData_SceneGraphElementVisitorDecorator_1Handle = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementVisitorDecorator_1_Handle);
    SwigDelegateModelData_SceneGraphElementVisitorDecorator_1 swigDelegateModelData_SceneGraphElementVisitorDecorator_1 = (SwigDelegateModelData_SceneGraphElementVisitorDecorator_1)swigDelegateModelData_SceneGraphElementVisitorDecorator_1Handle.Target;
    return swigDelegateModelData_SceneGraphElementVisitorDecorator_1(theAssembly);
  }

  /// <summary>
  /// Carries no return value back to native code; a zero pointer reaches the override as null.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_0(IntPtr theAssembly) {
    VisitLeave((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_SceneGraphElementVisitorDecorator_2_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_2_Handle, IntPtr theAssembly) {
    GCHandle swigDelegateModelData_SceneGraphElementVisitorDecorator_2Handle = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementVisitorDecorator_2_Handle);
    SwigDelegateModelData_SceneGraphElementVisitorDecorator_2 swigDelegateModelData_SceneGraphElementVisitorDecorator_2 = (SwigDelegateModelData_SceneGraphElementVisitorDecorator_2)swigDelegateModelData_SceneGraphElementVisitorDecorator_2Handle.Target;
    swigDelegateModelData_SceneGraphElementVisitorDecorator_2(theAssembly);
  }

  /// <summary>
  /// Instance counterpart of slot 1; its result passes back through the slot 3 dispatcher.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_1(IntPtr theInstance) {
    return VisitEnter((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_SceneGraphElementVisitorDecorator_3_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_3_Handle, IntPtr theInstance) {
    GCHandle swigDelegateModelData_SceneGraphElementVisitorDecorator_3Handle = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementVisitorDecorator_3_Handle);
    SwigDelegateModelData_SceneGraphElementVisitorDecorator_3 swigDelegateModelData_SceneGraphElementVisitorDecorator_3 = (SwigDelegateModelData_SceneGraphElementVisitorDecorator_3)swigDelegateModelData_SceneGraphElementVisitorDecorator_3Handle.Target;
    return swigDelegateModelData_SceneGraphElementVisitorDecorator_3(theInstance);
  }

  /// <summary>
  /// Instance counterpart of slot 2, called by the slot 4 dispatcher.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_1(IntPtr theInstance) {
    VisitLeave((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_SceneGraphElementVisitorDecorator_4_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_4_Handle, IntPtr theInstance) {
    GCHandle swigDelegateModelData_SceneGraphElementVisitorDecorator_4Handle = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementVisitorDecorator_4_Handle);
    SwigDelegateModelData_SceneGraphElementVisitorDecorator_4 swigDelegateModelData_SceneGraphElementVisitorDecorator_4 = (SwigDelegateModelData_SceneGraphElementVisitorDecorator_4)swigDelegateModelData_SceneGraphElementVisitorDecorator_4Handle.Target;
    swigDelegateModelData_SceneGraphElementVisitorDecorator_4(theInstance);
  }

  /// <summary>
  /// Parameter type lists for the reflection lookups, indexed by slot: 0 Apply(Part), 1
  /// VisitEnter(Assembly), 2 VisitLeave(Assembly), 3 VisitEnter(Instance), 4 VisitLeave(Instance).
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Part) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_Assembly) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_Assembly) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_Instance) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_Instance) };
  /// <summary>
  /// Each slot has a pair of delegate types. The plain type takes only the element pointer and is
  /// bound to an instance method.
  /// </summary>
  public delegate void SwigDelegateModelData_SceneGraphElementVisitorDecorator_0(IntPtr thePart);
  /// <summary>
  /// The dispatcher type adds the GCHandle integer as its first argument, letting one static method
  /// serve every instance.
  /// </summary>
  public delegate void SwigDelegateModelData_SceneGraphElementVisitorDecorator_0_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_0_Handle, IntPtr thePart);
  public delegate bool SwigDelegateModelData_SceneGraphElementVisitorDecorator_1(IntPtr theAssembly);
  public delegate bool SwigDelegateModelData_SceneGraphElementVisitorDecorator_1_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_1_Handle, IntPtr theAssembly);
  public delegate void SwigDelegateModelData_SceneGraphElementVisitorDecorator_2(IntPtr theAssembly);
  public delegate void SwigDelegateModelData_SceneGraphElementVisitorDecorator_2_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_2_Handle, IntPtr theAssembly);
  public delegate bool SwigDelegateModelData_SceneGraphElementVisitorDecorator_3(IntPtr theInstance);
  public delegate bool SwigDelegateModelData_SceneGraphElementVisitorDecorator_3_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_3_Handle, IntPtr theInstance);
  public delegate void SwigDelegateModelData_SceneGraphElementVisitorDecorator_4(IntPtr theInstance);
  public delegate void SwigDelegateModelData_SceneGraphElementVisitorDecorator_4_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementVisitorDecorator_4_Handle, IntPtr theInstance);
}
}
