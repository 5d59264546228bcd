/*
 * Wraps a native progress-status object behind a HandleRef and forwards value queries,
 * cancellation and observer registration to EvdaRexCorePINVOKE calls. Each public Register or
 * Unregister first updates the native side through a private *Impl method and then changes
 * myObservers, so the managed list keeps every observer registered through this wrapper reachable.
 * The nested abstract Observer and CancellationChecker classes let managed subclasses receive
 * calls from native code. Their constructors connect a delegate for each overridden method, and
 * native calls come back through static dispatchers that turn a GCHandle back into that delegate.
 * Disposing an owning wrapper reports Completed to each listed observer and unregisters it before
 * the native object is deleted.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {
public class Base_ProgressStatus : IDisposable {
  /// <summary>
  /// Native pointer of the wrapped object. Dispose resets it to IntPtr.Zero, and that reset is what
  /// makes a second Dispose do nothing.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object on Dispose. Wrappers built around
  /// pointers passed into observer callbacks use false.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Holds the checker passed to SetCancellationChecker so the managed object stays referenced
  /// while it is installed natively. RemoveCancellationChecker sets it back to null.
  /// </summary>
  private evdarex.Base_ProgressStatus.CancellationChecker myCancellationChecker;
  /// <summary>
  /// Observers added through any Register overload, kept so Dispose can notify and unregister them.
  /// Registering the same observer twice adds it twice.
  /// </summary>
  private System.Collections.Generic.List<evdarex.Base_ProgressStatus.Observer> myObservers = new System.Collections.Generic.List<evdarex.Base_ProgressStatus.Observer>();

  /// <summary>
  /// Adopts an existing native pointer, and cMemoryOwn decides whether Dispose deletes it. The
  /// HandleRef keeps this wrapper alive for the duration of each native call that uses it.
  /// </summary>
  public Base_ProgressStatus(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a HandleRef holding IntPtr.Zero, so native calls receive a null pointer
  /// instead of the wrapper throwing.
  /// </summary>
  public static System.Runtime.InteropServices.HandleRef getCPtr(Base_ProgressStatus obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer runs the same cleanup as Dispose, with disposing set to false.
  /// </summary>
  ~Base_ProgressStatus() {
    Dispose(false);
  }


  public void Dispose() {
    Dispose(true);
    // The native object is already released at this point, so finalization is no longer needed.
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// lock(this) and the zero-handle check together let the native object be released at most once,
  /// even when calls repeat or overlap. Only an owning wrapper notifies observers and deletes; a
  /// non-owning one just drops its pointer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          {
            if(myObservers.Count > 0) { // Notify attached observers about progress status destruction
                   // The loop runs over a copy because Unregister removes each observer from
                   // myObservers, which would break an enumerator over the live list.
                   System.Collections.Generic.List<evdarex.Base_ProgressStatus.Observer> observersCopy = new System.Collections.Generic.List<evdarex.Base_ProgressStatus.Observer>(myObservers);
                   foreach(evdarex.Base_ProgressStatus.Observer observer in observersCopy) {
                        // Each observer gets Completed with this wrapper and is then unregistered
                        // natively and from the list, while swigCPtr still points at the native
                        // object that is deleted below.
                        observer.Completed(this);
                        Unregister(observer);
                   }
            }
          }
          // The flag is cleared before the delete call, so it never claims a native object that is
          // already being deleted.
          swigCMemOwn = false;
          evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_ProgressStatus(swigCPtr);
        }
        // With the pointer reset to zero, any later Dispose skips all cleanup.
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
    }
  }

  private void AddObserver(Observer theObserver)
  {
     myObservers.Add(theObserver);
  }

  /// <summary>
  /// List.Remove drops only the first matching entry and does nothing when the observer is absent.
  /// </summary>
  private void RemoveObserver(Observer theObserver)
  {
     myObservers.Remove(theObserver);
  }

  /// <summary>
  /// Registers natively first, passing both thresholds straight through. If RegisterImpl throws a
  /// pending native exception, the observer is not added to myObservers.
  /// </summary>
  public void Register(Observer theObserver, float theValueThreshold, uint theTimeThreshold)
  {
     this.RegisterImpl(theObserver, theValueThreshold, theTimeThreshold);
     this.AddObserver(theObserver);
  }

  /// <summary>
  /// Creates a new native object owned by this wrapper.
  /// </summary>
  public Base_ProgressStatus() : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_ProgressStatus__SWIG_0(), true) {
}

  /// <summary>
  /// The native side builds a new object from theOther's pointer. Any native error recorded during
  /// that call is rethrown once the wrapper is constructed.
  /// </summary>
  public Base_ProgressStatus(Base_ProgressStatus theOther) : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_ProgressStatus__SWIG_1(evdarex.Base_ProgressStatus.getCPtr(theOther)), true) {
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Reads the current value from the native object. MinValue and MaxValue return the native bounds
  /// and need no instance.
  /// </summary>
  public float Value() {
    float ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Value(swigCPtr);
    return ret;
  }

  public static float MinValue() {
    float ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_MinValue();
    return ret;
  }

  public static float MaxValue() {
    float ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_MaxValue();
    return ret;
  }

  /// <summary>
  /// The three RegisterImpl overloads map to separate native entry points, chosen by which
  /// thresholds the caller supplies. Each rethrows any pending native exception.
  /// </summary>
  private void RegisterImpl(evdarex.Base_ProgressStatus.Observer theObserver, float theValueThreshold, uint theTimeThreshold) {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_RegisterImpl__SWIG_0(swigCPtr, evdarex.Base_ProgressStatus.Observer.getCPtr(theObserver), theValueThreshold, theTimeThreshold);
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void RegisterImpl(evdarex.Base_ProgressStatus.Observer theObserver, float theValueThreshold) {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_RegisterImpl__SWIG_1(swigCPtr, evdarex.Base_ProgressStatus.Observer.getCPtr(theObserver), theValueThreshold);
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void RegisterImpl(evdarex.Base_ProgressStatus.Observer theObserver) {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_RegisterImpl__SWIG_2(swigCPtr, evdarex.Base_ProgressStatus.Observer.getCPtr(theObserver));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
}

  /// <summary>
  /// Rethrows a pending native exception, which stops Unregister before it removes the observer
  /// from myObservers.
  /// </summary>
  private void UnregisterImpl(evdarex.Base_ProgressStatus.Observer theObserver) {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_UnregisterImpl(swigCPtr, evdarex.Base_ProgressStatus.Observer.getCPtr(theObserver));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// This call is forwarded with no pending-exception check.
  /// </summary>
  public void SetObserversNotifyingThread() {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_SetObserversNotifyingThread(swigCPtr);
  }

  /// <summary>
  /// SetCancellationChecker calls this first, so if it throws, myCancellationChecker keeps the
  /// checker it held before.
  /// </summary>
  private void SetCancellationCheckerImpl(Base_ProgressStatus.CancellationChecker theChecker) {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_SetCancellationCheckerImpl(swigCPtr, evdarex.Base_ProgressStatus.CancellationChecker.getCPtr(theChecker));
    if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  private void RemoveCancellationCheckerImpl() {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_RemoveCancellationCheckerImpl(swigCPtr);
  }

  /// <summary>
  /// Cancel and WasCanceled only forward to native code; WasCanceled returns the native flag.
  /// </summary>
  public void Cancel() {
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Cancel(swigCPtr);
  }

  public bool WasCanceled() {
    bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_WasCanceled(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Uses the same order as the three-argument overload: native registration first, then the
  /// managed list.
  /// </summary>
  public void Register(Observer theObserver, float theValueThreshold) {
    this.RegisterImpl(theObserver, theValueThreshold);
    this.AddObserver(theObserver);
  }

  public void Register(Observer theObserver) {
    this.RegisterImpl(theObserver);
    this.AddObserver(theObserver);
  }

  /// <summary>
  /// If the native call throws, the observer stays in myObservers.
  /// </summary>
  public void Unregister(Observer theObserver) {
     this.UnregisterImpl(theObserver);
     this.RemoveObserver(theObserver);
  }

  /// <summary>
  /// The checker is installed natively and only then stored, so the managed reference matches what
  /// the native side accepted.
  /// </summary>
  public void SetCancellationChecker(Base_ProgressStatus.CancellationChecker theChecker)
  {
     this.SetCancellationCheckerImpl(theChecker);
     this.myCancellationChecker = theChecker;
  }

  /// <summary>
  /// Clears the native checker first, then drops the managed reference that kept it alive.
  /// </summary>
  public void RemoveCancellationChecker() {
     this.RemoveCancellationCheckerImpl();
     this.myCancellationChecker = null;
  }


  

  

  /// <summary>
  /// Managed base for progress observers. A subclass implements ChangedValue and Completed and may
  /// override Canceled, and native code reaches those methods through the delegates wired up in
  /// SwigDirectorConnect.
  /// </summary>
  public abstract class Observer : IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;

    /// <summary>
    /// Wraps an existing native observer without connecting callbacks, unlike the parameterless and
    /// copy constructors.
    /// </summary>
    public Observer(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    public static System.Runtime.InteropServices.HandleRef getCPtr(Observer obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Observer() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Deletes the native observer only when this wrapper owns it, and the lock and zero check stop
    /// a second delete.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_ProgressStatus_Observer_csharp(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates an owned native observer, then connects callbacks for whichever methods the runtime
    /// type overrides.
    /// </summary>
    public Observer() : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_ProgressStatus_Observer_csharp__SWIG_0(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// A pending native exception from the copy is thrown before any callbacks are connected.
    /// </summary>
    public Observer(Base_ProgressStatus.Observer theOther) : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_ProgressStatus_Observer_csharp__SWIG_1(evdarex.Base_ProgressStatus.Observer.getCPtr(theOther)), true) {
      if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
      SwigDirectorConnect();
    }

    /// <summary>
    /// The argument is a non-owning wrapper around the native status, so disposing it inside an
    /// override does not delete the status.
    /// </summary>
    public abstract void ChangedValue(Base_ProgressStatus theStatus);

    public abstract void Completed(Base_ProgressStatus theStatus);

    /// <summary>
    /// If the runtime type declares its own Canceled, this code is reached from a base call, so the
    /// explicit native base version runs instead of being dispatched back into the override.
    /// Otherwise the normal native entry point is used.
    /// </summary>
    public virtual void Canceled(Base_ProgressStatus theStatus) {
      if (SwigDerivedClassHasMethod("Canceled", swigMethodTypes2)) evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_CanceledSwigExplicitObserver(swigCPtr, evdarex.Base_ProgressStatus.getCPtr(theStatus)); else evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_Canceled(swigCPtr, evdarex.Base_ProgressStatus.getCPtr(theStatus));
      if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// The notifying-thread setters forward to the native observer. CanBeNotifiedFromThisThread
    /// returns the native answer for the calling thread.
    /// </summary>
    public void SetNotifyingThread() {
      evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_SetNotifyingThread__SWIG_0(swigCPtr);
    }

    public void SetNotifyingThread(Base_ProgressStatus.Observer theOther) {
      evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_SetNotifyingThread__SWIG_1(swigCPtr, evdarex.Base_ProgressStatus.Observer.getCPtr(theOther));
      if (evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw evdarex.EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    public void SetAllNotifyingThreads() {
      evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_SetAllNotifyingThreads(swigCPtr);
    }

    public bool CanBeNotifiedFromThisThread() {
      bool ret = evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_CanBeNotifiedFromThisThread(swigCPtr);
      return ret;
    }

  /// <summary>
  /// For each of ChangedValue, Completed and Canceled that the runtime type overrides, this creates
  /// an instance delegate and a static dispatcher, then passes the dispatcher and a GCHandle to the
  /// delegate. Methods that are not overridden pass a null dispatcher and a zero handle.
  /// </summary>
  private void SwigDirectorConnect() {
    IntPtr swigDelegate0Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("ChangedValue", swigMethodTypes0)) {
        this.swigDelegate0 = new SwigDelegateObserver_0(SwigDirectorMethodChangedValue);
        this.swigDelegate0dispatcher = new SwigDelegateObserver_0_Dispatcher(SwigDirectorChangedValue_Dispatcher);
        // A weak handle does not keep the delegate alive; the swigDelegate0 field does, for as
        // long as this observer is reachable.
        GCHandle gcHandle = GCHandle.Alloc(this.swigDelegate0, GCHandleType.Weak);
        swigDelegate0Handle = GCHandle.ToIntPtr(gcHandle);
    }
    IntPtr swigDelegate1Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Completed", swigMethodTypes1)) {
        this.swigDelegate1 = new SwigDelegateObserver_1(SwigDirectorMethodCompleted);
        this.swigDelegate1dispatcher = new SwigDelegateObserver_1_Dispatcher(SwigDirectorCompleted_Dispatcher); 
        GCHandle gcHandle = GCHandle.Alloc(this.swigDelegate1, GCHandleType.Weak);
        swigDelegate1Handle = GCHandle.ToIntPtr(gcHandle);
    }
    IntPtr swigDelegate2Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Canceled", swigMethodTypes2)) {
        this.swigDelegate2 = new SwigDelegateObserver_2(SwigDirectorMethodCanceled);
        this.swigDelegate2dispatcher = new SwigDelegateObserver_2_Dispatcher(SwigDirectorCanceled_Dispatcher);
        GCHandle gcHandle = GCHandle.Alloc(this.swigDelegate2, GCHandleType.Weak);
        swigDelegate2Handle = GCHandle.ToIntPtr(gcHandle);
    }

    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_Observer_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle, swigDelegate1dispatcher, swigDelegate1Handle, swigDelegate2dispatcher, swigDelegate2Handle);
  }

  /// <summary>
  /// Finds the method with the given parameter types on the runtime type and checks whether its
  /// declaring type derives from Observer. For example, a subclass overriding ChangedValue gives
  /// that subclass and true, while an inherited Canceled gives Observer and false.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(evdarex.Base_ProgressStatus.Observer));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Wraps the raw status pointer without ownership before calling the override.
  /// </summary>
  private void SwigDirectorMethodChangedValue(IntPtr theStatus) {
    ChangedValue(new evdarex.Base_ProgressStatus(theStatus, false));
  }

  /// <summary>
  /// Static entry point called from native code. It resolves the handle to the delegate stored in
  /// swigDelegate0 and invokes it, which reaches this observer's ChangedValue.
  /// </summary>
  [evdarex.EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateObserver_0_Dispatcher))]
  private static void SwigDirectorChangedValue_Dispatcher(IntPtr swigDelegateObserver_0_Handle, IntPtr theStatus) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateObserver_0_Handle);
    SwigDelegateObserver_0 theDelegateTarget = (SwigDelegateObserver_0)gcHandle.Target;
    theDelegateTarget(theStatus);
  }

  private void SwigDirectorMethodCompleted(IntPtr theStatus) {
    Completed(new evdarex.Base_ProgressStatus(theStatus, false));
  }

  /// <summary>
  /// Follows the same path as the ChangedValue dispatcher, but reaches Completed through
  /// swigDelegate1.
  /// </summary>
  [evdarex.EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateObserver_1_Dispatcher))]
  private static void SwigDirectorCompleted_Dispatcher(IntPtr swigDelegateObserver_1_Handle, IntPtr theStatus) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateObserver_1_Handle);
    SwigDelegateObserver_1 theDelegateTarget = (SwigDelegateObserver_1)gcHandle.Target;
    theDelegateTarget(theStatus);
  }

  private void SwigDirectorMethodCanceled(IntPtr theStatus) {
    Canceled(new evdarex.Base_ProgressStatus(theStatus, false));
  }

  /// <summary>
  /// Follows the same path, but reaches Canceled through swigDelegate2.
  /// </summary>
  [evdarex.EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateObserver_2_Dispatcher))]
  private static void SwigDirectorCanceled_Dispatcher(IntPtr swigDelegateObserver_2_Handle, IntPtr theStatus) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateObserver_2_Handle);
    SwigDelegateObserver_2 theDelegateTarget = (SwigDelegateObserver_2)gcHandle.Target;
    theDelegateTarget(theStatus);
  }

  /// <summary>
  /// Parameter lists used by SwigDerivedClassHasMethod; each of the three callbacks takes a single
  /// Base_ProgressStatus.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{ typeof(evdarex.Base_ProgressStatus) };
  private static Type[] swigMethodTypes1 = new Type[]{ typeof(evdarex.Base_ProgressStatus) };
  private static Type[] swigMethodTypes2 = new Type[]{ typeof(evdarex.Base_ProgressStatus) };
  /// <summary>
  /// These fields keep the delegates and dispatchers reachable while native code holds their
  /// pointers.
  /// </summary>
  private SwigDelegateObserver_0 swigDelegate0;
  private SwigDelegateObserver_1 swigDelegate1;
  private SwigDelegateObserver_2 swigDelegate2;
  private SwigDelegateObserver_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateObserver_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateObserver_2_Dispatcher swigDelegate2dispatcher;
  /// <summary>
  /// Each callback has a pair of delegate types: one bound to the instance method that takes the
  /// status pointer, and a dispatcher type that also takes the GCHandle pointer.
  /// </summary>
  public delegate void SwigDelegateObserver_0(IntPtr theStatus);
  public delegate void SwigDelegateObserver_0_Dispatcher(IntPtr swigDelegateObserver_0_Handle, IntPtr theStatus);
  public delegate void SwigDelegateObserver_1(IntPtr theStatus);
  public delegate void SwigDelegateObserver_1_Dispatcher(IntPtr swigDelegateObserver_1_Handle, IntPtr theStatus);
  public delegate void SwigDelegateObserver_2(IntPtr theStatus);
  public delegate void SwigDelegateObserver_2_Dispatcher(IntPtr swigDelegateObserver_2_Handle, IntPtr theStatus);
}

  /// <summary>
  /// Managed base for a cancellation check. A subclass implements Apply, and native code calls it
  /// through the same delegate and GCHandle wiring that Observer uses.
  /// </summary>
  public abstract class CancellationChecker : IDisposable {
    private System.Runtime.InteropServices.HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public CancellationChecker(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
    }

    public static System.Runtime.InteropServices.HandleRef getCPtr(Base_ProgressStatus.CancellationChecker obj) {
      return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CancellationChecker() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            evdarex.EvdaRexCorePINVOKE.delete_evdarex_Base_ProgressStatus_CancellationChecker_csharp(swigCPtr);
          }
          swigCPtr = new System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Only this constructor connects Apply; the constructor that adopts a pointer leaves it
    /// unconnected.
    /// </summary>
    public CancellationChecker() : this(evdarex.EvdaRexCorePINVOKE.new_evdarex_Base_ProgressStatus_CancellationChecker_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// The result goes back to native code through SwigDirectorApply_Dispatcher.
    /// </summary>
    public abstract bool Apply();

    /// <summary>
    /// Apply is abstract, so any instantiated subclass declares it and the check passes. A weak
    /// handle to swigDelegate0 is then passed together with the static dispatcher.
    /// </summary>
    private void SwigDirectorConnect() {
    IntPtr swigDelegate0Handle = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        this.swigDelegate0 = new SwigDelegateCancellationChecker_0(SwigDirectorMethodApply);
        this.swigDelegate0dispatcher = new SwigDelegateCancellationChecker_0_Dispatcher(SwigDirectorApply_Dispatcher); 
        GCHandle gcHandle = GCHandle.Alloc(this.swigDelegate0, GCHandleType.Weak);
        swigDelegate0Handle = GCHandle.ToIntPtr(gcHandle);
    }
    evdarex.EvdaRexCorePINVOKE.evdarex_Base_ProgressStatus_CancellationChecker_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(evdarex.Base_ProgressStatus.CancellationChecker));
    return hasDerivedMethod;
  }

  private bool SwigDirectorMethodApply() {
    return Apply();
  }

  /// <summary>
  /// Resolves the handle to the delegate and returns the override's answer to native code.
  /// </summary>
  [evdarex.EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCancellationChecker_0_Dispatcher))]
  private static bool SwigDirectorApply_Dispatcher(IntPtr swigDelegateCancellationChecker_0_Handle) {
    GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateCancellationChecker_0_Handle);
    SwigDelegateCancellationChecker_0 theDelegateTarget = (SwigDelegateCancellationChecker_0)gcHandle.Target;
    return theDelegateTarget();
  }

  /// <summary>
  /// The list is empty because Apply takes no parameters.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[]{  };
  private SwigDelegateCancellationChecker_0 swigDelegate0;
  private SwigDelegateCancellationChecker_0_Dispatcher swigDelegate0dispatcher;
  public delegate bool SwigDelegateCancellationChecker_0();
  public delegate bool SwigDelegateCancellationChecker_0_Dispatcher(IntPtr swigDelegateCancellationChecker_0_Handle);
}

}
}
