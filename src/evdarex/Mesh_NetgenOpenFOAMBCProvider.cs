/*
 * Lets managed code supply boundary-condition descriptions to native code by subclassing. A
 * derived class implements BCDescription, and the constructor registers a callback so that native
 * calls reach that override. Registration finds the override by reflection and wraps it in an
 * instance delegate. It then passes native code a static dispatcher plus a weak GCHandle to that
 * delegate. The dispatcher resolves the handle and invokes the delegate, wrapping the native list
 * as a non-owning ModelData_StringPairList.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class Mesh_NetgenOpenFOAMBCProvider : IDisposable {
  private HandleRef swigCPtr;
  private bool swigCMemOwnBase;
  public delegate bool SwigDelegateMesh_NetgenOpenFOAMBCProvider_0(int theBCIndex, IntPtr theDescriptionList);

  public delegate bool SwigDelegateMesh_NetgenOpenFOAMBCProvider_0_Dispatcher(IntPtr swigDelegateMesh_NetgenOpenFOAMBCProvider_0_Handle, int theBCIndex, IntPtr theDescriptionList);

  /// <summary>
  /// These fields keep both delegates reachable for the provider's lifetime, because the GCHandle
  /// alone is weak.
  /// </summary>
  private SwigDelegateMesh_NetgenOpenFOAMBCProvider_0 swigDelegate0;
  private SwigDelegateMesh_NetgenOpenFOAMBCProvider_0_Dispatcher swigDelegate0dispatcher;

  public abstract bool BCDescription(int theBCIndex, ModelData_StringPairList theDescriptionList);

  internal Mesh_NetgenOpenFOAMBCProvider(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwnBase = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Mesh_NetgenOpenFOAMBCProvider obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Mesh_NetgenOpenFOAMBCProvider() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwnBase) {
          swigCMemOwnBase = false;
          EvdaRexMeshPINVOKE.delete_Mesh_NetgenOpenFOAMBCProvider_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Mesh_NetgenOpenFOAMBCProvider() : this(EvdaRexMeshPINVOKE.new_Mesh_NetgenOpenFOAMBCProvider_csharp(), true) {
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    IntPtr swigDelegate0CSharp = IntPtr.Zero;
    // When the lookup fails, the connect call receives a null dispatcher and a zero handle.
    if (SwigDerivedClassHasMethod("BCDescription", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateMesh_NetgenOpenFOAMBCProvider_0(SwigDirectorMethodBCDescription);
      swigDelegate0dispatcher = new SwigDelegateMesh_NetgenOpenFOAMBCProvider_0_Dispatcher(SwigDirectorBCDescription_Dispatcher);
      // A weak handle does not keep the delegate alive; swigDelegate0 does. The provider must
      // therefore stay referenced while native code may call it.
      GCHandle swigDelegate0dispatcherGCH = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0CSharp = GCHandle.ToIntPtr(swigDelegate0dispatcherGCH);
    }

    EvdaRexMeshPINVOKE.Mesh_NetgenOpenFOAMBCProvider_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0CSharp);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // True when the method found for this runtime type is declared in a subclass rather than in
    // this abstract base.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(Mesh_NetgenOpenFOAMBCProvider));
    return hasDerivedMethod;
  }

  private bool SwigDirectorMethodBCDescription(int theBCIndex, IntPtr theDescriptionList) {
    // The list wrapper is created with ownership false, so disposing or finalizing it never
    // deletes the native list.
    return BCDescription(theBCIndex, new ModelData_StringPairList(theDescriptionList, false));
  }

  [EvdaRexMeshPINVOKE.MonoPInvokeCallback(typeof(SwigDelegateMesh_NetgenOpenFOAMBCProvider_0_Dispatcher))]
  private static bool SwigDirectorBCDescription_Dispatcher(IntPtr swigDelegateMesh_NetgenOpenFOAMBCProvider_0_Handle, int theBCIndex, IntPtr theDescriptionList) {
    // Recovers the instance delegate from the handle value that native code passes back with each
    // call.
    GCHandle swigDelegateMesh_NetgenOpenFOAMBCProvider_0Handle = GCHandle.FromIntPtr(swigDelegateMesh_NetgenOpenFOAMBCProvider_0_Handle);
    SwigDelegateMesh_NetgenOpenFOAMBCProvider_0 del = (SwigDelegateMesh_NetgenOpenFOAMBCProvider_0)swigDelegateMesh_NetgenOpenFOAMBCProvider_0Handle.Target;
    return del(theBCIndex, theDescriptionList);
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(ModelData_StringPairList) };
}

}
