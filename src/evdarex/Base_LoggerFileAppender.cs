/*
 * Wraps a native file appender that derives from Base_LoggerAppender. It keeps its own pointer to
 * the native derived object, while the base holds the upcast pointer. Append either calls the
 * native file appender's own implementation explicitly or calls the virtual native Append. The
 * choice depends on whether a managed subclass overrides Append, so a managed override calling
 * base.Append does not loop back through the callback. SwigDirectorConnect mirrors the base class
 * version but looks for overrides below Base_LoggerFileAppender. Disposal deletes the derived
 * native object first and then lets the base zero its own pointer.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public class Base_LoggerFileAppender : Base_LoggerAppender {
  /// <summary>
  /// Hides the base swigCPtr. This one points at the native derived object, while the base field
  /// holds the upcast pointer from the constructor.
  /// </summary>
  new private HandleRef swigCPtr;
  private SwigDelegateBase_LoggerFileAppender_0 swigDelegate0;
  private SwigDelegateBase_LoggerFileAppender_0_Dispatcher swigDelegate0dispatcher;

  /// <summary>
  /// The base receives the pointer converted by the upcast call. Both levels share the single
  /// protected swigCMemOwn flag.
  /// </summary>
  public Base_LoggerFileAppender(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_Base_LoggerFileAppender_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static new HandleRef getCPtr(Base_LoggerFileAppender obj) {
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        // swigCMemOwn is shared with the base, so clearing it here stops base.Dispose from
        // deleting the same native object again through the upcast pointer.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_LoggerFileAppender_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
      // Runs even when this level's pointer was already zero, so the base pointer is always
      // cleared too.
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Chains through the IntPtr constructor, which connects no callbacks. This call is therefore the
  /// only connection made for this object.
  /// </summary>
  public Base_LoggerFileAppender(string theFileName) : this(EvdaRexCorePINVOKE.new_evdarex_Base_LoggerFileAppender_csharp(theFileName), true) {
    SwigDirectorConnect();
  }

  public bool IsValid() {
    bool ret = EvdaRexCorePINVOKE.evdarex_Base_LoggerFileAppender_IsValid(swigCPtr);
    return ret;
  }

  public override void Append(string theMessage) {
    // With a managed override, the explicit call runs the native file appender's own Append rather
    // than routing back through the callback into the override. Otherwise the ordinary native
    // Append is called. A pending native exception is rethrown afterward.
    if (SwigDerivedClassHasMethod("Append", swigMethodTypes0)) EvdaRexCorePINVOKE.evdarex_Base_LoggerFileAppender_AppendSwigExplicitBase_LoggerFileAppender(swigCPtr, theMessage); else EvdaRexCorePINVOKE.evdarex_Base_LoggerFileAppender_Append(swigCPtr, theMessage);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Uses this class's delegate types and connect function, replacing the base connection for the
  /// derived native object.
  /// </summary>
  private void SwigDirectorConnect() {
    global::System.IntPtr delegateHandle = new global::System.IntPtr(0);
    if (SwigDerivedClassHasMethod("Append", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateBase_LoggerFileAppender_0(SwigDirectorMethodAppend);
      swigDelegate0dispatcher = new SwigDelegateBase_LoggerFileAppender_0_Dispatcher(SwigDirectorAppend_Dispatcher);
      GCHandle gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      delegateHandle = GCHandle.ToIntPtr(gcHandle);
    }
    EvdaRexCorePINVOKE.evdarex_Base_LoggerFileAppender_director_connect(swigCPtr, swigDelegate0dispatcher, delegateHandle);
  }

  private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    global::System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // Compares against Base_LoggerFileAppender, so a plain Base_LoggerFileAppender reports false
    // and registers no callback. A subclass that overrides Append reports true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(Base_LoggerFileAppender));
    return hasDerivedMethod;
  }

  private void SwigDirectorMethodAppend(string theMessage) {
    Append(theMessage);
  }

  public delegate void SwigDelegateBase_LoggerFileAppender_0(string theMessage);

  public delegate void SwigDelegateBase_LoggerFileAppender_0_Dispatcher(global::System.IntPtr swigDelegateBase_LoggerFileAppender_0_Handle, string theMessage);

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateBase_LoggerFileAppender_0_Dispatcher))]
  private static void SwigDirectorAppend_Dispatcher(global::System.IntPtr swigDelegateBase_LoggerFileAppender_0_Handle, string theMessage) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateBase_LoggerFileAppender_0_Handle);
    SwigDelegateBase_LoggerFileAppender_0 swigDelegateBase_LoggerFileAppender_0 = (SwigDelegateBase_LoggerFileAppender_0)gcHandle.Target;
    swigDelegateBase_LoggerFileAppender_0(theMessage);
  }

  private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(string) };
}

}
