/*
 * Wraps a native scene-graph visitor so that managed code can subclass it. Calls from C# reach
 * native entry points through P/Invoke, and calls from native code come back into C# overrides.
 * The constructor that takes a visitor creates the native object first. SwigDirectorConnect then
 * uses reflection to find which of the five visit methods a subclass overrides, and registers a
 * delegate and dispatcher pair for each one. Native code later calls a static dispatcher, which
 * turns the handle it receives back into a delegate. That delegate wraps the raw pointer and
 * invokes the virtual C# method.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

/// <summary>
/// Each visit method has two native entry points, and which one is used depends on whether the
/// runtime type overrides that method.
/// </summary>
public class ModelData_SceneGraphElementUniqueVisitor : ModelData_SceneGraphElementVisitorDecorator {
  /// <summary>
  /// Holds the pointer to this class's native object. The base wrapper separately holds the upcast
  /// pointer to the same object.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// The GCHandles created in SwigDirectorConnect are weak, so these fields are what keep the
  /// delegates alive while the visitor lives. Without them, gch.Target in a dispatcher could become
  /// null.
  /// </summary>
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_0 swigDelegate0;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_1 swigDelegate1;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_2 swigDelegate2;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_3 swigDelegate3;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_4 swigDelegate4;
  /// <summary>
  /// These fields keep the dispatcher delegates reachable, because native code holds function
  /// pointers made from them.
  /// </summary>
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_SceneGraphElementUniqueVisitor_4_Dispatcher swigDelegate4dispatcher;

  /// <summary>
  /// The base receives the upcast pointer and this class keeps the original one. The ownership flag
  /// is stored only by the base, in swigCMemOwn.
  /// </summary>
  public ModelData_SceneGraphElementUniqueVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper becomes a zero handle, so native calls receive a null pointer for a null
  /// argument.
  /// </summary>
  public static HandleRef getCPtr(ModelData_SceneGraphElementUniqueVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Frees the native object only when this wrapper owns it, and makes later calls no-ops by
  /// zeroing the handle.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before base.Dispose runs, so the base sees false and does not
          // delete the same native object a second time.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_SceneGraphElementUniqueVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// These are parameter signatures for the reflection lookup. Types 1 and 2 are identical and are
  /// told apart by method name. The two VisitEnter overloads are told apart by these types.
  /// </summary>
  static private Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Part) };
  static private Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_Assembly) };
  static private Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_Assembly) };
  static private Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_Instance) };
  static private Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_Instance) };
  /// <summary>
  /// Callback shapes that receive raw native pointers. The bool-returning ones carry the VisitEnter
  /// result back to native code.
  /// </summary>
  public delegate void SwigDelegateModelData_SceneGraphElementUniqueVisitor_0(IntPtr thePart);
  public delegate bool SwigDelegateModelData_SceneGraphElementUniqueVisitor_1(IntPtr theAssembly);
  public delegate void SwigDelegateModelData_SceneGraphElementUniqueVisitor_2(IntPtr theAssembly);
  public delegate bool SwigDelegateModelData_SceneGraphElementUniqueVisitor_3(IntPtr theInstance);
  public delegate void SwigDelegateModelData_SceneGraphElementUniqueVisitor_4(IntPtr theInstance);
  /// <summary>
  /// Dispatcher shapes take the GCHandle pointer of the matching callback delegate as their first
  /// argument.
  /// </summary>
  public delegate void SwigDelegateModelData_SceneGraphElementUniqueVisitor_0_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_0_Handle, IntPtr thePart);
  public delegate bool SwigDelegateModelData_SceneGraphElementUniqueVisitor_1_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_1_Handle, IntPtr theAssembly);
  public delegate void SwigDelegateModelData_SceneGraphElementUniqueVisitor_2_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_2_Handle, IntPtr theAssembly);
  public delegate bool SwigDelegateModelData_SceneGraphElementUniqueVisitor_3_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_3_Handle, IntPtr theInstance);
  public delegate void SwigDelegateModelData_SceneGraphElementUniqueVisitor_4_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_4_Handle, IntPtr theInstance);

  /// <summary>
  /// Builds an owned native visitor around theRef, then hooks up the C# overrides.
  /// </summary>
  public ModelData_SceneGraphElementUniqueVisitor(ModelData_Model.ElementVisitor theRef) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_SceneGraphElementUniqueVisitor_csharp(ModelData_Model.ElementVisitor.getCPtr(theRef)), true) {
    // A native failure is rethrown here, before any callbacks are registered.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    SwigDirectorConnect();
  }

  /// <summary>
  /// When a subclass overrides Apply, native code reaches the override through the callback. A call
  /// landing here, such as base.Apply, then takes the explicit entry, which runs the native
  /// implementation rather than dispatching back into the override.
  /// </summary>
  public override void Apply(ModelData_Part thePart) {
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
      EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_ApplySwigExplicitModelData_SceneGraphElementUniqueVisitor(swigCPtr, ModelData_Part.getCPtr(thePart));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_Apply(swigCPtr, ModelData_Part.getCPtr(thePart));
  }

  public override bool VisitEnter(ModelData_Assembly theAssembly) {
    // Uses the same explicit-or-virtual choice as Apply, and passes the native boolean result
    // through unchanged.
    bool theReturn = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) ? EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitEnterSwigExplicitModelData_SceneGraphElementUniqueVisitor__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly)) : EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitEnter__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
    return theReturn;
  }

  public override void VisitLeave(ModelData_Assembly theAssembly) {
    // Same choice as Apply, for the Assembly overload.
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2))
      EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitLeaveSwigExplicitModelData_SceneGraphElementUniqueVisitor__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitLeave__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
  }

  public override bool VisitEnter(ModelData_Instance theInstance) {
    // This is the Instance overload, which goes to the __SWIG_1 entries. The Assembly overload
    // uses __SWIG_0.
    bool theReturn = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) ? EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitEnterSwigExplicitModelData_SceneGraphElementUniqueVisitor__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance)) : EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitEnter__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
    return theReturn;
  }

  public override void VisitLeave(ModelData_Instance theInstance) {
    // Same choice as Apply, for the Instance overload.
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4))
      EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitLeaveSwigExplicitModelData_SceneGraphElementUniqueVisitor__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
    else
      EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_VisitLeave__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
  }

  /// <summary>
  /// Runs once from the public constructor. Only methods that a subclass overrides get a callback.
  /// </summary>
  private void SwigDirectorConnect() {
    // Stays IntPtr.Zero, with a null dispatcher, when Apply is not overridden, so native code gets
    // nothing to call for it.
    IntPtr swigDelegate0 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      this.swigDelegate0 = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_0(SwigDirectorMethodApply);
      this.swigDelegate0dispatcher = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_0_Dispatcher(SwigDirectorApply_Dispatcher);
      // The handle is weak, so it does not itself keep the delegate alive. The swigDelegate0 field
      // does.
      GCHandle gch0 = GCHandle.Alloc(this.swigDelegate0, GCHandleType.Weak);
      swigDelegate0 = GCHandle.ToIntPtr(gch0);
    }
    IntPtr swigDelegate1 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) {
      this.swigDelegate1 = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_1(SwigDirectorMethodVisitEnter__SWIG_0);
      this.swigDelegate1dispatcher = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_1_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
      GCHandle gch1 = GCHandle.Alloc(this.swigDelegate1, GCHandleType.Weak);
      swigDelegate1 = GCHandle.ToIntPtr(gch1);
    }
    IntPtr swigDelegate2 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2)) {
      this.swigDelegate2 = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_2(SwigDirectorMethodVisitLeave__SWIG_0);
      this.swigDelegate2dispatcher = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_2_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
      GCHandle gch2 = GCHandle.Alloc(this.swigDelegate2, GCHandleType.Weak);
      swigDelegate2 = GCHandle.ToIntPtr(gch2);
    }
    IntPtr swigDelegate3 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) {
      this.swigDelegate3 = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_3(SwigDirectorMethodVisitEnter__SWIG_1);
      this.swigDelegate3dispatcher = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_3_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
      GCHandle gch3 = GCHandle.Alloc(this.swigDelegate3, GCHandleType.Weak);
      swigDelegate3 = GCHandle.ToIntPtr(gch3);
    }
    IntPtr swigDelegate4 = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4)) {
      this.swigDelegate4 = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_4(SwigDirectorMethodVisitLeave__SWIG_1);
      this.swigDelegate4dispatcher = new SwigDelegateModelData_SceneGraphElementUniqueVisitor_4_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
      GCHandle gch4 = GCHandle.Alloc(this.swigDelegate4, GCHandleType.Weak);
      swigDelegate4 = GCHandle.ToIntPtr(gch4);
    }
    // Hands all five dispatcher and handle pairs to native code in a fixed order that matches the
    // delegate numbering 0 to 4.
    EvdaRexCorePINVOKE.evdarex_ModelData_SceneGraphElementUniqueVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0, swigDelegate1dispatcher, swigDelegate1, swigDelegate2dispatcher, swigDelegate2, swigDelegate3dispatcher, swigDelegate3, swigDelegate4dispatcher, swigDelegate4);
  }

  /// <summary>
  /// Returns true only when the method with these parameter types is declared below this class. For
  /// example, with a subclass that overrides just VisitEnter(ModelData_Instance), that lookup finds
  /// the subclass's method and returns true. Apply resolves to this class's own method, and since a
  /// type is not a subclass of itself, the result is false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_SceneGraphElementUniqueVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// A zero pointer becomes null. Otherwise the new wrapper is created with ownership set to true.
  /// </summary>
  private void SwigDirectorMethodApply(IntPtr thePart) {
    Apply((thePart == IntPtr.Zero) ? null : new ModelData_Part(thePart, true));
  }

  /// <summary>
  /// The dispatcher is static and tagged as a native callback. The instance is reached only through
  /// the handle that native code passes back.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(SwigDelegateModelData_SceneGraphElementUniqueVisitor_0_Dispatcher))]
  private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_0_Handle, 
    IntPtr thePart) {
    // Turns the handle pointer registered in SwigDirectorConnect back into the instance's Apply
    // delegate.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementUniqueVisitor_0_Handle);
    SwigDelegateModelData_SceneGraphElementUniqueVisitor_0 swigDelegateModelData_SceneGraphElementUniqueVisitor_0 = (SwigDelegateModelData_SceneGraphElementUniqueVisitor_0)gch.Target;
    // Calls SwigDirectorMethodApply on the visitor, which ends in the overridden Apply.
    swigDelegateModelData_SceneGraphElementUniqueVisitor_0(thePart);
  }

  /// <summary>
  /// The returned bool flows back through the dispatcher to native code.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_0(IntPtr theAssembly) {
    return VisitEnter((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(SwigDelegateModelData_SceneGraphElementUniqueVisitor_1_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_1_Handle, 
    IntPtr theAssembly) {
    // Recovers the VisitEnter(Assembly) delegate from the handle.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementUniqueVisitor_1_Handle);
    SwigDelegateModelData_SceneGraphElementUniqueVisitor_1 swigDelegateModelData_SceneGraphElementUniqueVisitor_1 = (SwigDelegateModelData_SceneGraphElementUniqueVisitor_1)gch.Target;
    return swigDelegateModelData_SceneGraphElementUniqueVisitor_1(theAssembly);
  }

  /// <summary>
  /// Wraps the Assembly pointer the same way Apply wraps a part.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_0(IntPtr theAssembly) {
    VisitLeave((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(SwigDelegateModelData_SceneGraphElementUniqueVisitor_2_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_2_Handle, 
    IntPtr theAssembly) {
    // Recovers the VisitLeave(Assembly) delegate.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementUniqueVisitor_2_Handle);
    SwigDelegateModelData_SceneGraphElementUniqueVisitor_2 swigDelegateModelData_SceneGraphElementUniqueVisitor_2 = (SwigDelegateModelData_SceneGraphElementUniqueVisitor_2)gch.Target;
    swigDelegateModelData_SceneGraphElementUniqueVisitor_2(theAssembly);
  }

  /// <summary>
  /// Wraps the Instance pointer and returns the override's result.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_1(IntPtr theInstance) {
    return VisitEnter((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(SwigDelegateModelData_SceneGraphElementUniqueVisitor_3_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_3_Handle, 
    IntPtr theInstance) {
    // Recovers the VisitEnter(Instance) delegate.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementUniqueVisitor_3_Handle);
    SwigDelegateModelData_SceneGraphElementUniqueVisitor_3 swigDelegateModelData_SceneGraphElementUniqueVisitor_3 = (SwigDelegateModelData_SceneGraphElementUniqueVisitor_3)gch.Target;
    return swigDelegateModelData_SceneGraphElementUniqueVisitor_3(theInstance);
  }

  /// <summary>
  /// Wraps the Instance pointer for the VisitLeave override.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_1(IntPtr theInstance) {
    VisitLeave((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(SwigDelegateModelData_SceneGraphElementUniqueVisitor_4_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_SceneGraphElementUniqueVisitor_4_Handle, 
    IntPtr theInstance) {
    // Recovers the VisitLeave(Instance) delegate and invokes it.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_SceneGraphElementUniqueVisitor_4_Handle);
    SwigDelegateModelData_SceneGraphElementUniqueVisitor_4 swigDelegateModelData_SceneGraphElementUniqueVisitor_4 = (SwigDelegateModelData_SceneGraphElementUniqueVisitor_4)gch.Target;
    swigDelegateModelData_SceneGraphElementUniqueVisitor_4(theInstance);
  }

}

}
