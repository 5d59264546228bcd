/*
 * Wraps a native model simplifier tool so C# code can run it on a model, read and set two
 * tolerances, a flag for whether the linear tolerance is relative, and a sharing flag, and also
 * subclass it. Each call passes the wrapper's native handle to an EvdaRexAdvGeomPINVOKE entry
 * point and then rethrows any exception the native side left pending. When a subclass overrides
 * Perform, the public constructor registers a callback so native code can reach that override. The
 * path runs from a static dispatcher, through a GCHandle, to a delegate that wraps the native
 * model and calls the virtual Perform. Disposal deletes this level's native object first and then
 * hands over to the base class.
 */
namespace evdarex {

using System.Runtime.InteropServices;

public class ModelSimplifier_InternalFacesRemoverTool : ModelSimplifier_SimplifierTool {
  /// <summary>
  /// Handle to the native object as this class sees it. The base class receives a separately upcast
  /// pointer, so the two values may differ.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// Whether this level deletes the native object on Dispose. It is kept apart from the base
  /// class's ownership, which the internal constructor always passes as true.
  /// </summary>
  private bool swigCMemOwnDerived;

  /// <summary>
  /// Used for pointers the native layer already holds. Unlike the public constructor, this path
  /// never calls SwigDirectorConnect, so a Perform override on such a wrapper gets no callback
  /// registered.
  /// </summary>
  internal ModelSimplifier_InternalFacesRemoverTool(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_SWIGSmartPtrUpcast(cPtr), true) {
    swigCMemOwnDerived = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle with no target, so native entry points receive a zero
  /// pointer instead of the call throwing here.
  /// </summary>
  internal static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelSimplifier_InternalFacesRemoverTool obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The lock stops a finalizer and an explicit Dispose from deleting at the same time. The flag is
  /// cleared before the delete so a second call skips it, and zeroing the handle makes later calls
  /// pass a zero pointer. base.Dispose runs whether or not this level owned anything.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwnDerived) {
          swigCMemOwnDerived = false;
          EvdaRexAdvGeomPINVOKE.delete_ModelSimplifier_InternalFacesRemoverTool_csharp(swigCPtr);
        }
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Creates and owns a new native object, then registers callbacks. SwigDirectorConnect has to
  /// come after the this(...) chain because it needs swigCPtr to be set.
  /// </summary>
  public ModelSimplifier_InternalFacesRemoverTool() : this(EvdaRexAdvGeomPINVOKE.new_ModelSimplifier_InternalFacesRemoverTool_csharp(), true) {
    SwigDirectorConnect();
  }

