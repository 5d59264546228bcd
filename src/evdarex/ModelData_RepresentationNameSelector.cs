/*
 * Wraps a native selector built from a UTF-16 name, with the same callback path for C# overrides
 * of IsEqual as the mask selector. The constructor creates and owns the native object, rethrows
 * any native error, and then runs SwigDirectorConnect. That step hands native code a dispatcher
 * and a weak delegate handle only when the runtime type overrides IsEqual. Name reads the stored
 * name back as a new owning string wrapper.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_RepresentationNameSelector : ModelData_RepresentationSelector {
  private HandleRef swigCPtr;
  /// <summary>
  /// The native side keeps only a weak handle to swigDelegate0, so these fields are what keep the
  /// callback alive for this instance's lifetime.
  /// </summary>
  private SwigDelegateModelData_RepresentationNameSelector_0 swigDelegate0;
  private SwigDelegateModelData_RepresentationNameSelector_0_Dispatcher swigDelegate0dispatcher;

  public ModelData_RepresentationNameSelector(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationNameSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_RepresentationNameSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          // The flag is cleared before the native delete, so the base call after this block finds
          // nothing left to delete.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_RepresentationNameSelector_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_RepresentationNameSelector(Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_RepresentationNameSelector_csharp(Base_UTF16String.getCPtr(theName)), true) {
    // A pending native error is thrown before connecting, so a failed construction never reaches
    // SwigDirectorConnect.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    SwigDirectorConnect();
  }

  public override bool IsEqual(ModelData_RepresentationSelector theOther) {
    bool ret;
    // With a subclass override present, the explicit entry point runs the native comparison
    // directly, avoiding a loop back into the override.
    if (SwigDerivedClassHasMethod("IsEqual", swigMethodTypes0)) ret = EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationNameSelector_IsEqualSwigExplicitModelData_RepresentationNameSelector(swigCPtr, ModelData_RepresentationSelector.getCPtr(theOther)); else ret = EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationNameSelector_IsEqual(swigCPtr, ModelData_RepresentationSelector.getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public Base_UTF16String Name() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationNameSelector_Name__SWIG_0(swigCPtr);
    // Each call returns a new string wrapper that owns the returned pointer; no null check is made
    // on it.
    return new Base_UTF16String(cPtr, true);
  }

  private void SwigDirectorConnect() {
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    // Without a derived override, the dispatcher field stays null and a zero handle is passed to
    // native code.
    if (SwigDerivedClassHasMethod("IsEqual", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_RepresentationNameSelector_0(SwigDirectorMethodIsEqual);
      swigDelegate0dispatcher = new SwigDelegateModelData_RepresentationNameSelector_0_Dispatcher(SwigDirectorIsEqual_Dispatcher);
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationNameSelector_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr);
  }

  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // Example: for a class that derives from this one and overrides IsEqual, DeclaringType is that
    // class and the result is true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_RepresentationNameSelector));
    return hasDerivedMethod;
  }

  private bool SwigDirectorMethodIsEqual(IntPtr theOther) {
    // Ownership false keeps the callback's temporary wrapper from deleting an object that native
    // code still holds.
    return IsEqual(new ModelData_RepresentationSelector(theOther, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_RepresentationNameSelector_0_Dispatcher))]
  private static bool SwigDirectorIsEqual_Dispatcher(IntPtr swigDelegateModelData_RepresentationNameSelector_0_Handle, IntPtr theOther) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_RepresentationNameSelector_0_Handle);
    // The handle's target is the delegate stored in swigDelegate0, bound to the instance that
    // registered it.
    SwigDelegateModelData_RepresentationNameSelector_0 handleDelegate = (SwigDelegateModelData_RepresentationNameSelector_0)handle.Target;
    return handleDelegate(theOther);
  }

  private static System.Type[] swigMethodTypes0 = new System.Type[] { typeof(ModelData_RepresentationSelector) };

  public delegate bool SwigDelegateModelData_RepresentationNameSelector_0(IntPtr theOther);
  public delegate bool SwigDelegateModelData_RepresentationNameSelector_0_Dispatcher(IntPtr swigDelegateModelData_RepresentationNameSelector_0_Handle, IntPtr theOther);
}

}
