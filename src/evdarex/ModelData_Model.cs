/*
 * Wraps a native model, and the visitor and iterator types nested in it, in managed classes that
 * each hold a raw pointer and an ownership flag. Each method passes that pointer through
 * EvdaRexCorePINVOKE. Calls that can fail in native code then rethrow any exception the native
 * side left pending. A C# visitor subclass is connected to native code when it is constructed:
 * each overridden method gets a delegate, a weak GCHandle to that delegate and a static
 * dispatcher, and native traversal calls back into the override through them. A wrapper created
 * with ownership deletes its native object once, on Dispose or in the finalizer, whichever runs
 * first.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {
/// <summary>
/// Managed handle to one native model. Every member passes swigCPtr to a native entry point, so
/// after Dispose the pointer is zero and any later call hands native code a null pointer.
/// </summary>
public class ModelData_Model : IDisposable {
  /// <summary>
  /// HandleRef ties the native pointer to this wrapper, so the wrapper cannot be collected while a
  /// P/Invoke call that received the pointer is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Dispose resets it to false before
  /// deleting, so the delete runs at most once however many times Dispose or the finalizer runs.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Adopts an existing native pointer. Pass cMemoryOwn false when another owner frees the object;
  /// otherwise this wrapper deletes it on Dispose or finalization.
  /// </summary>
  public ModelData_Model(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns the handle to pass into native calls. A null wrapper maps to a zero pointer instead of
  /// throwing, so a null argument reaches native code as a null pointer.
  /// </summary>
  public static HandleRef getCPtr(ModelData_Model obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path for a wrapper that was never disposed. It still deletes an owned native object,
  /// but on the finalizer thread and at a time the garbage collector chooses.
  /// </summary>
  ~ModelData_Model() {
    Dispose(false);
  }

  /// <summary>
  /// Deterministic release. Suppressing finalization afterwards skips a second pass through
  /// Dispose(false), which would find a zero pointer and do nothing anyway.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Shared by Dispose and the finalizer. The lock serializes them, and the zero-pointer test makes
  /// repeated calls harmless. Example: calling Dispose() twice deletes once, because the first call
  /// clears both the flag and the pointer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Cleared before the delete call, so a re-entrant or concurrent Dispose that gets past
          // the pointer test cannot delete the same native object a second time.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model(swigCPtr);
        }
        // The pointer is zeroed even when the object was not owned, so this wrapper never passes a
        // stale pointer to later calls.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a new native model with the given name and owns it. The pending-exception check turns
  /// a native failure during construction into a managed exception thrown from this constructor.
  /// </summary>
  public ModelData_Model(Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model__SWIG_0(Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates an unnamed native model owned by this wrapper. This overload does not check for a
  /// pending native exception.
  /// </summary>
  public ModelData_Model() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model__SWIG_1(), true) {
  }

  /// <summary>
  /// Forwards both models and the progress object to native code, then rethrows any pending native
  /// exception. A null theSrcModel or theProgressStatus is passed as a zero pointer by the getCPtr
  /// helpers.
  /// </summary>
  public void Merge(ModelData_Model theSrcModel, Base_ProgressStatus theProgressStatus) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_Merge__SWIG_0(swigCPtr, ModelData_Model.getCPtr(theSrcModel), Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Same as the overload above but without a progress object. It uses a separate native entry
  /// point rather than passing a zero status pointer.
  /// </summary>
  public void Merge(ModelData_Model theSrcModel) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_Merge__SWIG_1(swigCPtr, ModelData_Model.getCPtr(theSrcModel));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Passes the name to native code. Any exception the native side recorded is rethrown here after
  /// the call returns.
  /// </summary>
  public void SetName(Base_UTF16String theName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_SetName(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The result is wrapped with ownership, so the returned Base_UTF16String deletes the native
  /// object it points to when disposed or finalized.
  /// </summary>
  public Base_UTF16String Name() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Name(swigCPtr);
    return new Base_UTF16String(cPtr, true);
  }

  /// <summary>
  /// theToAppend and the progress object go straight to native code. The bool result is returned
  /// only if no native exception is pending, so a thrown exception means no result is produced.
  /// </summary>
  public bool Open(Base_UTF16String theFileName, bool theToAppend, Base_ProgressStatus theProgressStatus) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Open__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theFileName), theToAppend, Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Same as the three-argument form without progress reporting. It calls its own native entry
  /// point.
  /// </summary>
  public bool Open(Base_UTF16String theFileName, bool theToAppend) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Open__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theFileName), theToAppend);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Takes only the file name and calls a third native entry point. The pending-exception check is
  /// the same as in the other overloads.
  /// </summary>
  public bool Open(Base_UTF16String theFileName) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Open__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theFileName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Saves with a progress object but no writer parameters, through its own native entry point.
  /// Compare Save(Base_UTF16String), which builds default ModelData_WriterParameters instead.
  /// </summary>
  public bool Save(Base_UTF16String theFileName, Base_ProgressStatus theProgressStatus) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Save__SWIG_0(swigCPtr, Base_UTF16String.getCPtr(theFileName), Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Full form. The writer parameters and the progress object are passed as pointers, and a null
  /// for either becomes a zero pointer.
  /// </summary>
  public bool Save(Base_UTF16String theFileName, ModelData_WriterParameters theParameters, Base_ProgressStatus theProgressStatus) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Save__SWIG_1(swigCPtr, Base_UTF16String.getCPtr(theFileName), ModelData_WriterParameters.getCPtr(theParameters), Base_ProgressStatus.getCPtr(theProgressStatus));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Writer-parameter form without progress. Save(Base_UTF16String), near the end of the class,
  /// delegates here.
  /// </summary>
  public bool Save(Base_UTF16String theFileName, ModelData_WriterParameters theParameters) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Save__SWIG_2(swigCPtr, Base_UTF16String.getCPtr(theFileName), ModelData_WriterParameters.getCPtr(theParameters));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Forwards directly. Unlike the calls above, it does not check for a pending native exception
  /// afterwards.
  /// </summary>
  public void Clear() {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_Clear(swigCPtr);
  }

  /// <summary>
  /// Returns the native answer unchanged. No pending-exception check follows.
  /// </summary>
  public bool IsEmpty() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_IsEmpty(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Forwards only the model pointer. No exception check follows.
  /// </summary>
  public void AssignUuids() {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_AssignUuids(swigCPtr);
  }

  /// <summary>
  /// Returns a new owning wrapper for the pointer the native call gives back, or null when that
  /// pointer is zero, so callers need to test the result.
  /// </summary>
  public ModelData_SceneGraphElement AddRoot(ModelData_SceneGraphElement theElement) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Model_AddRoot(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_SceneGraphElement(cPtr, true);
  }

  /// <summary>
  /// Passes the element pointer to native code and returns its bool result directly, without an
  /// exception check.
  /// </summary>
  public bool RemoveRoot(ModelData_SceneGraphElement theElement) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_RemoveRoot(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
    return ret;
  }

  /// <summary>
  /// The count comes back from native code as an unsigned 32-bit value.
  /// </summary>
  public uint NumberOfRoots() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_NumberOfRoots(swigCPtr);
    return ret;
  }

  /// <summary>
  /// A native exception raised while setting the drawing surfaces here as a managed exception.
  /// </summary>
  public void SetDrawing(ModelData_Drawing theDrawing) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_SetDrawing(swigCPtr, ModelData_Drawing.getCPtr(theDrawing));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned pointer is wrapped with ownership without a zero test, so this method always
  /// returns a non-null wrapper.
  /// </summary>
  public ModelData_Drawing Drawing() {
    ModelData_Drawing ret = new ModelData_Drawing(EvdaRexCorePINVOKE.evdarex_ModelData_Model_Drawing(swigCPtr), true);
    return ret;
  }

  /// <summary>
  /// Forwards the layer pointer. No exception check follows.
  /// </summary>
  public void AddLayer(ModelData_Layer theLayer) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_AddLayer(swigCPtr, ModelData_Layer.getCPtr(theLayer));
  }

  /// <summary>
  /// Hands the layer visitor's pointer to native code, which can call the visitor's Apply through
  /// the dispatcher registered when the visitor was constructed. An exception left pending during
  /// that traversal is rethrown afterwards.
  /// </summary>
  public void Accept(ModelData_Model.LayerVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_Accept(swigCPtr, ModelData_Model.LayerVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Forwards the table pointer. No exception check follows.
  /// </summary>
  public void AddProperties(ModelData_PropertyTable theProperties) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Model_AddProperties(swigCPtr, ModelData_PropertyTable.getCPtr(theProperties));
  }

  /// <summary>
  /// Null when native code returns a zero pointer; otherwise an owning wrapper.
  /// </summary>
  public ModelData_PropertyTable Properties() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Model_Properties(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PropertyTable(cPtr, true);
  }

  /// <summary>
  /// Unlike the layer overload, this traversal runs in managed code: an ElementIterator over the
  /// model yields elements one at a time, and each element's Accept receives the visitor. The
  /// normal GCHandle keeps this model reachable until the loop ends, because after the iterator is
  /// built the loop no longer refers to this.
  /// </summary>
  public void Accept(ModelData_Model.ElementVisitor theVisitor) {
    GCHandle aModelHandle = GCHandle.Alloc(this);
    ModelData_Model.ElementIterator anIterator = new ModelData_Model.ElementIterator(this);
    // The loop ends as soon as HasNext is false, so for a model with nothing to iterate the
    // visitor is never called.
    while (anIterator.HasNext()) {
      anIterator.Next().Accept(theVisitor);
    }
    // Freeing the handle lets the model be collected again once no other references remain.
    aModelHandle.Free();
  }

  /// <summary>
  /// Builds a default ModelData_WriterParameters and delegates to the two-argument Save, so the
  /// result and any exception come from that overload.
  /// </summary>
  public bool Save(Base_UTF16String theFileName) {
    ModelData_WriterParameters aParameters = new ModelData_WriterParameters();
    return Save(theFileName, aParameters);
  }

  /// <summary>
  /// Base for C# visitors over scene-graph elements. A subclass implements the five abstract
  /// methods, and the parameterless constructor registers callbacks for them with the native
  /// visitor, so native traversal reaches the overrides.
  /// </summary>
  public abstract class ElementVisitor : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;
    /// <summary>
    /// Strong references to the per-method delegates. The GCHandles passed to native code are weak,
    /// so these fields are what keep each delegate alive for as long as the visitor lives.
    /// </summary>
    private SwigDelegateElementVisitor_0 swigDelegate0;
    private SwigDelegateElementVisitor_1 swigDelegate1;
    private SwigDelegateElementVisitor_2 swigDelegate2;
    private SwigDelegateElementVisitor_3 swigDelegate3;
    private SwigDelegateElementVisitor_4 swigDelegate4;
    /// <summary>
    /// Static dispatcher delegates handed to native code with the handles. Storing them here keeps
    /// the marshaled function pointers valid while the visitor exists.
    /// </summary>
    private SwigDelegateElementVisitor_0_Dispatcher swigDelegate0dispatcher;
    private SwigDelegateElementVisitor_1_Dispatcher swigDelegate1dispatcher;
    private SwigDelegateElementVisitor_2_Dispatcher swigDelegate2dispatcher;
    private SwigDelegateElementVisitor_3_Dispatcher swigDelegate3dispatcher;
    private SwigDelegateElementVisitor_4_Dispatcher swigDelegate4dispatcher;

    /// <summary>
    /// Each abstract method has a pair of delegate types: one that takes the raw native element
    /// pointer, and a dispatcher that takes the GCHandle pointer as well.
    /// </summary>
    public abstract void Apply(ModelData_Part thePart);
    public delegate void SwigDelegateElementVisitor_0(IntPtr thePart);
    public delegate void SwigDelegateElementVisitor_0_Dispatcher(IntPtr swigDelegateElementVisitor_0_Handle, IntPtr thePart);
    /// <summary>
    /// The bool returned by an override travels back to native code unchanged through the
    /// dispatcher.
    /// </summary>
    public abstract bool VisitEnter(ModelData_Assembly theAssembly);
    public delegate bool SwigDelegateElementVisitor_1(IntPtr theAssembly);
    public delegate bool SwigDelegateElementVisitor_1_Dispatcher(IntPtr swigDelegateElementVisitor_1_Handle, IntPtr theAssembly);
    public abstract void VisitLeave(ModelData_Assembly theAssembly);
    public delegate void SwigDelegateElementVisitor_2(IntPtr theAssembly);
    public delegate void SwigDelegateElementVisitor_2_Dispatcher(IntPtr swigDelegateElementVisitor_2_Handle, IntPtr theAssembly);
    public abstract bool VisitEnter(ModelData_Instance theInstance);
    public delegate bool SwigDelegateElementVisitor_3(IntPtr theInstance);
    public delegate bool SwigDelegateElementVisitor_3_Dispatcher(IntPtr swigDelegateElementVisitor_3_Handle, IntPtr theInstance);
    public abstract void VisitLeave(ModelData_Instance theInstance);
    public delegate void SwigDelegateElementVisitor_4(IntPtr theInstance);
    public delegate void SwigDelegateElementVisitor_4_Dispatcher(IntPtr swigDelegateElementVisitor_4_Handle, IntPtr theInstance);

    /// <summary>
    /// Wraps an existing native visitor without connecting any callbacks. Only the parameterless
    /// constructor connects overrides.
    /// </summary>
    public ElementVisitor(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// A null visitor becomes a zero pointer, the same as for the model.
    /// </summary>
    public static HandleRef getCPtr(ModelData_Model.ElementVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ElementVisitor() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Same once-only delete as the model's Dispose, but through the visitor's native destructor.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model_ElementVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates a native visitor owned by this wrapper and then connects overrides. The native
    /// object must exist first, because SwigDirectorConnect passes swigCPtr.
    /// </summary>
    public ElementVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_ElementVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// For each of the five methods that the runtime type overrides, builds the instance delegate,
    /// the static dispatcher and a weak GCHandle to the delegate. A method that is not overridden
    /// leaves a zero handle and a null dispatcher. All ten values go to native code in one call, in
    /// a fixed order: Apply, VisitEnter(assembly), VisitLeave(assembly), VisitEnter(instance),
    /// VisitLeave(instance).
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr ptrApply = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateElementVisitor_0(this.SwigDirectorMethodApply);
        swigDelegate0dispatcher = new SwigDelegateElementVisitor_0_Dispatcher(SwigDirectorApply_Dispatcher);
        // The handle is weak, so by itself it does not keep the delegate alive; the swigDelegate0
        // field does.
        GCHandle swigDelegate0GCHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        // This integer form of the handle is what native code passes back as the dispatcher's
        // first argument.
        ptrApply = GCHandle.ToIntPtr(swigDelegate0GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_0 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateElementVisitor_1(this.SwigDirectorMethodVisitEnter__SWIG_0);
        swigDelegate1dispatcher = new SwigDelegateElementVisitor_1_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
        GCHandle swigDelegate1GCHandle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        ptrVisitEnter__SWIG_0 = GCHandle.ToIntPtr(swigDelegate1GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_0 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2)) {
        swigDelegate2 = new SwigDelegateElementVisitor_2(this.SwigDirectorMethodVisitLeave__SWIG_0);
        swigDelegate2dispatcher = new SwigDelegateElementVisitor_2_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
        GCHandle swigDelegate2GCHandle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
        ptrVisitLeave__SWIG_0 = GCHandle.ToIntPtr(swigDelegate2GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_1 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) {
        swigDelegate3 = new SwigDelegateElementVisitor_3(this.SwigDirectorMethodVisitEnter__SWIG_1);
        swigDelegate3dispatcher = new SwigDelegateElementVisitor_3_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
        GCHandle swigDelegate3GCHandle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
        ptrVisitEnter__SWIG_1 = GCHandle.ToIntPtr(swigDelegate3GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_1 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4)) {
        swigDelegate4 = new SwigDelegateElementVisitor_4(this.SwigDirectorMethodVisitLeave__SWIG_1);
        swigDelegate4dispatcher = new SwigDelegateElementVisitor_4_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
        GCHandle swigDelegate4GCHandle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
        ptrVisitLeave__SWIG_1 = GCHandle.ToIntPtr(swigDelegate4GCHandle);
      }
  
      // The argument order must match the native connect function: each dispatcher comes before
      // its handle, and the pairs follow the method order used above.
      EvdaRexCorePINVOKE.evdarex_ModelData_Model_ElementVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, ptrApply, swigDelegate1dispatcher, ptrVisitEnter__SWIG_0, swigDelegate2dispatcher, ptrVisitLeave__SWIG_0, swigDelegate3dispatcher, ptrVisitEnter__SWIG_1, swigDelegate4dispatcher, ptrVisitLeave__SWIG_1);
    }

    /// <summary>
    /// Looks up the method on the runtime type by exact parameter types, which tells the two
    /// VisitEnter overloads apart. The method counts as overridden when its declaring type is a
    /// subclass of ElementVisitor. Example: for class MyVisitor : ElementVisitor overriding Apply,
    /// DeclaringType is MyVisitor, so this returns true.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Model.ElementVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Instance target of swigDelegate0. It turns the raw part pointer into an owning wrapper, or
    /// null for zero, and calls the Apply override.
    /// </summary>
    private void SwigDirectorMethodApply(IntPtr thePart) {
      Apply((thePart == IntPtr.Zero) ? null : new ModelData_Part(thePart, true));
    }

    /// <summary>
    /// Static entry point that native code calls. It recovers the delegate from the GCHandle
    /// pointer and invokes it, which reaches this visitor's SwigDirectorMethodApply. Being static,
    /// it needs no instance of its own; the attribute names the delegate type it is marshaled as.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateElementVisitor_0_Dispatcher))]
    private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateElementVisitor_0_Handle, IntPtr thePart) {
      // FromIntPtr expects the value that GCHandle.ToIntPtr produced in SwigDirectorConnect.
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateElementVisitor_0_Handle);
      SwigDelegateElementVisitor_0 d = (SwigDelegateElementVisitor_0)gch.Target;
      d(thePart);
    }

    /// <summary>
    /// Bridges a native assembly pointer to VisitEnter(ModelData_Assembly). The override's bool is
    /// returned to the dispatcher.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_0(IntPtr theAssembly) {
      return VisitEnter((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
    }

    /// <summary>
    /// Same recovery as the Apply dispatcher, returning the bool to native code.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateElementVisitor_1_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(IntPtr swigDelegateElementVisitor_1_Handle, IntPtr theAssembly) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateElementVisitor_1_Handle);
      SwigDelegateElementVisitor_1 d = (SwigDelegateElementVisitor_1)gch.Target;
      return d(theAssembly);
    }

    /// <summary>
    /// Bridges a native assembly pointer to VisitLeave(ModelData_Assembly); a zero pointer arrives
    /// as null.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_0(IntPtr theAssembly) {
      VisitLeave((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
    }

    /// <summary>
    /// Dispatcher for delegate number 2, the assembly leave callback.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateElementVisitor_2_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(IntPtr swigDelegateElementVisitor_2_Handle, IntPtr theAssembly) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateElementVisitor_2_Handle);
      SwigDelegateElementVisitor_2 d = (SwigDelegateElementVisitor_2)gch.Target;
      d(theAssembly);
    }

    /// <summary>
    /// Bridges a native instance pointer to VisitEnter(ModelData_Instance) and returns its bool.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_1(IntPtr theInstance) {
      return VisitEnter((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
    }

    /// <summary>
    /// Dispatcher for delegate number 3; the instance enter result goes back to native code.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateElementVisitor_3_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(IntPtr swigDelegateElementVisitor_3_Handle, IntPtr theInstance) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateElementVisitor_3_Handle);
      SwigDelegateElementVisitor_3 d = (SwigDelegateElementVisitor_3)gch.Target;
      return d(theInstance);
    }

    /// <summary>
    /// Bridges a native instance pointer to VisitLeave(ModelData_Instance).
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_1(IntPtr theInstance) {
      VisitLeave((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
    }

    /// <summary>
    /// Dispatcher for delegate number 4, the last of the five callbacks.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateElementVisitor_4_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(IntPtr swigDelegateElementVisitor_4_Handle, IntPtr theInstance) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateElementVisitor_4_Handle);
      SwigDelegateElementVisitor_4 d = (SwigDelegateElementVisitor_4)gch.Target;
      d(theInstance);
    }

    /// <summary>
    /// Parameter-type lists for the reflection lookups. The index matches the delegate number; for
    /// example, swigMethodTypes3 selects VisitEnter(ModelData_Instance).
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Part) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_Assembly) };
    private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_Assembly) };
    private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_Instance) };
    private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_Instance) };
  }

  /// <summary>
  /// Concrete visitor whose methods call native implementations unless a subclass overrides them,
  /// so a subclass can override just the methods it needs.
  /// </summary>
  public class VoidElementVisitor : ElementVisitor {
    /// <summary>
    /// Pointer to the native object as this derived type. The base class keeps the upcast pointer
    /// in its own private field.
    /// </summary>
    private HandleRef swigCPtr;
    private SwigDelegateVoidElementVisitor_0 swigDelegate0;
    private SwigDelegateVoidElementVisitor_1 swigDelegate1;
    private SwigDelegateVoidElementVisitor_2 swigDelegate2;
    private SwigDelegateVoidElementVisitor_3 swigDelegate3;
    private SwigDelegateVoidElementVisitor_4 swigDelegate4;
    private SwigDelegateVoidElementVisitor_0_Dispatcher swigDelegate0dispatcher;
    private SwigDelegateVoidElementVisitor_1_Dispatcher swigDelegate1dispatcher;
    private SwigDelegateVoidElementVisitor_2_Dispatcher swigDelegate2dispatcher;
    private SwigDelegateVoidElementVisitor_3_Dispatcher swigDelegate3dispatcher;
    private SwigDelegateVoidElementVisitor_4_Dispatcher swigDelegate4dispatcher;

    public delegate void SwigDelegateVoidElementVisitor_0(IntPtr thePart);
    public delegate void SwigDelegateVoidElementVisitor_0_Dispatcher(IntPtr swigDelegateVoidElementVisitor_0_Handle, IntPtr thePart);
    public delegate bool SwigDelegateVoidElementVisitor_1(IntPtr theAssembly);
    public delegate bool SwigDelegateVoidElementVisitor_1_Dispatcher(IntPtr swigDelegateVoidElementVisitor_1_Handle, IntPtr theAssembly);
    public delegate void SwigDelegateVoidElementVisitor_2(IntPtr theAssembly);
    public delegate void SwigDelegateVoidElementVisitor_2_Dispatcher(IntPtr swigDelegateVoidElementVisitor_2_Handle, IntPtr theAssembly);
    public delegate bool SwigDelegateVoidElementVisitor_3(IntPtr theInstance);
    public delegate bool SwigDelegateVoidElementVisitor_3_Dispatcher(IntPtr swigDelegateVoidElementVisitor_3_Handle, IntPtr theInstance);
    public delegate void SwigDelegateVoidElementVisitor_4(IntPtr theInstance);
    public delegate void SwigDelegateVoidElementVisitor_4_Dispatcher(IntPtr swigDelegateVoidElementVisitor_4_Handle, IntPtr theInstance);

    /// <summary>
    /// Converts the pointer with the native upcast for the base constructor and keeps the original
    /// pointer here, since the two values are not assumed to be equal.
    /// </summary>
    public VoidElementVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Returns this type's own pointer, not the upcast one the base class holds.
    /// </summary>
    public static HandleRef getCPtr(ModelData_Model.VoidElementVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Deletes through the derived native destructor after clearing swigCMemOwn. base.Dispose then
    /// only zeroes its own pointer, because the flag it checks is the same inherited field and is
    /// already false. Example: an owned visitor is deleted once, by the derived call.
    /// </summary>
    protected override void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model_VoidElementVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// If a subclass overrides Apply, a base call from that override lands here and takes the
    /// Explicit native entry, which runs the native body directly instead of being routed back
    /// through the connected callback to the override. If Apply is not overridden, the ordinary
    /// native entry is used.
    /// </summary>
    public override void Apply(ModelData_Part thePart) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_ApplySwigExplicitVoidElementVisitor(swigCPtr, ModelData_Part.getCPtr(thePart));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_Apply(swigCPtr, ModelData_Part.getCPtr(thePart));
    }

    /// <summary>
    /// Same choice as Apply, made separately for each overload. The check uses swigMethodTypes1, so
    /// only an override of the assembly overload selects the Explicit entry.
    /// </summary>
    public override bool VisitEnter(ModelData_Assembly theAssembly) {
      bool ret = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) ? EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitEnterSwigExplicitVoidElementVisitor__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly)) : EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitEnter__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
      return ret;
    }

    /// <summary>
    /// Assembly leave: the override test uses swigMethodTypes2.
    /// </summary>
    public override void VisitLeave(ModelData_Assembly theAssembly) {
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitLeaveSwigExplicitVoidElementVisitor__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitLeave__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
    }

    /// <summary>
    /// Instance enter: the override test uses swigMethodTypes3, independent of the assembly
    /// overload.
    /// </summary>
    public override bool VisitEnter(ModelData_Instance theInstance) {
      bool ret = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) ? EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitEnterSwigExplicitVoidElementVisitor__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance)) : EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitEnter__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
      return ret;
    }

    /// <summary>
    /// Instance leave: the override test uses swigMethodTypes4.
    /// </summary>
    public override void VisitLeave(ModelData_Instance theInstance) {
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitLeaveSwigExplicitVoidElementVisitor__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_VisitLeave__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
    }

    /// <summary>
    /// Creates an owned native visitor of this type and connects overrides. The base class's
    /// parameterless constructor is not run through this chain, so only this class's connect call
    /// registers callbacks.
    /// </summary>
    public VoidElementVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_VoidElementVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// Same registration as in ElementVisitor, but the override test compares against
    /// VoidElementVisitor, so a method a subclass leaves alone gets no callback.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr ptrApply = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateVoidElementVisitor_0(this.SwigDirectorMethodApply);
        swigDelegate0dispatcher = new SwigDelegateVoidElementVisitor_0_Dispatcher(SwigDirectorApply_Dispatcher);
        GCHandle swigDelegate0GCHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        ptrApply = GCHandle.ToIntPtr(swigDelegate0GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_0 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateVoidElementVisitor_1(this.SwigDirectorMethodVisitEnter__SWIG_0);
        swigDelegate1dispatcher = new SwigDelegateVoidElementVisitor_1_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
        GCHandle swigDelegate1GCHandle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        ptrVisitEnter__SWIG_0 = GCHandle.ToIntPtr(swigDelegate1GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_0 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2)) {
        swigDelegate2 = new SwigDelegateVoidElementVisitor_2(this.SwigDirectorMethodVisitLeave__SWIG_0);
        swigDelegate2dispatcher = new SwigDelegateVoidElementVisitor_2_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
        GCHandle swigDelegate2GCHandle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
        ptrVisitLeave__SWIG_0 = GCHandle.ToIntPtr(swigDelegate2GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_1 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) {
        swigDelegate3 = new SwigDelegateVoidElementVisitor_3(this.SwigDirectorMethodVisitEnter__SWIG_1);
        swigDelegate3dispatcher = new SwigDelegateVoidElementVisitor_3_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
        GCHandle swigDelegate3GCHandle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
        ptrVisitEnter__SWIG_1 = GCHandle.ToIntPtr(swigDelegate3GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_1 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4)) {
        swigDelegate4 = new SwigDelegateVoidElementVisitor_4(this.SwigDirectorMethodVisitLeave__SWIG_1);
        swigDelegate4dispatcher = new SwigDelegateVoidElementVisitor_4_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
        GCHandle swigDelegate4GCHandle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
        ptrVisitLeave__SWIG_1 = GCHandle.ToIntPtr(swigDelegate4GCHandle);
      }
  
      // Passed to this type's native connect function in the same five-method order.
      EvdaRexCorePINVOKE.evdarex_ModelData_Model_VoidElementVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, ptrApply, swigDelegate1dispatcher, ptrVisitEnter__SWIG_0, swigDelegate2dispatcher, ptrVisitLeave__SWIG_0, swigDelegate3dispatcher, ptrVisitEnter__SWIG_1, swigDelegate4dispatcher, ptrVisitLeave__SWIG_1);
    }

    /// <summary>
    /// The override test is against VoidElementVisitor, so a method whose declaring type is
    /// VoidElementVisitor itself yields false.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Model.VoidElementVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Wraps the part pointer, or null for zero, and calls Apply. If the subclass calls base.Apply,
    /// that goes to the Explicit native entry.
    /// </summary>
    private void SwigDirectorMethodApply(IntPtr thePart) {
      Apply((thePart == IntPtr.Zero) ? null : new ModelData_Part(thePart, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 0 of this type.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidElementVisitor_0_Dispatcher))]
    private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateVoidElementVisitor_0_Handle, IntPtr thePart) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidElementVisitor_0_Handle);
      SwigDelegateVoidElementVisitor_0 d = (SwigDelegateVoidElementVisitor_0)gch.Target;
      d(thePart);
    }

    /// <summary>
    /// Assembly enter bridge; the bool result flows back to native code.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_0(IntPtr theAssembly) {
      return VisitEnter((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 1, returning the bool.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidElementVisitor_1_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(IntPtr swigDelegateVoidElementVisitor_1_Handle, IntPtr theAssembly) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidElementVisitor_1_Handle);
      SwigDelegateVoidElementVisitor_1 d = (SwigDelegateVoidElementVisitor_1)gch.Target;
      return d(theAssembly);
    }

    /// <summary>
    /// Assembly leave bridge.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_0(IntPtr theAssembly) {
      VisitLeave((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 2.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidElementVisitor_2_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(IntPtr swigDelegateVoidElementVisitor_2_Handle, IntPtr theAssembly) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidElementVisitor_2_Handle);
      SwigDelegateVoidElementVisitor_2 d = (SwigDelegateVoidElementVisitor_2)gch.Target;
      d(theAssembly);
    }

    /// <summary>
    /// Instance enter bridge.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_1(IntPtr theInstance) {
      return VisitEnter((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 3, returning the bool.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidElementVisitor_3_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(IntPtr swigDelegateVoidElementVisitor_3_Handle, IntPtr theInstance) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidElementVisitor_3_Handle);
      SwigDelegateVoidElementVisitor_3 d = (SwigDelegateVoidElementVisitor_3)gch.Target;
      return d(theInstance);
    }

    /// <summary>
    /// Instance leave bridge.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_1(IntPtr theInstance) {
      VisitLeave((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 4.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateVoidElementVisitor_4_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(IntPtr swigDelegateVoidElementVisitor_4_Handle, IntPtr theInstance) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidElementVisitor_4_Handle);
      SwigDelegateVoidElementVisitor_4 d = (SwigDelegateVoidElementVisitor_4)gch.Target;
      d(theInstance);
    }

    /// <summary>
    /// Same index-to-overload mapping as in ElementVisitor.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Part) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_Assembly) };
    private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_Assembly) };
    private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_Instance) };
    private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_Instance) };
  }

  /// <summary>
  /// Abstract visitor that adds VisitEnter and VisitLeave for any ModelData_SceneGraphElement.
  /// Subclasses must implement VisitEnter(ModelData_SceneGraphElement). The other six methods fall
  /// back to native implementations, chosen the same way as in VoidElementVisitor.
  /// </summary>
  public abstract class CombinedElementVisitor : ElementVisitor {
    /// <summary>
    /// Pointer to the native object as this type, kept apart from the upcast pointer held by the
    /// base class.
    /// </summary>
    private HandleRef swigCPtr;
    private SwigDelegateCombinedElementVisitor_0 swigDelegate0;
    private SwigDelegateCombinedElementVisitor_1 swigDelegate1;
    private SwigDelegateCombinedElementVisitor_2 swigDelegate2;
    private SwigDelegateCombinedElementVisitor_3 swigDelegate3;
    private SwigDelegateCombinedElementVisitor_4 swigDelegate4;
    private SwigDelegateCombinedElementVisitor_5 swigDelegate5;
    private SwigDelegateCombinedElementVisitor_6 swigDelegate6;
    private SwigDelegateCombinedElementVisitor_0_Dispatcher swigDelegate0dispatcher;
    private SwigDelegateCombinedElementVisitor_1_Dispatcher swigDelegate1dispatcher;
    private SwigDelegateCombinedElementVisitor_2_Dispatcher swigDelegate2dispatcher;
    private SwigDelegateCombinedElementVisitor_3_Dispatcher swigDelegate3dispatcher;
    private SwigDelegateCombinedElementVisitor_4_Dispatcher swigDelegate4dispatcher;
    private SwigDelegateCombinedElementVisitor_5_Dispatcher swigDelegate5dispatcher;
    private SwigDelegateCombinedElementVisitor_6_Dispatcher swigDelegate6dispatcher;

    public delegate void SwigDelegateCombinedElementVisitor_0(IntPtr thePart);
    public delegate void SwigDelegateCombinedElementVisitor_0_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_0_Handle, IntPtr thePart);
    public delegate bool SwigDelegateCombinedElementVisitor_1(IntPtr theAssembly);
    public delegate bool SwigDelegateCombinedElementVisitor_1_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_1_Handle, IntPtr theAssembly);
    public delegate void SwigDelegateCombinedElementVisitor_2(IntPtr theAssembly);
    public delegate void SwigDelegateCombinedElementVisitor_2_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_2_Handle, IntPtr theAssembly);
    public delegate bool SwigDelegateCombinedElementVisitor_3(IntPtr theInstance);
    public delegate bool SwigDelegateCombinedElementVisitor_3_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_3_Handle, IntPtr theInstance);
    public delegate void SwigDelegateCombinedElementVisitor_4(IntPtr theInstance);
    public delegate void SwigDelegateCombinedElementVisitor_4_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_4_Handle, IntPtr theInstance);
    /// <summary>
    /// The only abstract member. Because every concrete subclass must override it, its callback is
    /// always registered.
    /// </summary>
    public abstract bool VisitEnter(ModelData_SceneGraphElement theElement);
    public delegate bool SwigDelegateCombinedElementVisitor_5(IntPtr theElement);
    public delegate bool SwigDelegateCombinedElementVisitor_5_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_5_Handle, IntPtr theElement);
    public delegate void SwigDelegateCombinedElementVisitor_6(IntPtr theElement);
    public delegate void SwigDelegateCombinedElementVisitor_6_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_6_Handle, IntPtr theElement);

    /// <summary>
    /// Upcasts for the base class and keeps the original pointer here, as VoidElementVisitor does.
    /// </summary>
    public CombinedElementVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Model.CombinedElementVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Deletes through this type's native destructor, then lets the base class zero its pointer
    /// without deleting again.
    /// </summary>
    protected override void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model_CombinedElementVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Uses the Explicit native entry when Apply is overridden, otherwise the ordinary one.
    /// </summary>
    public override void Apply(ModelData_Part thePart) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_ApplySwigExplicitCombinedElementVisitor(swigCPtr, ModelData_Part.getCPtr(thePart));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_Apply(swigCPtr, ModelData_Part.getCPtr(thePart));
    }

    /// <summary>
    /// Assembly enter: the override test uses swigMethodTypes1.
    /// </summary>
    public override bool VisitEnter(ModelData_Assembly theAssembly) {
      bool ret = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) ? EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitEnterSwigExplicitCombinedElementVisitor__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly)) : EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitEnter__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
      return ret;
    }

    /// <summary>
    /// Assembly leave: the override test uses swigMethodTypes2.
    /// </summary>
    public override void VisitLeave(ModelData_Assembly theAssembly) {
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitLeaveSwigExplicitCombinedElementVisitor__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitLeave__SWIG_0(swigCPtr, ModelData_Assembly.getCPtr(theAssembly));
    }

    /// <summary>
    /// Instance enter: the override test uses swigMethodTypes3.
    /// </summary>
    public override bool VisitEnter(ModelData_Instance theInstance) {
      bool ret = (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) ? EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitEnterSwigExplicitCombinedElementVisitor__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance)) : EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitEnter__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
      return ret;
    }

    /// <summary>
    /// Instance leave: the override test uses swigMethodTypes4.
    /// </summary>
    public override void VisitLeave(ModelData_Instance theInstance) {
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitLeaveSwigExplicitCombinedElementVisitor__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitLeave__SWIG_1(swigCPtr, ModelData_Instance.getCPtr(theInstance));
    }

    /// <summary>
    /// Declared virtual rather than override, because ElementVisitor has no scene-graph-element
    /// VisitLeave. It uses swigMethodTypes6 to choose between the two native entries.
    /// </summary>
    public virtual void VisitLeave(ModelData_SceneGraphElement theElement) {
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes6))
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitLeaveSwigExplicitCombinedElementVisitor__SWIG_2(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_VisitLeave__SWIG_2(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
    }

    /// <summary>
    /// Creates an owned native visitor of this type and connects up to seven callbacks.
    /// </summary>
    public CombinedElementVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_CombinedElementVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// Registers the five inherited methods plus the two added ones, which use delegate numbers 5
    /// and 6. Since VisitEnter(ModelData_SceneGraphElement) is abstract here, its handle is never
    /// zero for a constructed instance.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr ptrApply = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateCombinedElementVisitor_0(this.SwigDirectorMethodApply);
        swigDelegate0dispatcher = new SwigDelegateCombinedElementVisitor_0_Dispatcher(SwigDirectorApply_Dispatcher);
        GCHandle swigDelegate0GCHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        ptrApply = GCHandle.ToIntPtr(swigDelegate0GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_0 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateCombinedElementVisitor_1(this.SwigDirectorMethodVisitEnter__SWIG_0);
        swigDelegate1dispatcher = new SwigDelegateCombinedElementVisitor_1_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
        GCHandle swigDelegate1GCHandle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        ptrVisitEnter__SWIG_0 = GCHandle.ToIntPtr(swigDelegate1GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_0 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes2)) {
        swigDelegate2 = new SwigDelegateCombinedElementVisitor_2(this.SwigDirectorMethodVisitLeave__SWIG_0);
        swigDelegate2dispatcher = new SwigDelegateCombinedElementVisitor_2_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
        GCHandle swigDelegate2GCHandle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
        ptrVisitLeave__SWIG_0 = GCHandle.ToIntPtr(swigDelegate2GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_1 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes3)) {
        swigDelegate3 = new SwigDelegateCombinedElementVisitor_3(this.SwigDirectorMethodVisitEnter__SWIG_1);
        swigDelegate3dispatcher = new SwigDelegateCombinedElementVisitor_3_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
        GCHandle swigDelegate3GCHandle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
        ptrVisitEnter__SWIG_1 = GCHandle.ToIntPtr(swigDelegate3GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_1 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes4)) {
        swigDelegate4 = new SwigDelegateCombinedElementVisitor_4(this.SwigDirectorMethodVisitLeave__SWIG_1);
        swigDelegate4dispatcher = new SwigDelegateCombinedElementVisitor_4_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
        GCHandle swigDelegate4GCHandle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
        ptrVisitLeave__SWIG_1 = GCHandle.ToIntPtr(swigDelegate4GCHandle);
      }
      IntPtr ptrVisitEnter__SWIG_2 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes5)) {
        swigDelegate5 = new SwigDelegateCombinedElementVisitor_5(this.SwigDirectorMethodVisitEnter__SWIG_2);
        swigDelegate5dispatcher = new SwigDelegateCombinedElementVisitor_5_Dispatcher(SwigDirectorVisitEnter__SWIG_2_Dispatcher);
        GCHandle swigDelegate5GCHandle = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
        ptrVisitEnter__SWIG_2 = GCHandle.ToIntPtr(swigDelegate5GCHandle);
      }
      IntPtr ptrVisitLeave__SWIG_2 = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes6)) {
        swigDelegate6 = new SwigDelegateCombinedElementVisitor_6(this.SwigDirectorMethodVisitLeave__SWIG_2);
        swigDelegate6dispatcher = new SwigDelegateCombinedElementVisitor_6_Dispatcher(SwigDirectorVisitLeave__SWIG_2_Dispatcher);
        GCHandle swigDelegate6GCHandle = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
        ptrVisitLeave__SWIG_2 = GCHandle.ToIntPtr(swigDelegate6GCHandle);
      }
  
      // Seven dispatcher-and-handle pairs, in order; the last two are the scene-graph-element
      // enter and leave.
      EvdaRexCorePINVOKE.evdarex_ModelData_Model_CombinedElementVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, ptrApply, swigDelegate1dispatcher, ptrVisitEnter__SWIG_0, swigDelegate2dispatcher, ptrVisitLeave__SWIG_0, swigDelegate3dispatcher, ptrVisitEnter__SWIG_1, swigDelegate4dispatcher, ptrVisitLeave__SWIG_1, swigDelegate5dispatcher, ptrVisitEnter__SWIG_2, swigDelegate6dispatcher, ptrVisitLeave__SWIG_2);
    }

    /// <summary>
    /// The override test is against CombinedElementVisitor, so the virtual
    /// VisitLeave(ModelData_SceneGraphElement) declared here counts as not overridden.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Model.CombinedElementVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Part bridge for this type.
    /// </summary>
    private void SwigDirectorMethodApply(IntPtr thePart) {
      Apply((thePart == IntPtr.Zero) ? null : new ModelData_Part(thePart, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 0.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_0_Dispatcher))]
    private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_0_Handle, IntPtr thePart) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_0_Handle);
      SwigDelegateCombinedElementVisitor_0 d = (SwigDelegateCombinedElementVisitor_0)gch.Target;
      d(thePart);
    }

    /// <summary>
    /// Assembly enter bridge.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_0(IntPtr theAssembly) {
      return VisitEnter((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 1.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_1_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_1_Handle, IntPtr theAssembly) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_1_Handle);
      SwigDelegateCombinedElementVisitor_1 d = (SwigDelegateCombinedElementVisitor_1)gch.Target;
      return d(theAssembly);
    }

    /// <summary>
    /// Assembly leave bridge.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_0(IntPtr theAssembly) {
      VisitLeave((theAssembly == IntPtr.Zero) ? null : new ModelData_Assembly(theAssembly, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 2.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_2_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_2_Handle, IntPtr theAssembly) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_2_Handle);
      SwigDelegateCombinedElementVisitor_2 d = (SwigDelegateCombinedElementVisitor_2)gch.Target;
      d(theAssembly);
    }

    /// <summary>
    /// Instance enter bridge.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_1(IntPtr theInstance) {
      return VisitEnter((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 3.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_3_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_3_Handle, IntPtr theInstance) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_3_Handle);
      SwigDelegateCombinedElementVisitor_3 d = (SwigDelegateCombinedElementVisitor_3)gch.Target;
      return d(theInstance);
    }

    /// <summary>
    /// Instance leave bridge.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_1(IntPtr theInstance) {
      VisitLeave((theInstance == IntPtr.Zero) ? null : new ModelData_Instance(theInstance, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 4.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_4_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_4_Handle, IntPtr theInstance) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_4_Handle);
      SwigDelegateCombinedElementVisitor_4 d = (SwigDelegateCombinedElementVisitor_4)gch.Target;
      d(theInstance);
    }

    /// <summary>
    /// Wraps the pointer as a generic ModelData_SceneGraphElement, not as a part, assembly or
    /// instance, and returns the override's bool.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_2(IntPtr theElement) {
      return VisitEnter((theElement == IntPtr.Zero) ? null : new ModelData_SceneGraphElement(theElement, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 5.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_5_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_2_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_5_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_5_Handle);
      SwigDelegateCombinedElementVisitor_5 d = (SwigDelegateCombinedElementVisitor_5)gch.Target;
      return d(theElement);
    }

    /// <summary>
    /// Generic element leave bridge.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_2(IntPtr theElement) {
      VisitLeave((theElement == IntPtr.Zero) ? null : new ModelData_SceneGraphElement(theElement, true));
    }

    /// <summary>
    /// Static dispatcher for delegate 6.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateCombinedElementVisitor_6_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_2_Dispatcher(IntPtr swigDelegateCombinedElementVisitor_6_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedElementVisitor_6_Handle);
      SwigDelegateCombinedElementVisitor_6 d = (SwigDelegateCombinedElementVisitor_6)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Indexes 5 and 6 both select the ModelData_SceneGraphElement overloads: one for VisitEnter,
    /// one for VisitLeave.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Part) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_Assembly) };
    private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_Assembly) };
    private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_Instance) };
    private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_Instance) };
    private static Type[] swigMethodTypes5 = new Type[] { typeof(ModelData_SceneGraphElement) };
    private static Type[] swigMethodTypes6 = new Type[] { typeof(ModelData_SceneGraphElement) };
  }

  /// <summary>
  /// Cursor over scene-graph elements. Build it from a model, an element or a layer, then call
  /// HasNext before each Next. It owns its native iterator.
  /// </summary>
  public class ElementIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public ElementIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Model.ElementIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~ElementIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Same once-only delete pattern, using the iterator's native destructor.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model_ElementIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Of the three constructors, only this model-based one checks for a pending native exception.
    /// </summary>
    public ElementIterator(ModelData_Model theModel) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_ElementIterator__SWIG_0(ModelData_Model.getCPtr(theModel)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Starts iteration from a single element; no exception check follows.
    /// </summary>
    public ElementIterator(ModelData_SceneGraphElement theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_ElementIterator__SWIG_1(ModelData_SceneGraphElement.getCPtr(theElement)), true) {
    }

    /// <summary>
    /// Starts iteration from a layer; no exception check follows.
    /// </summary>
    public ElementIterator(ModelData_Layer theLayer) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_ElementIterator__SWIG_2(ModelData_Layer.getCPtr(theLayer)), true) {
    }

    /// <summary>
    /// Must return true before Next is called.
    /// </summary>
    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_ElementIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Returns an owning wrapper for each element, or null when native code yields a zero pointer.
    /// </summary>
    public ModelData_SceneGraphElement Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Model_ElementIterator_Next__SWIG_0(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_SceneGraphElement(cPtr, true);
    }

  }

  /// <summary>
  /// Cursor over a model's layers, used with the same HasNext-then-Next protocol as
  /// ElementIterator.
  /// </summary>
  public class LayerIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public LayerIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Model.LayerIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~LayerIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Once-only delete through the layer iterator's native destructor.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model_LayerIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Builds a native layer iterator for the model and rethrows any pending native exception.
    /// </summary>
    public LayerIterator(ModelData_Model theModel) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_LayerIterator(ModelData_Model.getCPtr(theModel)), true) {
      if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Must return true before Next is called.
    /// </summary>
    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Model_LayerIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Returns an owning ModelData_Layer wrapper, or null for a zero pointer.
    /// </summary>
    public ModelData_Layer Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Model_LayerIterator_Next__SWIG_0(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_Layer(cPtr, true);
    }

  }

  /// <summary>
  /// Base for C# layer visitors with a single abstract Apply. It is connected to native code the
  /// same way ElementVisitor is, and ModelData_Model.Accept(LayerVisitor) passes it to native
  /// traversal.
  /// </summary>
  public abstract class LayerVisitor : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;
    /// <summary>
    /// Holds the delegate that the weak GCHandle refers to, keeping it alive while the visitor
    /// lives.
    /// </summary>
    private SwigDelegateLayerVisitor_0 swigDelegate0;
    private SwigDelegateLayerVisitor_0_Dispatcher swigDelegate0dispatcher;

    public abstract void Apply(ModelData_Layer theLayer);
    public delegate void SwigDelegateLayerVisitor_0(IntPtr theLayer);
    public delegate void SwigDelegateLayerVisitor_0_Dispatcher(IntPtr swigDelegateLayerVisitor_0_Handle, IntPtr theLayer);

    public LayerVisitor(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Model.LayerVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~LayerVisitor() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Once-only delete through the layer visitor's native destructor.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if (swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Model_LayerVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates an owned native layer visitor and connects Apply, since any concrete subclass
    /// overrides it.
    /// </summary>
    public LayerVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Model_LayerVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// Registers one dispatcher and handle pair, or a null dispatcher and zero handle if Apply is
    /// not overridden.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr ptrApply = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateLayerVisitor_0(this.SwigDirectorMethodApply);
        swigDelegate0dispatcher = new SwigDelegateLayerVisitor_0_Dispatcher(SwigDirectorApply_Dispatcher);
        GCHandle swigDelegate0GCHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        ptrApply = GCHandle.ToIntPtr(swigDelegate0GCHandle);
      }
  
      EvdaRexCorePINVOKE.evdarex_ModelData_Model_LayerVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, ptrApply);
    }

    /// <summary>
    /// Counts Apply as overridden when its declaring type is a subclass of LayerVisitor.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Model.LayerVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Wraps the layer pointer, or null for zero, and calls Apply.
    /// </summary>
    private void SwigDirectorMethodApply(IntPtr theLayer) {
      Apply((theLayer == IntPtr.Zero) ? null : new ModelData_Layer(theLayer, true));
    }

    /// <summary>
    /// Static dispatcher that recovers the delegate from its handle and invokes it with the layer
    /// pointer.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateLayerVisitor_0_Dispatcher))]
    private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateLayerVisitor_0_Handle, IntPtr theLayer) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateLayerVisitor_0_Handle);
      SwigDelegateLayerVisitor_0 d = (SwigDelegateLayerVisitor_0)gch.Target;
      d(theLayer);
    }

    /// <summary>
    /// Exact parameter list used to find Apply(ModelData_Layer) by reflection.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_Layer) };
  }
}

}
