/*
 * Abstract base for native model simplifiers whose Perform may be carried out in C#. Its public
 * constructor creates a native tool and connects a callback, so native code calling Perform
 * reaches the C# override. Since Perform is abstract, every concrete instance declares it below
 * this class, so that path always registers the callback. Subclasses built through the internal
 * constructor get no callback connection here.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class ModelSimplifier_SimplifierTool : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;
  private SwigDelegateModelSimplifier_SimplifierTool_0 swigDelegate0;
  private SwigDelegateModelSimplifier_SimplifierTool_0_Dispatcher swigDelegate0dispatcher;

  /// <summary>
  /// Any concrete subclass must supply Perform, and native code calls it through the registered
  /// callback.
  /// </summary>
  public abstract ModelData_Model Perform(ModelData_Model theSource);

  /// <summary>
  /// Takes a native pointer without creating or connecting anything; ownership decides whether
  /// Dispose deletes it.
  /// </summary>
  internal ModelSimplifier_SimplifierTool(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ModelSimplifier_SimplifierTool obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelSimplifier_SimplifierTool() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The ownership flag is cleared before the native delete, so a repeated Dispose or the finalizer
  /// cannot delete twice.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_SimplifierTool_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public ModelSimplifier_SimplifierTool() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_SimplifierTool_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// A null predicate is sent as a zero pointer, and a native error set here is rethrown as a C#
  /// exception.
  /// </summary>
  public void SetShapePredicate(ModelSimplifier_ShapePredicate theShapePredicate) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierTool_SetShapePredicate(swigCPtr, ModelSimplifier_ShapePredicate.getCPtr(theShapePredicate));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The weak GCHandle does not keep the delegate alive; the swigDelegate0 field does, for as long
  /// as this object lives.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Perform", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelSimplifier_SimplifierTool_0(SwigDirectorMethodPerform);
      swigDelegate0dispatcher = new SwigDelegateModelSimplifier_SimplifierTool_0_Dispatcher(SwigDirectorPerform_Dispatcher);
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_SimplifierTool_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr);
  }

  /// <summary>
  /// The runtime method is always an override declared in a subclass, because the abstract
  /// declaration here cannot be the one found, so this returns true for every instance.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelSimplifier_SimplifierTool));
    return hasDerivedMethod;
  }

  /// <summary>
  /// The native source is wrapped as non-owning so the callback never deletes it; a null result
  /// from Perform comes back as a zero handle.
  /// </summary>
  private IntPtr SwigDirectorMethodPerform(IntPtr theSource) {
    return ModelData_Model.getCPtr(Perform(new ModelData_Model(theSource, false))).Handle;
  }

  /// <summary>
  /// Native code passes back the handle pointer from connect time, and this static method turns it
  /// into the delegate and calls it.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_SimplifierTool_0_Dispatcher))]
  private static IntPtr SwigDirectorPerform_Dispatcher(IntPtr swigDelegateModelSimplifier_SimplifierTool_0_Handle, IntPtr theSource) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelSimplifier_SimplifierTool_0_Handle);
    SwigDelegateModelSimplifier_SimplifierTool_0 delegateSwigDelegateModelSimplifier_SimplifierTool_0 = (SwigDelegateModelSimplifier_SimplifierTool_0)gcHandle.Target;
    return delegateSwigDelegateModelSimplifier_SimplifierTool_0(theSource);
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Model) };
  public delegate IntPtr SwigDelegateModelSimplifier_SimplifierTool_0(IntPtr theSource);
  public delegate IntPtr SwigDelegateModelSimplifier_SimplifierTool_0_Dispatcher(IntPtr swigDelegateModelSimplifier_SimplifierTool_0_Handle, IntPtr theSource);
}

}
