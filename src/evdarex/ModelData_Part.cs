/*
 * Exposes a native part object, its representation visitors and its representation iterator to C#,
 * forwarding each call through EvdaRexCorePINVOKE with the HandleRef pointers the wrappers hold. A
 * ModelData_Part is built by one of several constructors that create the native object and take
 * ownership of it. Its methods then add, drop, fetch or visit representations. Visiting also runs
 * the other way: a C# visitor subclass registers delegates with its native counterpart in
 * SwigDirectorConnect, and native code calls back through static dispatchers. Each dispatcher
 * recovers the delegate from a GCHandle and wraps the raw pointer before calling Apply or Visit.
 * RepresentationIterator gives a HasNext/Next walk over one part's representations.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Scene graph element for a part. It keeps its own native pointer alongside the upcast pointer
/// that its base class stores.
/// </summary>
public class ModelData_Part : ModelData_SceneGraphElement {
  /// <summary>
  /// Native part pointer as passed to the constructor, before upcasting. Dispose zeroes it, so
  /// later calls pass IntPtr.Zero.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// Wraps an existing native pointer. The base receives the result of
  /// evdarex_ModelData_Part_SWIGUpcast, which need not equal cPtr, while swigCPtr keeps cPtr
  /// itself. cMemoryOwn decides whether Dispose deletes the native object.
  /// </summary>
  public ModelData_Part(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Part_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero HandleRef for null, so a null part can be passed straight into native calls
  /// without a check at each call site.
  /// </summary>
  public new static HandleRef getCPtr(ModelData_Part obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Releases the native part while holding a lock on this object. The ownership flag is cleared
  /// before the delete and the pointer is then zeroed, so a second call from Dispose or the
  /// finalizer skips this block. base.Dispose runs in every case and releases the base's handle.
  /// Because the shared flag is already false, the base does not delete the object a second time.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Part(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Double dispatch: overload resolution on theVisitor.Apply(this) picks the element visitor's
  /// Apply for a part.
  /// </summary>
  public override void Accept(ModelData_Model.ElementVisitor theVisitor) {
    theVisitor.Apply(this);
  }

  /// <summary>
  /// Used only by the parameterless constructor. The pointer of the
  /// ModelData_BaseObject.initialized argument selects native constructor
  /// new_evdarex_ModelData_Part__SWIG_0. The wrapper owns the result, and an exception recorded by
  /// the native call is rethrown once this(...) has stored the pointer.
  /// </summary>
  private ModelData_Part(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates an owned native part with a name. The pending-exception check runs after this(...) has
  /// stored the returned pointer, so a native failure reaches the caller as a thrown exception
  /// rather than through a return value.
  /// </summary>
  public ModelData_Part(Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_1(Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates an owned part holding one representation and a name. getCPtr turns a null argument
  /// into a zero pointer.
  /// </summary>
  public ModelData_Part(ModelData_Representation theRep, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_2(ModelData_Representation.getCPtr(theRep), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates an owned part holding only theRep.
  /// </summary>
  public ModelData_Part(ModelData_Representation theRep) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_3(ModelData_Representation.getCPtr(theRep)), true) {
  }

  /// <summary>
  /// B-rep plus one polygonal level of detail and a name. The pointers go to the native constructor
  /// in argument order.
  /// </summary>
  public ModelData_Part(ModelData_BRepRepresentation theRep, ModelData_PolyRepresentation theLOD, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_4(ModelData_BRepRepresentation.getCPtr(theRep), ModelData_PolyRepresentation.getCPtr(theLOD), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Part(ModelData_BRepRepresentation theRep, ModelData_PolyRepresentation theLOD) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_5(ModelData_BRepRepresentation.getCPtr(theRep), ModelData_PolyRepresentation.getCPtr(theLOD)), true) {
  }

  /// <summary>
  /// Two polygonal levels, passed fine first and coarse second. Swapping the arguments swaps what
  /// the native constructor receives.
  /// </summary>
  public ModelData_Part(ModelData_BRepRepresentation theRep, ModelData_PolyRepresentation theFineLOD, ModelData_PolyRepresentation theCoarseLOD, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_6(ModelData_BRepRepresentation.getCPtr(theRep), ModelData_PolyRepresentation.getCPtr(theFineLOD), ModelData_PolyRepresentation.getCPtr(theCoarseLOD), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Part(ModelData_BRepRepresentation theRep, ModelData_PolyRepresentation theFineLOD, ModelData_PolyRepresentation theCoarseLOD) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_7(ModelData_BRepRepresentation.getCPtr(theRep), ModelData_PolyRepresentation.getCPtr(theFineLOD), ModelData_PolyRepresentation.getCPtr(theCoarseLOD)), true) {
  }

  /// <summary>
  /// Three polygonal levels, passed in the order fine, medium, coarse, followed by the name.
  /// </summary>
  public ModelData_Part(ModelData_BRepRepresentation theRep, ModelData_PolyRepresentation theFineLOD, ModelData_PolyRepresentation theMediumLOD, ModelData_PolyRepresentation theCoarseLOD, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_8(ModelData_BRepRepresentation.getCPtr(theRep), ModelData_PolyRepresentation.getCPtr(theFineLOD), ModelData_PolyRepresentation.getCPtr(theMediumLOD), ModelData_PolyRepresentation.getCPtr(theCoarseLOD), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Part(ModelData_BRepRepresentation theRep, ModelData_PolyRepresentation theFineLOD, ModelData_PolyRepresentation theMediumLOD, ModelData_PolyRepresentation theCoarseLOD) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part__SWIG_9(ModelData_BRepRepresentation.getCPtr(theRep), ModelData_PolyRepresentation.getCPtr(theFineLOD), ModelData_PolyRepresentation.getCPtr(theMediumLOD), ModelData_PolyRepresentation.getCPtr(theCoarseLOD)), true) {
  }

  /// <summary>
  /// Static call that asks the native library for the part type's id and needs no instance.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_Part_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Adds a representation to the native part by pointer. A null argument is passed as a zero
  /// pointer.
  /// </summary>
  public void AddRepresentation(ModelData_Representation theRepresentation) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Part_AddRepresentation(swigCPtr, ModelData_Representation.getCPtr(theRepresentation));
  }

  public void RemoveRepresentations() {
    EvdaRexCorePINVOKE.evdarex_ModelData_Part_RemoveRepresentations(swigCPtr);
  }

  /// <summary>
  /// Returns null when the native call yields a zero pointer. Otherwise it returns a new wrapper
  /// flagged as owning, so each call creates a distinct C# object with its own Dispose.
  /// </summary>
  public ModelData_BRepRepresentation BRepRepresentation() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Part_BRepRepresentation(swigCPtr);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_BRepRepresentation(cPtr, true);
  }

  /// <summary>
  /// The mask enum is cast to int for the native call. The result is handled as in
  /// BRepRepresentation: null for a zero pointer, otherwise a new owning wrapper.
  /// </summary>
  public ModelData_PolyRepresentation PolyRepresentation(ModelData_RepresentationMask theRepresentationMask) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Part_PolyRepresentation(swigCPtr, (int)theRepresentationMask);
    return (cPtr == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(cPtr, true);
  }

  /// <summary>
  /// Hands the visitor's native pointer to the part. Native code reaches the C# overrides through
  /// the delegates registered in SwigDirectorConnect. Any exception recorded during the native call
  /// is rethrown here after the call returns.
  /// </summary>
  public void Accept(ModelData_Part.RepresentationVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Part_Accept__SWIG_0(swigCPtr, ModelData_Part.RepresentationVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Same as the one-argument Accept, with theRepresentationMask added. Unlike PolyRepresentation,
  /// this overload takes the mask as a plain int, so callers holding a ModelData_RepresentationMask
  /// cast it.
  /// </summary>
  public void Accept(ModelData_Part.RepresentationVisitor theVisitor, int theRepresentationMask) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Part_Accept__SWIG_1(swigCPtr, ModelData_Part.RepresentationVisitor.getCPtr(theVisitor), theRepresentationMask);
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Native downcast of a scene graph element. Returns null when the native call yields a zero
  /// pointer; otherwise returns a new owning ModelData_Part wrapper that is separate from theBase.
  /// </summary>
  public static ModelData_Part Cast(ModelData_SceneGraphElement theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Part_Cast(ModelData_SceneGraphElement.getCPtr(theBase));
    return (cPtr == IntPtr.Zero) ? null : new ModelData_Part(cPtr, true);
  }

  /// <summary>
  /// Parameterless construction goes through the private overload that takes a freshly made
  /// ModelData_BaseObject.initialized.
  /// </summary>
  public ModelData_Part() : this(new ModelData_BaseObject.initialized()) {
  }

  /// <summary>
  /// Base for visitors whose Apply overloads native code calls back. A direct subclass must
  /// override both abstract Apply overloads, so SwigDirectorConnect registers both delegates for
  /// it.
  /// </summary>
  public abstract class RepresentationVisitor : IDisposable {
    private HandleRef swigCPtr;
    /// <summary>
    /// Decides whether Dispose deletes the native visitor. It is protected so derived Dispose
    /// overrides can read and clear it before this class's Dispose runs.
    /// </summary>
    protected bool swigCMemOwn;

    /// <summary>
    /// Wraps an existing native visitor pointer without connecting any delegates. The derived
    /// visitor classes chain to this constructor through their own pointer constructors.
    /// </summary>
    public RepresentationVisitor(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Part.RepresentationVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Finalizer path: disposing is false, but an owned native visitor is still deleted.
    /// </summary>
    ~RepresentationVisitor() {
      Dispose(false);
    }

    /// <summary>
    /// Suppresses finalization once the native visitor is released, so Dispose(false) does not run
    /// again later.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Release order matches the part's: clear the flag, delete, zero the pointer, all under the
    /// lock. A repeated call sees a zero handle and does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Part_RepresentationVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates an owned native visitor and then connects delegates. Only direct subclasses reach
    /// this constructor. VoidRepresentationVisitor and CombinedRepresentationVisitor chain to the
    /// pointer constructor and run their own SwigDirectorConnect.
    /// </summary>
    public RepresentationVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part_RepresentationVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// For each Apply overload that the runtime type overrides, this creates an instance delegate
    /// and a static dispatcher. It hands the dispatcher to native code together with a weak
    /// GCHandle to the delegate. An overload that is not overridden is sent as a zero handle with a
    /// null dispatcher. The weak handle does not keep the delegate alive; the swigDelegate fields
    /// do, for as long as this visitor is reachable. The dispatcher fields keep the marshaled
    /// callbacks from being collected.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr swigDelegate0_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateRepresentationVisitor_0(SwigDirectorMethodApply__SWIG_0);
        swigDelegate0dispatcher = new SwigDelegateRepresentationVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
        GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        swigDelegate0_ = GCHandle.ToIntPtr(gch0);
      }
      IntPtr swigDelegate1_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateRepresentationVisitor_1(SwigDirectorMethodApply__SWIG_1);
        swigDelegate1dispatcher = new SwigDelegateRepresentationVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
        GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        swigDelegate1_ = GCHandle.ToIntPtr(gch1);
      }
      EvdaRexCorePINVOKE.evdarex_ModelData_Part_RepresentationVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0_, swigDelegate1dispatcher, swigDelegate1_);
    }

    /// <summary>
    /// Looks up the overload on the runtime type by exact parameter types, public or non-public
    /// instance. It reports whether the declaring type is a strict subclass of
    /// RepresentationVisitor. Example: for class Mine : RepresentationVisitor overriding
    /// Apply(ModelData_BRepRepresentation), the method found is declared in Mine, so the result is
    /// true.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public |
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null/*Binder*/, methodTypes, null/*ParameterModifiers*/);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Part.RepresentationVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Callback target: wraps the native pointer as an owning ModelData_BRepRepresentation, or
    /// passes null for a zero pointer, then calls the virtual Apply.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_0(IntPtr theRep) {
      Apply((theRep == IntPtr.Zero) ? null : new ModelData_BRepRepresentation(theRep, true));
    }

    /// <summary>
    /// Static and marked with MonoPInvokeCallbackAttribute so that ahead-of-time runtimes can use
    /// it as a native callback. The handle argument is the one passed at connect time. If the
    /// delegate had been collected, Target would be null and the call would throw.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.RepresentationVisitor.SwigDelegateRepresentationVisitor_0_Dispatcher))]
    private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateRepresentationVisitor_0_Handle, IntPtr theRep) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateRepresentationVisitor_0_Handle);
      SwigDelegateRepresentationVisitor_0 swigDelegateRepresentationVisitor_0 = (SwigDelegateRepresentationVisitor_0)gch.Target;
      swigDelegateRepresentationVisitor_0(theRep);
    }

    /// <summary>
    /// Same as the B-rep callback, but wraps the pointer as a ModelData_PolyRepresentation.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_1(IntPtr theRep) {
      Apply((theRep == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(theRep, true));
    }

    /// <summary>
    /// Static dispatcher for the polygonal overload. It recovers the delegate from its handle in
    /// the same way as the B-rep dispatcher.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.RepresentationVisitor.SwigDelegateRepresentationVisitor_1_Dispatcher))]
    private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateRepresentationVisitor_1_Handle, IntPtr theRep) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateRepresentationVisitor_1_Handle);
      SwigDelegateRepresentationVisitor_1 swigDelegateRepresentationVisitor_1 = (SwigDelegateRepresentationVisitor_1)gch.Target;
      swigDelegateRepresentationVisitor_1(theRep);
    }

    /// <summary>
    /// Parameter lists that pick which Apply overload SwigDerivedClassHasMethod inspects. Index 0
    /// is the B-rep overload and index 1 the polygonal one, matching the delegate numbering.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_BRepRepresentation) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_PolyRepresentation) };
    /// <summary>
    /// The plain delegate takes the raw pointer and is bound to an instance. The _Dispatcher form
    /// also takes the GCHandle pointer, so a static method can find that instance.
    /// </summary>
    public delegate void SwigDelegateRepresentationVisitor_0(IntPtr theRep);
    public delegate void SwigDelegateRepresentationVisitor_0_Dispatcher(IntPtr swigDelegateRepresentationVisitor_0_Handle, IntPtr theRep);
    private SwigDelegateRepresentationVisitor_0 swigDelegate0;
    private SwigDelegateRepresentationVisitor_0_Dispatcher swigDelegate0dispatcher;
    public delegate void SwigDelegateRepresentationVisitor_1(IntPtr theRep);
    public delegate void SwigDelegateRepresentationVisitor_1_Dispatcher(IntPtr swigDelegateRepresentationVisitor_1_Handle, IntPtr theRep);
    private SwigDelegateRepresentationVisitor_1 swigDelegate1;
    private SwigDelegateRepresentationVisitor_1_Dispatcher swigDelegate1dispatcher;
    /// <summary>
    /// Reached from native code through the connected delegate, with a new wrapper created for each
    /// call.
    /// </summary>
    public abstract void Apply(ModelData_BRepRepresentation theRep);

    public abstract void Apply(ModelData_PolyRepresentation theRep);
  }

  /// <summary>
  /// Concrete visitor whose Apply overloads forward to native code. A subclass may override only
  /// the overloads it needs, because connection registers only the overridden ones.
  /// </summary>
  public class VoidRepresentationVisitor : ModelData_Part.RepresentationVisitor {
    /// <summary>
    /// Native visitor pointer as given to the constructor, kept apart from the upcast pointer held
    /// by the base.
    /// </summary>
    private HandleRef swigCPtr;

    public VoidRepresentationVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Part_VoidRepresentationVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Part.VoidRepresentationVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Deletes the native object through this class's own delete call. Because the shared ownership
    /// flag is cleared here first, base.Dispose only zeroes its handle and does not delete again.
    /// </summary>
    protected override void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Part_VoidRepresentationVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// Chooses between two native entry points by whether the runtime type overrides this overload.
    /// A subclass calling base.Apply goes through the ApplySwigExplicitVoidRepresentationVisitor
    /// entry. An exact VoidRepresentationVisitor goes through the plain Apply entry.
    /// </summary>
    public override void Apply(ModelData_BRepRepresentation arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_VoidRepresentationVisitor_ApplySwigExplicitVoidRepresentationVisitor__SWIG_0(swigCPtr, ModelData_BRepRepresentation.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_VoidRepresentationVisitor_Apply__SWIG_0(swigCPtr, ModelData_BRepRepresentation.getCPtr(arg0));
    }

    /// <summary>
    /// Same choice for the polygonal overload, using swigMethodTypes1.
    /// </summary>
    public override void Apply(ModelData_PolyRepresentation arg0) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_VoidRepresentationVisitor_ApplySwigExplicitVoidRepresentationVisitor__SWIG_1(swigCPtr, ModelData_PolyRepresentation.getCPtr(arg0));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_VoidRepresentationVisitor_Apply__SWIG_1(swigCPtr, ModelData_PolyRepresentation.getCPtr(arg0));
    }

    /// <summary>
    /// Creates an owned native visitor and registers delegates only for overloads a subclass
    /// overrides. For an exact VoidRepresentationVisitor, both handles passed to native code are
    /// zero.
    /// </summary>
    public VoidRepresentationVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part_VoidRepresentationVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// Same registration as the base visitor's, but with this class's delegate types and its own
    /// private SwigDerivedClassHasMethod.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr swigDelegate0_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateVoidRepresentationVisitor_0(SwigDirectorMethodApply__SWIG_0);
        swigDelegate0dispatcher = new SwigDelegateVoidRepresentationVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
        GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        swigDelegate0_ = GCHandle.ToIntPtr(gch0);
      }
      IntPtr swigDelegate1_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateVoidRepresentationVisitor_1(SwigDirectorMethodApply__SWIG_1);
        swigDelegate1dispatcher = new SwigDelegateVoidRepresentationVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
        GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        swigDelegate1_ = GCHandle.ToIntPtr(gch1);
      }
      EvdaRexCorePINVOKE.evdarex_ModelData_Part_VoidRepresentationVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0_, swigDelegate1dispatcher, swigDelegate1_);
    }

    /// <summary>
    /// Compares against VoidRepresentationVisitor, so this class's own overrides count as not
    /// overridden. Example: class Counter : VoidRepresentationVisitor overriding only
    /// Apply(ModelData_PolyRepresentation) gives false for index 0 and true for index 1.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public |
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null/*Binder*/, methodTypes, null/*ParameterModifiers*/);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Part.VoidRepresentationVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Wraps the pointer, or passes null for zero, and calls Apply, which dispatches virtually to
    /// the subclass override.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_0(IntPtr arg0) {
      Apply((arg0 == IntPtr.Zero) ? null : new ModelData_BRepRepresentation(arg0, true));
    }

    /// <summary>
    /// Static callback that recovers the instance delegate from its GCHandle and forwards the raw
    /// pointer.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.VoidRepresentationVisitor.SwigDelegateVoidRepresentationVisitor_0_Dispatcher))]
    private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateVoidRepresentationVisitor_0_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidRepresentationVisitor_0_Handle);
      SwigDelegateVoidRepresentationVisitor_0 swigDelegateVoidRepresentationVisitor_0 = (SwigDelegateVoidRepresentationVisitor_0)gch.Target;
      swigDelegateVoidRepresentationVisitor_0(arg0);
    }

    /// <summary>
    /// Polygonal counterpart of the B-rep callback above.
    /// </summary>
    private void SwigDirectorMethodApply__SWIG_1(IntPtr arg0) {
      Apply((arg0 == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(arg0, true));
    }

    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.VoidRepresentationVisitor.SwigDelegateVoidRepresentationVisitor_1_Dispatcher))]
    private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateVoidRepresentationVisitor_1_Handle, IntPtr arg0) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateVoidRepresentationVisitor_1_Handle);
      SwigDelegateVoidRepresentationVisitor_1 swigDelegateVoidRepresentationVisitor_1 = (SwigDelegateVoidRepresentationVisitor_1)gch.Target;
      swigDelegateVoidRepresentationVisitor_1(arg0);
    }

    /// <summary>
    /// Same index scheme as in RepresentationVisitor; these arrays are private to this class.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_BRepRepresentation) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_PolyRepresentation) };
    public delegate void SwigDelegateVoidRepresentationVisitor_0(IntPtr arg0);
    public delegate void SwigDelegateVoidRepresentationVisitor_0_Dispatcher(IntPtr swigDelegateVoidRepresentationVisitor_0_Handle, IntPtr arg0);
    private SwigDelegateVoidRepresentationVisitor_0 swigDelegate0;
    private SwigDelegateVoidRepresentationVisitor_0_Dispatcher swigDelegate0dispatcher;
    public delegate void SwigDelegateVoidRepresentationVisitor_1(IntPtr arg0);
    public delegate void SwigDelegateVoidRepresentationVisitor_1_Dispatcher(IntPtr swigDelegateVoidRepresentationVisitor_1_Handle, IntPtr arg0);
    private SwigDelegateVoidRepresentationVisitor_1 swigDelegate1;
    private SwigDelegateVoidRepresentationVisitor_1_Dispatcher swigDelegate1dispatcher;
  }

  /// <summary>
  /// Abstract visitor that adds Visit for the general representation type alongside both Apply
  /// overloads. Apply forwards to native code unless a subclass overrides it.
  /// </summary>
  public abstract class CombinedRepresentationVisitor : ModelData_Part.RepresentationVisitor {
    private HandleRef swigCPtr;

    /// <summary>
    /// Abstract, so every concrete subclass declares it, and SwigDirectorConnect always registers
    /// the Visit delegate.
    /// </summary>
    public abstract void Visit(ModelData_Representation theRep);

    public CombinedRepresentationVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Part_CombinedRepresentationVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Part.CombinedRepresentationVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Deletes with this class's own call and clears the shared flag first, so base.Dispose only
    /// zeroes its handle.
    /// </summary>
    protected override void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Part_CombinedRepresentationVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        base.Dispose(disposing);
      }
    }

    /// <summary>
    /// A subclass's base.Apply goes through the ApplySwigExplicitCombinedRepresentationVisitor
    /// entry; otherwise the plain native Apply entry is used.
    /// </summary>
    public override void Apply(ModelData_BRepRepresentation theRep) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0))
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_CombinedRepresentationVisitor_ApplySwigExplicitCombinedRepresentationVisitor__SWIG_0(swigCPtr, ModelData_BRepRepresentation.getCPtr(theRep));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_CombinedRepresentationVisitor_Apply__SWIG_0(swigCPtr, ModelData_BRepRepresentation.getCPtr(theRep));
    }

    /// <summary>
    /// Same choice for the polygonal overload.
    /// </summary>
    public override void Apply(ModelData_PolyRepresentation theRep) {
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1))
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_CombinedRepresentationVisitor_ApplySwigExplicitCombinedRepresentationVisitor__SWIG_1(swigCPtr, ModelData_PolyRepresentation.getCPtr(theRep));
      else
        EvdaRexCorePINVOKE.evdarex_ModelData_Part_CombinedRepresentationVisitor_Apply__SWIG_1(swigCPtr, ModelData_PolyRepresentation.getCPtr(theRep));
    }

    /// <summary>
    /// Creates an owned native visitor, then registers callbacks for the overridden methods.
    /// </summary>
    public CombinedRepresentationVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part_CombinedRepresentationVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    /// <summary>
    /// Registers up to three callbacks: each Apply overload a subclass overrides, and Visit, which
    /// is always overridden. All three dispatcher and handle pairs go to director_connect in index
    /// order 0, 1, 2, with zero handles for those skipped.
    /// </summary>
    private void SwigDirectorConnect() {
      IntPtr swigDelegate0_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateCombinedRepresentationVisitor_0(SwigDirectorMethodApply__SWIG_0);
        swigDelegate0dispatcher = new SwigDelegateCombinedRepresentationVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
        GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        swigDelegate0_ = GCHandle.ToIntPtr(gch0);
      }
      IntPtr swigDelegate1_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateCombinedRepresentationVisitor_1(SwigDirectorMethodApply__SWIG_1);
        swigDelegate1dispatcher = new SwigDelegateCombinedRepresentationVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
        GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        swigDelegate1_ = GCHandle.ToIntPtr(gch1);
      }
      IntPtr swigDelegate2_ = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes2)) {
        swigDelegate2 = new SwigDelegateCombinedRepresentationVisitor_2(SwigDirectorMethodVisit);
        swigDelegate2dispatcher = new SwigDelegateCombinedRepresentationVisitor_2_Dispatcher(SwigDirectorVisit_Dispatcher);
        GCHandle gch2 = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
        swigDelegate2_ = GCHandle.ToIntPtr(gch2);
      }
      EvdaRexCorePINVOKE.evdarex_ModelData_Part_CombinedRepresentationVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0_, swigDelegate1dispatcher, swigDelegate1_, swigDelegate2dispatcher, swigDelegate2_);
    }

    /// <summary>
    /// Compares against CombinedRepresentationVisitor, so Apply counts as overridden only when a
    /// subclass redeclares it.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public |
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null/*Binder*/, methodTypes, null/*ParameterModifiers*/);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_Part.CombinedRepresentationVisitor));
      return hasDerivedMethod;
    }

    private void SwigDirectorMethodApply__SWIG_0(IntPtr theRep) {
      Apply((theRep == IntPtr.Zero) ? null : new ModelData_BRepRepresentation(theRep, true));
    }

    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.CombinedRepresentationVisitor.SwigDelegateCombinedRepresentationVisitor_0_Dispatcher))]
    private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateCombinedRepresentationVisitor_0_Handle, IntPtr theRep) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedRepresentationVisitor_0_Handle);
      SwigDelegateCombinedRepresentationVisitor_0 swigDelegateCombinedRepresentationVisitor_0 = (SwigDelegateCombinedRepresentationVisitor_0)gch.Target;
      swigDelegateCombinedRepresentationVisitor_0(theRep);
    }

    private void SwigDirectorMethodApply__SWIG_1(IntPtr theRep) {
      Apply((theRep == IntPtr.Zero) ? null : new ModelData_PolyRepresentation(theRep, true));
    }

    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.CombinedRepresentationVisitor.SwigDelegateCombinedRepresentationVisitor_1_Dispatcher))]
    private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateCombinedRepresentationVisitor_1_Handle, IntPtr theRep) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedRepresentationVisitor_1_Handle);
      SwigDelegateCombinedRepresentationVisitor_1 swigDelegateCombinedRepresentationVisitor_1 = (SwigDelegateCombinedRepresentationVisitor_1)gch.Target;
      swigDelegateCombinedRepresentationVisitor_1(theRep);
    }

    /// <summary>
    /// Wraps the pointer as an owning ModelData_Representation, or passes null for zero, and calls
    /// the subclass Visit.
    /// </summary>
    private void SwigDirectorMethodVisit(IntPtr theRep) {
      Visit((theRep == IntPtr.Zero) ? null : new ModelData_Representation(theRep, true));
    }

    /// <summary>
    /// Static callback for Visit. It resolves the handle to the delegate and forwards the pointer.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(ModelData_Part.CombinedRepresentationVisitor.SwigDelegateCombinedRepresentationVisitor_2_Dispatcher))]
    private static void SwigDirectorVisit_Dispatcher(IntPtr swigDelegateCombinedRepresentationVisitor_2_Handle, IntPtr theRep) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateCombinedRepresentationVisitor_2_Handle);
      SwigDelegateCombinedRepresentationVisitor_2 swigDelegateCombinedRepresentationVisitor_2 = (SwigDelegateCombinedRepresentationVisitor_2)gch.Target;
      swigDelegateCombinedRepresentationVisitor_2(theRep);
    }

    private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_BRepRepresentation) };
    private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_PolyRepresentation) };
    /// <summary>
    /// Index 2 selects Visit(ModelData_Representation).
    /// </summary>
    private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_Representation) };
    public delegate void SwigDelegateCombinedRepresentationVisitor_0(IntPtr theRep);
    public delegate void SwigDelegateCombinedRepresentationVisitor_0_Dispatcher(IntPtr swigDelegateCombinedRepresentationVisitor_0_Handle, IntPtr theRep);
    private SwigDelegateCombinedRepresentationVisitor_0 swigDelegate0;
    private SwigDelegateCombinedRepresentationVisitor_0_Dispatcher swigDelegate0dispatcher;
    public delegate void SwigDelegateCombinedRepresentationVisitor_1(IntPtr theRep);
    public delegate void SwigDelegateCombinedRepresentationVisitor_1_Dispatcher(IntPtr swigDelegateCombinedRepresentationVisitor_1_Handle, IntPtr theRep);
    private SwigDelegateCombinedRepresentationVisitor_1 swigDelegate1;
    private SwigDelegateCombinedRepresentationVisitor_1_Dispatcher swigDelegate1dispatcher;
    public delegate void SwigDelegateCombinedRepresentationVisitor_2(IntPtr theRep);
    public delegate void SwigDelegateCombinedRepresentationVisitor_2_Dispatcher(IntPtr swigDelegateCombinedRepresentationVisitor_2_Handle, IntPtr theRep);
    private SwigDelegateCombinedRepresentationVisitor_2 swigDelegate2;
    private SwigDelegateCombinedRepresentationVisitor_2_Dispatcher swigDelegate2dispatcher;
  }

  /// <summary>
  /// Walks the representations of one part through a native iterator. Typical use: while
  /// (it.HasNext()) { var r = it.Next(); ... }.
  /// </summary>
  public class RepresentationIterator : IDisposable {
    private HandleRef swigCPtr;
    /// <summary>
    /// Decides whether Dispose deletes the native iterator. It is set from the constructor
    /// argument.
    /// </summary>
    protected bool swigCMemOwn;

    public RepresentationIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_Part.RepresentationIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~RepresentationIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Deletes the native iterator only if it is owned, under the lock, then zeroes the pointer.
    /// The part it was built from is not touched.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_Part_RepresentationIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Builds an owned native iterator from the part's pointer. A null part is passed as a zero
    /// pointer.
    /// </summary>
    public RepresentationIterator(ModelData_Part thePart) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Part_RepresentationIterator(ModelData_Part.getCPtr(thePart)), true) {
    }

    /// <summary>
    /// Native query whose result is returned unchanged; call it before each Next.
    /// </summary>
    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Part_RepresentationIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Returns the next representation as a new owning wrapper, or null when the native call yields
    /// a zero pointer.
    /// </summary>
    public ModelData_Representation Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Part_RepresentationIterator_Next__SWIG_0(swigCPtr);
      return (cPtr == IntPtr.Zero) ? null : new ModelData_Representation(cPtr, true);
    }
  }
}

}
