/*
 * Lets C# code supply two yes-or-no shape tests that native code can call: whether a shape may be
 * simplified and whether it may be split. Subclasses implement the two abstract methods. The
 * public constructor creates a native object and registers one callback for each method. Each
 * callback goes from a static dispatcher, through a GCHandle, to a delegate that wraps the native
 * shape and calls the override. Both methods are abstract, so any instance built through the
 * public constructor declares both in a subclass, and both callbacks are registered.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class ModelSimplifier_ShapePredicate : IDisposable {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnBase;

  /// <summary>
  /// Internal path for existing pointers, and it registers no callbacks.
  /// </summary>
  internal ModelSimplifier_ShapePredicate(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelSimplifier_ShapePredicate obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelSimplifier_ShapePredicate() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// disposing is not consulted. The flag is cleared before the delete so a second call cannot
  /// delete twice, and the zeroed handle makes later calls pass a zero pointer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_ShapePredicate_csharp(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// SwigDirectorConnect needs swigCPtr, so it runs only after the constructor chain has set it.
  /// </summary>
  public ModelSimplifier_ShapePredicate() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_ShapePredicate_csharp(), true) {
    SwigDirectorConnect();
  }

  public delegate bool SwigDelegateModelSimplifier_ShapePredicate_0(global::System.IntPtr theShape);
  public delegate bool SwigDelegateModelSimplifier_ShapePredicate_0_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_ShapePredicate_0_Handle, global::System.IntPtr theShape);
  public delegate bool SwigDelegateModelSimplifier_ShapePredicate_1(global::System.IntPtr theShape);
  public delegate bool SwigDelegateModelSimplifier_ShapePredicate_1_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_ShapePredicate_1_Handle, global::System.IntPtr theShape);

  /// <summary>
  /// These fields keep the delegates alive, because native code holds them only through weak
  /// GCHandles.
  /// </summary>
  private SwigDelegateModelSimplifier_ShapePredicate_0 swigDelegate0;
  private SwigDelegateModelSimplifier_ShapePredicate_1 swigDelegate1;
  private SwigDelegateModelSimplifier_ShapePredicate_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelSimplifier_ShapePredicate_1_Dispatcher swigDelegate1dispatcher;

  /// <summary>
  /// Both handles start at zero, and each is replaced only when its method is declared on a
  /// subclass. All four values then go to native code in a single call.
  /// </summary>
  private void SwigDirectorConnect() {
    global::System.IntPtr swigDelegate0Handle = global::System.IntPtr.Zero, swigDelegate1Handle = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("CanSimplifyShape", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelSimplifier_ShapePredicate_0(SwigDirectorMethodCanSimplifyShape);
      swigDelegate0dispatcher = new SwigDelegateModelSimplifier_ShapePredicate_0_Dispatcher(SwigDirectorCanSimplifyShape_Dispatcher);
      System.Runtime.InteropServices.GCHandle gch0 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate0, System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate0Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(gch0);
    }
    if (SwigDerivedClassHasMethod("CanSplitShape", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelSimplifier_ShapePredicate_1(SwigDirectorMethodCanSplitShape);
      swigDelegate1dispatcher = new SwigDelegateModelSimplifier_ShapePredicate_1_Dispatcher(SwigDirectorCanSplitShape_Dispatcher);
      System.Runtime.InteropServices.GCHandle gch1 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate1, System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate1Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(gch1);
    }
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_ShapePredicate_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle, swigDelegate1dispatcher, swigDelegate1Handle);
  }

  /// <summary>
  /// Finds the method by name and exact parameter types on the runtime type, and reports whether a
  /// subclass declares it.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelSimplifier_ShapePredicate));
    return hasDerivedMethod;
  }

  /// <summary>
  /// A zero native pointer reaches the override as null, so implementations must accept null. Any
  /// other pointer is wrapped as a ModelData_Shape with its ownership flag set.
  /// </summary>
  private bool SwigDirectorMethodCanSimplifyShape(global::System.IntPtr theShape) {
    return CanSimplifyShape((theShape == global::System.IntPtr.Zero) ? null : new ModelData_Shape(theShape, true));
  }

  /// <summary>
  /// Static so that it can carry the Mono ahead-of-time callback attribute. It turns the opaque
  /// pointer back into a GCHandle and invokes the target delegate.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_ShapePredicate_0_Dispatcher))]
  private static bool SwigDirectorCanSimplifyShape_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_ShapePredicate_0_Handle, global::System.IntPtr theShape) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelSimplifier_ShapePredicate_0_Handle);
    SwigDelegateModelSimplifier_ShapePredicate_0 theDelegateModelSimplifier_ShapePredicate_0 = (SwigDelegateModelSimplifier_ShapePredicate_0)gch.Target;
    return theDelegateModelSimplifier_ShapePredicate_0(theShape);
  }

  /// <summary>
  /// Uses the same mapping as the simplify callback: zero becomes null, and any other pointer
  /// becomes an ownership-flagged ModelData_Shape.
  /// </summary>
  private bool SwigDirectorMethodCanSplitShape(global::System.IntPtr theShape) {
    return CanSplitShape((theShape == global::System.IntPtr.Zero) ? null : new ModelData_Shape(theShape, true));
  }

  /// <summary>
  /// Same recovery as the simplify dispatcher, but for the split delegate's handle.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_ShapePredicate_1_Dispatcher))]
  private static bool SwigDirectorCanSplitShape_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_ShapePredicate_1_Handle, global::System.IntPtr theShape) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelSimplifier_ShapePredicate_1_Handle);
    SwigDelegateModelSimplifier_ShapePredicate_1 theDelegateModelSimplifier_ShapePredicate_1 = (SwigDelegateModelSimplifier_ShapePredicate_1)gch.Target;
    return theDelegateModelSimplifier_ShapePredicate_1(theShape);
  }

  /// <summary>
  /// Reached from native code through the dispatcher. theShape is null when native code passes a
  /// zero pointer.
  /// </summary>
  public abstract bool CanSimplifyShape(ModelData_Shape theShape);

  public abstract bool CanSplitShape(ModelData_Shape theShape);

  /// <summary>
  /// Both arrays hold the same single ModelData_Shape parameter, and each one serves its own
  /// reflection lookup.
  /// </summary>
  private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(ModelData_Shape) };
  private static global::System.Type[] swigMethodTypes1 = new global::System.Type[] { typeof(ModelData_Shape) };
}

}