  public override ModelData_Model Perform(ModelData_Model theSource) {
    // Picks the native entry by whether the runtime type overrides Perform. A subclass override
    // that calls base.Perform lands here and takes the explicit entry, while a plain instance
    // takes the ordinary one. The result wrapper owns the returned native model and is built
    // before the pending-exception check runs.
    ModelData_Model ret = new ModelData_Model((SwigDerivedClassHasMethod("Perform", swigMethodTypes0) ? EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_PerformSwigExplicitModelSimplifier_InternalFacesRemoverTool(swigCPtr, ModelData_Model.getCPtr(theSource)) : EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_Perform(swigCPtr, ModelData_Model.getCPtr(theSource))), true);
    // Turns an error the native call recorded into a C# exception, because errors are not thrown
    // across the native boundary directly.
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public double AngularTolerance() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_AngularTolerance(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// No range check happens here. theValue goes to native code as given, and a rejection there only
  /// surfaces through the pending-exception check.
  /// </summary>
  public void SetAngularTolerance(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_SetAngularTolerance(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public double LinearTolerance() {
    double ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_LinearTolerance(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetLinearTolerance(double theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_SetLinearTolerance(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool IsLinearToleranceRelative() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_IsLinearToleranceRelative(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetIsLinearToleranceRelative(bool theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_SetIsLinearToleranceRelative(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool PreserveSharing() {
    bool ret = EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_PreserveSharing(swigCPtr);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void SetPreserveSharing(bool theValue) {
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_SetPreserveSharing(swigCPtr, theValue);
    if (EvdaRexAdvGeomPINVOKE.SWIGPendingException.Pending) throw EvdaRexAdvGeomPINVOKE.SWIGPendingException.Retrieve();
  }

  public delegate global::System.IntPtr SwigDelegateModelSimplifier_InternalFacesRemoverTool_0(global::System.IntPtr theSource);
  public delegate global::System.IntPtr SwigDelegateModelSimplifier_InternalFacesRemoverTool_0_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_InternalFacesRemoverTool_0_Handle, global::System.IntPtr theSource);

  /// <summary>
  /// Held in a field because native code gets the delegate only through a weak GCHandle. This field
  /// is what keeps the delegate alive for as long as the wrapper lives.
  /// </summary>
  private SwigDelegateModelSimplifier_InternalFacesRemoverTool_0 swigDelegate0;
  private SwigDelegateModelSimplifier_InternalFacesRemoverTool_0_Dispatcher swigDelegate0dispatcher;

  /// <summary>
  /// Registers a Perform callback only when a subclass overrides it. Otherwise a zero handle and a
  /// null dispatcher are passed to native code.
  /// </summary>
  private void SwigDirectorConnect() {
    global::System.IntPtr swigDelegate0Handle = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Perform", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelSimplifier_InternalFacesRemoverTool_0(SwigDirectorMethodPerform);
      swigDelegate0dispatcher = new SwigDelegateModelSimplifier_InternalFacesRemoverTool_0_Dispatcher(SwigDirectorPerform_Dispatcher);
      System.Runtime.InteropServices.GCHandle gch0 = System.Runtime.InteropServices.GCHandle.Alloc(swigDelegate0, System.Runtime.InteropServices.GCHandleType.Weak);
      // The handle becomes an opaque pointer that SwigDirectorPerform_Dispatcher later turns back
      // with FromIntPtr.
      swigDelegate0Handle = System.Runtime.InteropServices.GCHandle.ToIntPtr(gch0);
    }
    EvdaRexAdvGeomPINVOKE.ModelSimplifier_InternalFacesRemoverTool_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle);
  }

  /// <summary>
  /// Looks up the instance method with this name and exactly these parameter types on the runtime
  /// type, then reports whether a subclass declares it. For a plain instance the declaring type is
  /// this class itself, so the result is false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelSimplifier_InternalFacesRemoverTool));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Runs when native code calls Perform on a C# subclass. The incoming model is wrapped without
  /// ownership, so this wrapper never deletes it, and the virtual call reaches the override. The
  /// return value is the raw handle of the override's result.
  /// </summary>
  private global::System.IntPtr SwigDirectorMethodPerform(global::System.IntPtr theSource) {
    return ModelData_Model.getCPtr(Perform(new ModelData_Model(theSource, false))).Handle;
  }

  /// <summary>
  /// Static so that it can carry the Mono ahead-of-time callback attribute. It turns the opaque
  /// handle back into the delegate and forwards the call.
  /// </summary>
  [EvdaRexAdvGeomPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelSimplifier_InternalFacesRemoverTool_0_Dispatcher))]
  private static global::System.IntPtr SwigDirectorPerform_Dispatcher(global::System.IntPtr swigDelegateModelSimplifier_InternalFacesRemoverTool_0_Handle, global::System.IntPtr theSource) {
    global::System.Runtime.InteropServices.GCHandle gch = global::System.Runtime.InteropServices.GCHandle.FromIntPtr(swigDelegateModelSimplifier_InternalFacesRemoverTool_0_Handle);
    SwigDelegateModelSimplifier_InternalFacesRemoverTool_0 theDelegateModelSimplifier_InternalFacesRemoverTool_0 = (SwigDelegateModelSimplifier_InternalFacesRemoverTool_0)gch.Target;
    return theDelegateModelSimplifier_InternalFacesRemoverTool_0(theSource);
  }

  /// <summary>
  /// Parameter list the reflection lookup uses to select Perform(ModelData_Model).
  /// </summary>
  private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(ModelData_Model) };
}
}
