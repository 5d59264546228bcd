/*
 * Lets managed code visit textures from native traversals by subclassing and overriding the two
 * Apply overloads. The constructor creates a native counterpart and then connects it: for each
 * overload a delegate and a static dispatcher are built, and a weak handle to the delegate is
 * passed to native code with the dispatcher. During a traversal the native side calls a
 * dispatcher, which recovers the delegate from the handle and invokes it; the delegate wraps the
 * native texture pointer and calls the subclass's Apply. The delegate fields keep those delegates
 * alive, since the weak handles do not.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class ModelData_TextureVisitor : IDisposable {
 /// <summary>
 /// Both overloads are abstract, so every concrete subclass declares them and the reflection check
 /// in SwigDirectorConnect finds them.
 /// </summary>
 public abstract void Apply(ModelData_FileTexture theTexture);
 public abstract void Apply(ModelData_PixMapTexture theTexture);
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  public ModelData_TextureVisitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_TextureVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ModelData_TextureVisitor() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// The same ownership rule as the other wrappers applies: clear the flag, delete once, then zero
  /// the handle.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_TextureVisitor_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// SwigDirectorConnect must run after the native object exists, because it registers the
  /// callbacks on that object's pointer.
  /// </summary>
  public ModelData_TextureVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_TextureVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// For an overload the subclass lacks, its handle pointer stays zero and its dispatcher field
  /// stays null, and both values are passed to native code as they are.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_TextureVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_TextureVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // A weak handle does not keep the delegate alive; the swigDelegate0 field does, for as long
      // as this visitor lives.
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    IntPtr swigDelegate1gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_TextureVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_TextureVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle swigDelegate1gcHandle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegate1gcHandlePtr = GCHandle.ToIntPtr(swigDelegate1gcHandle);
    }
    // Both dispatcher delegates and handle pointers are handed over in one call, in overload
    // order: file texture first, pixmap texture second.
    EvdaRexCorePINVOKE.evdarex_ModelData_TextureVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr, swigDelegate1dispatcher, swigDelegate1gcHandlePtr);
  }

  /// <summary>
  /// Looks up the overload by exact parameter types on the runtime type; it counts as overridden
  /// only if the declaring type is a subclass of this base.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_TextureVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// A zero native pointer reaches Apply as null; otherwise the texture is wrapped as an owning
  /// file-texture object.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theTexture) {
    Apply((theTexture == IntPtr.Zero) ? null : new ModelData_FileTexture(theTexture, true));
  }

  /// <summary>
  /// Static and marked for callback from native code; it resolves the delegate through the handle,
  /// so the visitor must still be alive when native code calls back.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_TextureVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_TextureVisitor_0_Handle, IntPtr theTexture) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_TextureVisitor_0_Handle);
    SwigDelegateModelData_TextureVisitor_0 swigDelegate = (SwigDelegateModelData_TextureVisitor_0)gcHandle.Target;
    swigDelegate(theTexture);
  }

  /// <summary>
  /// Same path as the file-texture callback, but it wraps the pointer as a pixmap texture.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theTexture) {
    Apply((theTexture == IntPtr.Zero) ? null : new ModelData_PixMapTexture(theTexture, true));
  }

  /// <summary>
  /// Dispatcher for the pixmap overload, working like the file-texture dispatcher through its own
  /// handle.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_TextureVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_TextureVisitor_1_Handle, IntPtr theTexture) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateModelData_TextureVisitor_1_Handle);
    SwigDelegateModelData_TextureVisitor_1 swigDelegate = (SwigDelegateModelData_TextureVisitor_1)gcHandle.Target;
    swigDelegate(theTexture);
  }

  /// <summary>
  /// These fields hold the only strong references to the delegates behind the weak handles.
  /// </summary>
  private SwigDelegateModelData_TextureVisitor_0 swigDelegate0;
  private SwigDelegateModelData_TextureVisitor_1 swigDelegate1;
  /// <summary>
  /// The dispatcher delegates are kept here while native code holds them as callbacks.
  /// </summary>
  private SwigDelegateModelData_TextureVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_TextureVisitor_1_Dispatcher swigDelegate1dispatcher;

  /// <summary>
  /// Parameter list used to find the file-texture Apply overload by reflection.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{typeof(ModelData_FileTexture)};
  public delegate void SwigDelegateModelData_TextureVisitor_0(IntPtr theTexture);
  public delegate void SwigDelegateModelData_TextureVisitor_0_Dispatcher(IntPtr swigDelegateModelData_TextureVisitor_0_Handle, IntPtr theTexture);
  /// <summary>
  /// Parameter list used to find the pixmap-texture Apply overload by reflection.
  /// </summary>
  private static Type[] swigMethodTypes1 = new Type[]{typeof(ModelData_PixMapTexture)};
  public delegate void SwigDelegateModelData_TextureVisitor_1(IntPtr theTexture);
  public delegate void SwigDelegateModelData_TextureVisitor_1_Dispatcher(IntPtr swigDelegateModelData_TextureVisitor_1_Handle, IntPtr theTexture);
}

}
