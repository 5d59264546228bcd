/*
 * Wraps a native mesh simplifier tool within the ModelSimplifier_SimplifierTool hierarchy; it
 * holds parameters that can be set or read back and runs on a whole model. Calls pass the native
 * handle to EvdaRexAdvGeomPINVOKE and rethrow any pending native exception. When a subclass
 * overrides Perform, the public constructor registers a callback so native code reaches that
 * override. The path goes through a static dispatcher and a weakly held delegate that a field
 * keeps alive. Disposal deletes this level's native object first, then calls the base class.
 */
namespace evdarex {

using System.Runtime.InteropServices;

public class ModelSimplifier_MeshSimplifierTool : ModelSimplifier_SimplifierTool {
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  private bool swigCMemOwnDerived;

  /// <summary>
  /// The base class always receives ownership of the upcast pointer, while this level's deletion
  /// follows cMemoryOwn. No callbacks are registered on this path.
  /// </summary>
  internal ModelSimplifier_MeshSimplifierTool(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierTool_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelSimplifier_MeshSimplifierTool obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Locked so a finalizer and an explicit call cannot race. Clearing the flag first allows at most
  /// one delete at this level, and base.Dispose still runs on every call.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_MeshSimplifierTool_csharp(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// SwigDirectorConnect needs swigCPtr, so it runs after the constructor chain has set it.
  /// </summary>
  public ModelSimplifier_MeshSimplifierTool() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_MeshSimplifierTool_csharp(), true) {
    SwigDirectorConnect();
  }

  public override ModelData_Model Perform(ModelData_Model theSource) {
    // A subclass override that calls base.Perform takes the explicit native entry, while an
    // instance without an override takes the ordinary one. The new wrapper owns the returned
    // model.
    ModelData_Model ret = new ModelData_Model((SwigDerivedClassHasMethod("Perform", swigMethodTypes0) ? EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierTool_PerformSwigExplicitModelSimplifier_MeshSimplifierTool(swigCPtr, ModelData_Model.getCPtr(theSource)) : EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierTool_Perform(swigCPtr, ModelData_Model.getCPtr(theSource))), true);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetParameters(ModelSimplifier_MeshSimplifierParameters theParameters) {
    // A null argument reaches native code as a zero pointer through getCPtr.
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierTool_SetParameters(swigCPtr, ModelSimplifier_MeshSimplifierParameters.getCPtr(theParameters));
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelSimplifier_MeshSimplifierParameters Parameters() {
    // Built without ownership, so it never deletes the native parameters. Setters called on it act
    // directly on the native object behind the returned pointer.
    ModelSimplifier_MeshSimplifierParameters ret = new ModelSimplifier_MeshSimplifierParameters(EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierTool_Parameters(swigCPtr), false);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public delegate global::System.IntPtr SwigDelegateModelSimplifier_MeshSimplifierTool_0(global::System.IntPtr theSource);
  public delegate global::System.IntPtr SwigDelegateModelSimplifier_MeshSimplifierTool_0_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_MeshSimplifierTool_0_Handle, global::System.IntPtr theSource);

  /// <summary>
  /// Kept in a field because native code holds the delegate only through a weak GCHandle.
  /// </summary>
  private SwigDelegateModelSimplifier_MeshSimplifierTool_0 swigDelegate0;
  private SwigDelegateModelSimplifier_MeshSimplifierTool_0_Dispatcher swigDelegate0dispatcher;

  /// <summary>
  /// When Perform is not overridden, a zero handle and a null dispatcher are passed to native code.
  /// </summary>
  private void SwigDirectorConnect() {
    global::System.IntPtr swigDelegate0Handle = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Perform", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelSimplifier_MeshSimplifierTool_0(SwigDirectorMethodPerform);
      swigDelegate0dispatcher = new SwigDelegateModelSimplifier_MeshSimplifierTool_0_Dispatcher(SwigDirectorPerform_Dispatcher);
      System.Runtime.InteropServices.GCHandle gch0 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate0, System.Runtime.InteropServices.GCHandleType.Weak);
      swigDelegate0Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(gch0);
    }
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_MeshSimplifierTool_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle);
  }

  /// <summary>
  /// Returns false for a plain instance, because Perform is then declared by this class itself and
  /// not by a subclass of it.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelSimplifier_MeshSimplifierTool));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Wraps the native input without ownership, dispatches virtually to the override, and returns
  /// the raw handle of its result.
  /// </summary>
  private global::System.IntPtr SwigDirectorMethodPerform(global::System.IntPtr theSource) {
    return ModelData_Model.getCPtr(Perform(new ModelData_Model(theSource, false))).Handle;
  }

  /// <summary>
  /// Static so it can carry the Mono ahead-of-time callback attribute. It recovers the delegate
  /// from the opaque GCHandle pointer and forwards the call.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_MeshSimplifierTool_0_Dispatcher))]
  private static global::System.IntPtr SwigDirectorPerform_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_MeshSimplifierTool_0_Handle, global::System.IntPtr theSource) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelSimplifier_MeshSimplifierTool_0_Handle);
    SwigDelegateModelSimplifier_MeshSimplifierTool_0 theDelegateModelSimplifier_MeshSimplifierTool_0 = (SwigDelegateModelSimplifier_MeshSimplifierTool_0)gch.Target;
    return theDelegateModelSimplifier_MeshSimplifierTool_0(theSource);
  }

  /// <summary>
  /// Parameter list that selects Perform(ModelData_Model) in the reflection lookup.
  /// </summary>
  private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(ModelData_Model) };
}
}
