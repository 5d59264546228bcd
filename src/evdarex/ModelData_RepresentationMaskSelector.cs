/*
 * Wraps a native selector built from a mask and lets a C# subclass override IsEqual so that native
 * code calls back into it. After construction, SwigDirectorConnect uses reflection to check
 * whether the runtime type overrides IsEqual. If it does, the native object gets a static
 * dispatcher and a weak handle to a delegate bound to this instance. A native equality call then
 * enters SwigDirectorIsEqual_Dispatcher, which recovers the delegate, wraps the argument and runs
 * the override.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_RepresentationMaskSelector : ModelData_RepresentationSelector {
  private HandleRef swigCPtr;
  /// <summary>
  /// These fields keep the callback delegates reachable. The native side holds only a weak handle,
  /// which by itself would not keep them alive.
  /// </summary>
  private SwigDelegateModelData_RepresentationMaskSelector_0 swigDelegate0;
  private SwigDelegateModelData_RepresentationMaskSelector_0_Dispatcher swigDelegate0dispatcher;

  public ModelData_RepresentationMaskSelector(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationMaskSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_RepresentationMaskSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          // Clearing the shared ownership flag first means base.Dispose skips deleting the same
          // native object.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_RepresentationMaskSelector_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_RepresentationMaskSelector(int theMask) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_RepresentationMaskSelector_csharp__SWIG_0(theMask), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// The enum is passed as its int value, and Mask() casts the native int back the same way.
  /// </summary>
  public ModelData_RepresentationMaskSelector(ModelData_RepresentationMask theMask) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_RepresentationMaskSelector_csharp__SWIG_1((int)theMask), true) {
    SwigDirectorConnect();
  }

  public override bool IsEqual(ModelData_RepresentationSelector theOther) {
    bool ret;
    // When a subclass overrides IsEqual, the explicit native entry point is used. A base.IsEqual
    // call from that override then reaches the native comparison instead of being sent back into
    // the override.
    if (SwigDerivedClassHasMethod("IsEqual", swigMethodTypes0)) ret = EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationMaskSelector_IsEqualSwigExplicitModelData_RepresentationMaskSelector(swigCPtr, ModelData_RepresentationSelector.getCPtr(theOther)); else ret = EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationMaskSelector_IsEqual(swigCPtr, ModelData_RepresentationSelector.getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ModelData_RepresentationMask Mask() {
    ModelData_RepresentationMask ret = (ModelData_RepresentationMask)EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationMaskSelector_Mask__SWIG_0(swigCPtr);
    return ret;
  }

  private void SwigDirectorConnect() {
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    // For a plain ModelData_RepresentationMaskSelector this is false. A null dispatcher and a zero
    // handle are then passed, and no callback is set up.
    if (SwigDerivedClassHasMethod("IsEqual", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_RepresentationMaskSelector_0(SwigDirectorMethodIsEqual);
      swigDelegate0dispatcher = new SwigDelegateModelData_RepresentationMaskSelector_0_Dispatcher(SwigDirectorIsEqual_Dispatcher);
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationMaskSelector_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr);
  }

  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf is false for the class itself, so this is true only when the IsEqual found is
    // declared in a derived class.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_RepresentationMaskSelector));
    return hasDerivedMethod;
  }

  private bool SwigDirectorMethodIsEqual(IntPtr theOther) {
    // The argument is wrapped without ownership, so this temporary wrapper never deletes the
    // native object. The override receives it typed as a plain ModelData_RepresentationSelector.
    return IsEqual(new ModelData_RepresentationSelector(theOther, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_RepresentationMaskSelector_0_Dispatcher))]
  private static bool SwigDirectorIsEqual_Dispatcher(IntPtr swigDelegateModelData_RepresentationMaskSelector_0_Handle, IntPtr theOther) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_RepresentationMaskSelector_0_Handle);
    SwigDelegateModelData_RepresentationMaskSelector_0 handleDelegate = (SwigDelegateModelData_RepresentationMaskSelector_0)handle.Target;
    return handleDelegate(theOther);
  }

  private static System.Type[] swigMethodTypes0 = new System.Type[] { typeof(ModelData_RepresentationSelector) };

  public delegate bool SwigDelegateModelData_RepresentationMaskSelector_0(IntPtr theOther);
  public delegate bool SwigDelegateModelData_RepresentationMaskSelector_0_Dispatcher(IntPtr swigDelegateModelData_RepresentationMaskSelector_0_Handle, IntPtr theOther);
}

}
