/*
 * Base class for mask and name selectors, wrapping a native selector and carrying the callback
 * mechanism for IsEqual overrides. Its Type value records the selector kind, sent to native code
 * as an int and read back through SelectorType. Only the protected Type constructor connects the
 * callback. Wrapping an existing pointer through the other constructor does not.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class ModelData_RepresentationSelector : Base_NoAssignment {
  private HandleRef swigCPtr;
  /// <summary>
  /// These fields hold the delegates whose weak handle is given to native code. They must live as
  /// long as native code may call back.
  /// </summary>
  private SwigDelegateModelData_RepresentationSelector_0 swigDelegate0;
  private SwigDelegateModelData_RepresentationSelector_0_Dispatcher swigDelegate0dispatcher;

  public ModelData_RepresentationSelector(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_RepresentationSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          // Clearing the ownership flag before deleting means base.Dispose will not delete the
          // same native object again.
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_RepresentationSelector_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public virtual bool IsEqual(ModelData_RepresentationSelector theOther) {
    // Calls the native entry point directly, with none of the override check the subclasses make.
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationSelector_IsEqual(swigCPtr, ModelData_RepresentationSelector.getCPtr(theOther));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public Type SelectorType() {
    Type ret = (Type)EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationSelector_SelectorType__SWIG_0(swigCPtr);
    return ret;
  }

 /// <summary>
 /// This nested enum hides System.Type inside the class, which is why the reflection code spells
 /// out System.Type. Mask and Name take the default values 0 and 1.
 /// </summary>
 public enum Type {
  Mask,
  Name
 }

  /// <summary>
  /// Protected, so only subclasses build a selector straight from a kind. The new native object is
  /// owned, and the callback is connected afterwards.
  /// </summary>
  protected ModelData_RepresentationSelector(Type theType) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_RepresentationSelector_csharp((int)theType), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    // Delegates and a handle are created only when the runtime type overrides IsEqual; otherwise
    // null and zero are passed.
    if (SwigDerivedClassHasMethod("IsEqual", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_RepresentationSelector_0(SwigDirectorMethodIsEqual);
      swigDelegate0dispatcher = new SwigDelegateModelData_RepresentationSelector_0_Dispatcher(SwigDirectorIsEqual_Dispatcher);
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    EvdaRexCorePINVOKE.evdarex_ModelData_RepresentationSelector_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr);
  }

  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // Example: on a ModelData_RepresentationMaskSelector instance, IsEqual is found on that class,
    // which is a subclass, so the result is true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_RepresentationSelector));
    return hasDerivedMethod;
  }

  private bool SwigDirectorMethodIsEqual(IntPtr theOther) {
    // The pointer is wrapped without ownership, so disposing this temporary wrapper leaves the
    // native object alone.
    return IsEqual(new ModelData_RepresentationSelector(theOther, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_RepresentationSelector_0_Dispatcher))]
  private static bool SwigDirectorIsEqual_Dispatcher(IntPtr swigDelegateModelData_RepresentationSelector_0_Handle, IntPtr theOther) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_RepresentationSelector_0_Handle);
    // Recovers the delegate that belongs to the registering instance from the weak handle that
    // native code passes in.
    SwigDelegateModelData_RepresentationSelector_0 handleDelegate = (SwigDelegateModelData_RepresentationSelector_0)handle.Target;
    return handleDelegate(theOther);
  }

  private static System.Type[] swigMethodTypes0 = new System.Type[] { typeof(ModelData_RepresentationSelector) };

  public delegate bool SwigDelegateModelData_RepresentationSelector_0(IntPtr theOther);
  public delegate bool SwigDelegateModelData_RepresentationSelector_0_Dispatcher(IntPtr swigDelegateModelData_RepresentationSelector_0_Handle, IntPtr theOther);
}

}
