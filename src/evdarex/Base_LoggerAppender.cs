/*
 * Wraps a native logger appender in an abstract managed class so that native code can call back
 * into a managed Append override. Construction creates the native object. SwigDirectorConnect then
 * gives native code a static dispatcher and a weak GCHandle to a per-instance delegate. On a
 * callback the dispatcher resolves that handle and runs Append on the managed object. Disposal
 * deletes the native object only while swigCMemOwn is set and then zeroes the pointer, so repeated
 * Dispose or finalizer runs do nothing. The nested Sentry wraps a separate native object built
 * from a logger and an appender, with the same ownership rules.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

public abstract class Base_LoggerAppender : IDisposable {
  /// <summary>
  /// Native pointer. It becomes IntPtr.Zero after disposal, and that zero is how Dispose recognizes
  /// a repeated call.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. It is cleared before deleting, so
  /// deletion happens at most once.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Held in a field because the GCHandle given to native code is weak. Without this strong
  /// reference the delegate could be collected and the handle's Target would become null.
  /// </summary>
  private SwigDelegateBase_LoggerAppender_0 swigDelegate0;
  /// <summary>
  /// Kept in a field because native code holds a function pointer made from this delegate after
  /// director_connect.
  /// </summary>
  private SwigDelegateBase_LoggerAppender_0_Dispatcher swigDelegate0dispatcher;
  public abstract void Append(string theMessage);

  public Base_LoggerAppender(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(Base_LoggerAppender obj) {
    // Null maps to a zero handle, so passing a null wrapper to a native call passes a null
    // pointer.
    return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  ~Base_LoggerAppender() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locks on the instance so concurrent Dispose calls cannot both see a non-zero pointer and
    // delete twice.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_Base_LoggerAppender_csharp(swigCPtr);
        }
        swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a new native object that this wrapper owns, then connects callbacks. The order matters
  /// because SwigDirectorConnect uses the swigCPtr set by the chained constructor.
  /// </summary>
  protected Base_LoggerAppender() : this(EvdaRexCorePINVOKE.new_evdarex_Base_LoggerAppender_csharp__SWIG_0(), true) {
    SwigDirectorConnect();
  }

  protected Base_LoggerAppender(Base_LoggerAppender theAppender) : this(EvdaRexCorePINVOKE.new_evdarex_Base_LoggerAppender_csharp__SWIG_1(Base_LoggerAppender.getCPtr(theAppender)), true) {
    // A native exception recorded while copying is rethrown here, before any callbacks are
    // connected.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    SwigDirectorConnect();
  }

  private void SwigDirectorConnect() {
    // If no subclass declares Append, this stays zero and a null dispatcher is passed, so native
    // code receives no callback target.
    global::System.IntPtr delegateHandle = new global::System.IntPtr(0);
    if (SwigDerivedClassHasMethod("Append", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateBase_LoggerAppender_0(SwigDirectorMethodAppend);
      swigDelegate0dispatcher = new SwigDelegateBase_LoggerAppender_0_Dispatcher(SwigDirectorAppend_Dispatcher);
      // The weak handle does not keep swigDelegate0 alive; the field does. Native code passes the
      // handle's IntPtr back to the dispatcher.
      GCHandle gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      delegateHandle = GCHandle.ToIntPtr(gcHandle);
    }
    EvdaRexCorePINVOKE.evdarex_Base_LoggerAppender_director_connect(swigCPtr, swigDelegate0dispatcher, delegateHandle);
  }

  private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    // Looks up Append(string) on the runtime type, including non-public instance methods;
    // swigMethodTypes0 selects the string overload.
    global::System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // True only when the method found is declared in a class below Base_LoggerAppender. For
    // example, an override in a subclass gives true, while a method declared on
    // Base_LoggerAppender itself gives false.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(Base_LoggerAppender));
    return hasDerivedMethod;
  }

  private void SwigDirectorMethodAppend(string theMessage) {
    Append(theMessage);
  }

  public delegate void SwigDelegateBase_LoggerAppender_0(string theMessage);

  public delegate void SwigDelegateBase_LoggerAppender_0_Dispatcher(global::System.IntPtr swigDelegateBase_LoggerAppender_0_Handle, string theMessage);

  /// <summary>
  /// The dispatcher is static, so one native function pointer serves every instance. The handle
  /// argument decides which instance's delegate runs.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateBase_LoggerAppender_0_Dispatcher))]
  private static void SwigDirectorAppend_Dispatcher(global::System.IntPtr swigDelegateBase_LoggerAppender_0_Handle, string theMessage) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateBase_LoggerAppender_0_Handle);
    SwigDelegateBase_LoggerAppender_0 swigDelegateBase_LoggerAppender_0 = (SwigDelegateBase_LoggerAppender_0)gcHandle.Target;
    // Runs SwigDirectorMethodAppend, which calls the virtual Append and so reaches the subclass
    // override.
    swigDelegateBase_LoggerAppender_0(theMessage);
  }

  /// <summary>
  /// Parameter list used by the reflection lookup to pick Append(string).
  /// </summary>
  private static global::System.Type[] swigMethodTypes0 = new global::System.Type[] { typeof(string) };

  /// <summary>
  /// Separate owning wrapper around a native object created from a logger and an appender, released
  /// through Dispose or the finalizer.
  /// </summary>
  public class Sentry : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public Sentry(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(Base_LoggerAppender.Sentry obj) {
      return (obj == null) ? new HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
    }

    ~Sentry() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != global::System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_Base_LoggerAppender_csharp_Sentry(swigCPtr);
          }
          swigCPtr = new HandleRef(null, global::System.IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Passes the native pointers of both arguments (a null argument becomes a zero pointer) and
    /// owns the result. A native exception pending after creation is rethrown.
    /// </summary>
    public Sentry(Base_Logger theLogger, Base_LoggerAppender theAppender) : this(EvdaRexCorePINVOKE.new_evdarex_Base_LoggerAppender_csharp_Sentry(Base_Logger.getCPtr(theLogger), Base_LoggerAppender.getCPtr(theAppender)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }
  }

}

}
