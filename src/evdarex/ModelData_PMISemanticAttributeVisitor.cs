/*
 * Lets managed code act as a visitor over native semantic PMI attributes: a subclass overrides
 * fifteen Apply overloads, one per attribute kind, and native code calls back into them. The
 * parameterless constructor creates a native counterpart that this wrapper owns, then
 * SwigDirectorConnect wires up the callbacks. For each overload it runs a reflection check, builds
 * an instance delegate and a static dispatcher delegate, and passes every dispatcher, with a
 * GCHandle pointer to its instance delegate, into one native connect call. On a callback, the
 * static dispatcher turns the handle back into the instance delegate, which wraps the raw
 * attribute pointer in the matching managed type and calls Apply. The native pointer and its
 * ownership flag are shared by the finalizer, Dispose and getCPtr.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Abstract, so every concrete visitor must implement all fifteen Apply overloads. Within this
/// class, Apply is called only from the fifteen SwigDirectorMethodApply__SWIG_N wrappers.
/// </summary>
public abstract class ModelData_PMISemanticAttributeVisitor : IDisposable {
  /// <summary>
  /// Address of the native object paired with this wrapper. Dispose resets it to IntPtr.Zero, which
  /// is how a second Dispose or the finalizer learns there is nothing left to release. HandleRef
  /// keeps this wrapper reachable while a platform call that receives it is running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. The parameterless constructor sets it,
  /// and the (IntPtr, bool) constructor takes it from its caller. Dispose clears it before
  /// deleting, so the native delete runs at most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Slot 0 of fifteen. Each Apply overload matches an index N, shared by swigDelegateN,
  /// swigDelegateNdispatcher, swigMethodTypesN and SwigDirectorMethodApply__SWIG_N. That index also
  /// decides where its dispatcher and handle sit in the connect call, so renumbering one means
  /// renumbering all of them.
  /// </summary>
  public abstract void Apply(ModelData_PMIModifierAttribute theAttribute);

  /// <summary>
  /// Instance delegates, one per Apply overload, each bound to this object's
  /// SwigDirectorMethodApply__SWIG_N method. They live in fields because the GCHandle made for each
  /// one is weak and would not keep the delegate alive; the field ties the delegate's lifetime to
  /// this object. A slot stays null when its override check fails.
  /// </summary>
  private SwigDelegateModelData_PMISemanticAttributeVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_2 swigDelegate2;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_3 swigDelegate3;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_4 swigDelegate4;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_5 swigDelegate5;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_6 swigDelegate6;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_7 swigDelegate7;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_8 swigDelegate8;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_9 swigDelegate9;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_10 swigDelegate10;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_11 swigDelegate11;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_12 swigDelegate12;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_13 swigDelegate13;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_14 swigDelegate14;
  /// <summary>
  /// Dispatcher delegates for the static methods, handed to native code as callbacks. Holding them
  /// in fields stops the garbage collector from reclaiming a delegate while native code may still
  /// call through the function pointer made from it.
  /// </summary>
  private SwigDelegateModelData_PMISemanticAttributeVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_7_Dispatcher swigDelegate7dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_8_Dispatcher swigDelegate8dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_9_Dispatcher swigDelegate9dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_10_Dispatcher swigDelegate10dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_11_Dispatcher swigDelegate11dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_12_Dispatcher swigDelegate12dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_13_Dispatcher swigDelegate13dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVisitor_14_Dispatcher swigDelegate14dispatcher;

  /// <summary>
  /// Signature of the per-instance handler. It takes only the raw attribute pointer, because the
  /// target visitor is already bound into the delegate.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_0(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_1(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_2(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_3(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_4(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_5(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_6(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_7(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_8(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_9(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_10(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_11(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_12(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_13(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_14(IntPtr theAttribute);
  /// <summary>
  /// Signature of the callback that native code invokes. The first argument is the GCHandle pointer
  /// registered for that slot, which leads back to the visitor. The second is the raw attribute
  /// pointer.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_0_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_0_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_1_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_1_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_2_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_2_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_3_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_3_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_4_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_4_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_5_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_5_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_6_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_6_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_7_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_7_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_8_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_8_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_9_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_9_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_10_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_10_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_11_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_11_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_12_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_12_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_13_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_13_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVisitor_14_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_14_Handle, IntPtr theAttribute);

  /// <summary>
  /// Wraps an existing native pointer without calling SwigDirectorConnect, so no callbacks are
  /// registered on this path. cMemoryOwn decides whether Dispose deletes the native object. Passing
  /// IntPtr.Zero gives a wrapper that Dispose treats as already released.
  /// </summary>
  public ModelData_PMISemanticAttributeVisitor(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives the raw handle for platform calls. A null wrapper maps to a zero handle instead of
  /// throwing, so the native side receives a null pointer.
  /// </summary>
  public static HandleRef getCPtr(ModelData_PMISemanticAttributeVisitor obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path: Dispose(false) releases the owned native object if Dispose was never called.
  /// </summary>
  ~ModelData_PMISemanticAttributeVisitor() {
    Dispose(false);
  }

  /// <summary>
  /// Releases the native object now and removes this object from the finalizer queue, since the
  /// finalizer would have nothing left to do.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Releases at most once. The lock serialises Dispose with the finalizer thread, the zero-handle
  /// test turns repeat calls into no-ops, and swigCMemOwn is cleared before the native delete so an
  /// owned object is deleted only once. A wrapper that does not own its object only forgets the
  /// pointer. The disposing flag is not read here, so both paths do the same work.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticAttributeVisitor_csharp(swigCPtr);
        }
        // Reset whether or not the object was owned, so getCPtr returns a zero handle after
        // disposal.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Slots 1 through 14 follow the same pattern. Each SwigDirectorMethodApply__SWIG_N builds a
  /// wrapper of one static type, and C# overload resolution on that type decides which of these
  /// overloads it calls.
  /// </summary>
  public abstract void Apply(ModelData_PMIModifierWithValueAttribute theAttribute);

  public abstract void Apply(ModelData_PMIQualifierAttribute theAttribute);

  public abstract void Apply(ModelData_PMIPlusMinusBoundsAttribute theAttribute);

  public abstract void Apply(ModelData_PMIRangeAttribute theAttribute);

  public abstract void Apply(ModelData_PMILimitsAndFitsAttribute theAttribute);

  public abstract void Apply(ModelData_PMIDatumTargetAttribute theAttribute);

  public abstract void Apply(ModelData_PMIDatumRefAttribute theAttribute);

  public abstract void Apply(ModelData_PMIDatumRefCompartmentAttribute theAttribute);

  public abstract void Apply(ModelData_PMIMaximumValueAttribute theAttribute);

  public abstract void Apply(ModelData_PMIDisplacementAttribute theAttribute);

  public abstract void Apply(ModelData_PMILengthUnitAttribute theAttribute);

  public abstract void Apply(ModelData_PMIAngleUnitAttribute theAttribute);

  /// <summary>
  /// Slots 13 and 14 receive their wrappers differently from slots 0 to 12; see
  /// SwigDirectorMethodApply__SWIG_13.
  /// </summary>
  public abstract void Apply(ModelData_PMIMachiningAllowanceAttribute theAttribute);

  public abstract void Apply(ModelData_PMISurfaceTextureRequirementAttribute theAttribute);

  /// <summary>
  /// Creates a native counterpart owned by this wrapper, then wires up the callbacks. The order
  /// matters: SwigDirectorConnect passes swigCPtr to native code, so the chained constructor must
  /// set it first.
  /// </summary>
  public ModelData_PMISemanticAttributeVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticAttributeVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// For each slot N from 0 to 14, checks whether the Apply overload taking swigMethodTypesN is
  /// declared below this class. If it is, builds the instance and dispatcher delegates plus a weak
  /// GCHandle to the instance delegate, and keeps the handle's IntPtr form. If not, the handle
  /// stays IntPtr.Zero and the dispatcher field stays null. All thirty values then go to native
  /// code in one call.
  /// </summary>
  private void SwigDirectorConnect() {
    // Stays zero unless the override check for slot 0 passes.
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_0_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelData_PMISemanticAttributeVisitor_0(SwigDirectorMethodApply__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // Weak handle: it does not keep swigDelegate0 alive, which is why the delegate is also
      // stored in a field. The dispatcher later converts this IntPtr back into the handle.
      GCHandle gch = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_0_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_1_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_PMISemanticAttributeVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_1_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_2_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_PMISemanticAttributeVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_2_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_3_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelData_PMISemanticAttributeVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_3_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_4_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateModelData_PMISemanticAttributeVisitor_4(SwigDirectorMethodApply__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_4_Dispatcher(SwigDirectorApply__SWIG_4_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_4_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_5_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateModelData_PMISemanticAttributeVisitor_5(SwigDirectorMethodApply__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_5_Dispatcher(SwigDirectorApply__SWIG_5_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_5_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_6_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateModelData_PMISemanticAttributeVisitor_6(SwigDirectorMethodApply__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_6_Dispatcher(SwigDirectorApply__SWIG_6_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_6_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_7_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateModelData_PMISemanticAttributeVisitor_7(SwigDirectorMethodApply__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_7_Dispatcher(SwigDirectorApply__SWIG_7_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_7_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_8_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes8)) {
      swigDelegate8 = new SwigDelegateModelData_PMISemanticAttributeVisitor_8(SwigDirectorMethodApply__SWIG_8);
      swigDelegate8dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_8_Dispatcher(SwigDirectorApply__SWIG_8_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_8_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_9_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes9)) {
      swigDelegate9 = new SwigDelegateModelData_PMISemanticAttributeVisitor_9(SwigDirectorMethodApply__SWIG_9);
      swigDelegate9dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_9_Dispatcher(SwigDirectorApply__SWIG_9_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate9, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_9_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_10_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes10)) {
      swigDelegate10 = new SwigDelegateModelData_PMISemanticAttributeVisitor_10(SwigDirectorMethodApply__SWIG_10);
      swigDelegate10dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_10_Dispatcher(SwigDirectorApply__SWIG_10_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate10, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_10_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_11_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes11)) {
      swigDelegate11 = new SwigDelegateModelData_PMISemanticAttributeVisitor_11(SwigDirectorMethodApply__SWIG_11);
      swigDelegate11dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_11_Dispatcher(SwigDirectorApply__SWIG_11_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate11, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_11_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_12_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes12)) {
      swigDelegate12 = new SwigDelegateModelData_PMISemanticAttributeVisitor_12(SwigDirectorMethodApply__SWIG_12);
      swigDelegate12dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_12_Dispatcher(SwigDirectorApply__SWIG_12_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate12, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_12_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_13_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes13)) {
      swigDelegate13 = new SwigDelegateModelData_PMISemanticAttributeVisitor_13(SwigDirectorMethodApply__SWIG_13);
      swigDelegate13dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_13_Dispatcher(SwigDirectorApply__SWIG_13_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate13, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_13_Handle = GCHandle.ToIntPtr(gch);
    }
    IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_14_Handle = IntPtr.Zero;
    if(SwigDerivedClassHasMethod("Apply", swigMethodTypes14)) {
      swigDelegate14 = new SwigDelegateModelData_PMISemanticAttributeVisitor_14(SwigDirectorMethodApply__SWIG_14);
      swigDelegate14dispatcher = new SwigDelegateModelData_PMISemanticAttributeVisitor_14_Dispatcher(SwigDirectorApply__SWIG_14_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate14, GCHandleType.Weak);
      swigDelegateModelData_PMISemanticAttributeVisitor_14_Handle = GCHandle.ToIntPtr(gch);
    }
    // Arguments come in dispatcher-then-handle pairs for slots 0 to 14, in slot order. For any
    // slot whose check failed, a null dispatcher and a zero handle are passed.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_0_Handle, swigDelegate1dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_1_Handle, swigDelegate2dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_2_Handle, swigDelegate3dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_3_Handle, swigDelegate4dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_4_Handle, swigDelegate5dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_5_Handle, swigDelegate6dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_6_Handle, swigDelegate7dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_7_Handle, swigDelegate8dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_8_Handle, swigDelegate9dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_9_Handle, swigDelegate10dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_10_Handle, swigDelegate11dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_11_Handle, swigDelegate12dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_12_Handle, swigDelegate13dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_13_Handle, swigDelegate14dispatcher, swigDelegateModelData_PMISemanticAttributeVisitor_14_Handle);
  }

  /// <summary>
  /// Looks up the Apply overload whose parameter types are exactly methodTypes on the runtime type,
  /// public or not, then reports whether the class that declares it derives from this one. Every
  /// Apply here is abstract, so a concrete subclass must override each one; on such an object, each
  /// lookup finds the override and the check returns true.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMISemanticAttributeVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Slot 0 handler. A zero pointer becomes a null argument. Any other pointer is wrapped with true
  /// as the second constructor argument, the same flag this class's own constructor uses to mean
  /// the wrapper owns the native object.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIModifierAttribute(theAttribute, true));
  }

  /// <summary>
  /// A static callback marked with this attribute, which Mono's ahead-of-time platforms require for
  /// methods that native code calls through a delegate. It recovers the visitor's instance delegate
  /// from the handle and forwards the attribute pointer to it.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_0_Handle, IntPtr theAttribute) {
    // Turns the registered IntPtr back into a GCHandle. Its Target is the delegate stored in
    // swigDelegate0, bound to the visitor that registered it.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_0_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_0 d_0 = (SwigDelegateModelData_PMISemanticAttributeVisitor_0)gch.Target;
    d_0(theAttribute);
  }

  /// <summary>
  /// Slot 1: the same null-or-owned wrapping as slot 0, for
  /// ModelData_PMIModifierWithValueAttribute.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIModifierWithValueAttribute(theAttribute, true));
  }

  /// <summary>
  /// The dispatchers for slots 1 to 14 repeat slot 0's recovery, each casting Target to its own
  /// delegate type.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_1_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_1_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_1 d_1 = (SwigDelegateModelData_PMISemanticAttributeVisitor_1)gch.Target;
    d_1(theAttribute);
  }

  /// <summary>
  /// Slot 2: zero maps to null; otherwise an owned ModelData_PMIQualifierAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIQualifierAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_2_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_2_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_2 d_2 = (SwigDelegateModelData_PMISemanticAttributeVisitor_2)gch.Target;
    d_2(theAttribute);
  }

  /// <summary>
  /// Slot 3: zero maps to null; otherwise an owned ModelData_PMIPlusMinusBoundsAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIPlusMinusBoundsAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_3_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_3_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_3 d_3 = (SwigDelegateModelData_PMISemanticAttributeVisitor_3)gch.Target;
    d_3(theAttribute);
  }

  /// <summary>
  /// Slot 4 traced: native code with a range attribute at pointer p calls
  /// SwigDirectorApply__SWIG_4_Dispatcher with slot 4's handle and p. The handle's Target is
  /// swigDelegate4, which calls this method with p. Since p is not zero, it is wrapped as
  /// ModelData_PMIRangeAttribute, and the subclass's Apply for that type runs.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_4(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIRangeAttribute(theAttribute, true));
  }

  /// <summary>
  /// Cast to slot 4's delegate type; a handle from another slot would not match this type.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_4_Dispatcher))]
  private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_4_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_4_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_4 d_4 = (SwigDelegateModelData_PMISemanticAttributeVisitor_4)gch.Target;
    d_4(theAttribute);
  }

  /// <summary>
  /// Slot 5: zero maps to null; otherwise an owned ModelData_PMILimitsAndFitsAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_5(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMILimitsAndFitsAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_5_Dispatcher))]
  private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_5_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_5_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_5 d_5 = (SwigDelegateModelData_PMISemanticAttributeVisitor_5)gch.Target;
    d_5(theAttribute);
  }

  /// <summary>
  /// Slot 6: zero maps to null; otherwise an owned ModelData_PMIDatumTargetAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_6(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDatumTargetAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_6_Dispatcher))]
  private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_6_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_6_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_6 d_6 = (SwigDelegateModelData_PMISemanticAttributeVisitor_6)gch.Target;
    d_6(theAttribute);
  }

  /// <summary>
  /// Slot 7: zero maps to null; otherwise an owned ModelData_PMIDatumRefAttribute wrapper is passed
  /// to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_7(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDatumRefAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_7_Dispatcher))]
  private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_7_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_7_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_7 d_7 = (SwigDelegateModelData_PMISemanticAttributeVisitor_7)gch.Target;
    d_7(theAttribute);
  }

  /// <summary>
  /// Slot 8: zero maps to null; otherwise an owned ModelData_PMIDatumRefCompartmentAttribute
  /// wrapper is passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_8(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDatumRefCompartmentAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_8_Dispatcher))]
  private static void SwigDirectorApply__SWIG_8_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_8_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_8_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_8 d_8 = (SwigDelegateModelData_PMISemanticAttributeVisitor_8)gch.Target;
    d_8(theAttribute);
  }

  /// <summary>
  /// Slot 9: zero maps to null; otherwise an owned ModelData_PMIMaximumValueAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_9(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIMaximumValueAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_9_Dispatcher))]
  private static void SwigDirectorApply__SWIG_9_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_9_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_9_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_9 d_9 = (SwigDelegateModelData_PMISemanticAttributeVisitor_9)gch.Target;
    d_9(theAttribute);
  }

  /// <summary>
  /// Slot 10: zero maps to null; otherwise an owned ModelData_PMIDisplacementAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_10(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDisplacementAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_10_Dispatcher))]
  private static void SwigDirectorApply__SWIG_10_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_10_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_10_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_10 d_10 = (SwigDelegateModelData_PMISemanticAttributeVisitor_10)gch.Target;
    d_10(theAttribute);
  }

  /// <summary>
  /// Slot 11: zero maps to null; otherwise an owned ModelData_PMILengthUnitAttribute wrapper is
  /// passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_11(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMILengthUnitAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_11_Dispatcher))]
  private static void SwigDirectorApply__SWIG_11_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_11_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_11_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_11 d_11 = (SwigDelegateModelData_PMISemanticAttributeVisitor_11)gch.Target;
    d_11(theAttribute);
  }

  /// <summary>
  /// Slot 12, the last with the null-or-owned rule: zero maps to null; otherwise an owned
  /// ModelData_PMIAngleUnitAttribute wrapper is passed to Apply.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_12(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIAngleUnitAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_12_Dispatcher))]
  private static void SwigDirectorApply__SWIG_12_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_12_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_12_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_12 d_12 = (SwigDelegateModelData_PMISemanticAttributeVisitor_12)gch.Target;
    d_12(theAttribute);
  }

  private void SwigDirectorMethodApply__SWIG_13(IntPtr theAttribute) {
    // Slot 13 differs from slots 0 to 12. There is no zero check, so a zero pointer still produces
    // a wrapper around IntPtr.Zero instead of a null argument. The second argument is false, which
    // in this class's own constructor means the wrapper does not own the native object.
    Apply(new ModelData_PMIMachiningAllowanceAttribute(theAttribute, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_13_Dispatcher))]
  private static void SwigDirectorApply__SWIG_13_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_13_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_13_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_13 d_13 = (SwigDelegateModelData_PMISemanticAttributeVisitor_13)gch.Target;
    d_13(theAttribute);
  }

  private void SwigDirectorMethodApply__SWIG_14(IntPtr theAttribute) {
    // Slot 14 follows slot 13's rule: there is no zero check, and false is passed as the ownership
    // argument.
    Apply(new ModelData_PMISurfaceTextureRequirementAttribute(theAttribute, false));
  }

  /// <summary>
  /// Final dispatcher; it pairs with the last dispatcher-and-handle arguments in the connect call.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVisitor_14_Dispatcher))]
  private static void SwigDirectorApply__SWIG_14_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVisitor_14_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVisitor_14_Handle);
    SwigDelegateModelData_PMISemanticAttributeVisitor_14 d_14 = (SwigDelegateModelData_PMISemanticAttributeVisitor_14)gch.Target;
    d_14(theAttribute);
  }

  /// <summary>
  /// Parameter type lists for the reflection check, indexed like the delegate slots. They are
  /// static, so their initializers run before any instance constructor and are ready when
  /// SwigDirectorConnect reads them. Each must name the same type as the wrapper built in the
  /// matching SwigDirectorMethodApply__SWIG_N; otherwise the check would inspect a different
  /// overload from the one the callback calls.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_PMIModifierAttribute) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_PMIModifierWithValueAttribute) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_PMIQualifierAttribute) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_PMIPlusMinusBoundsAttribute) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_PMIRangeAttribute) };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(ModelData_PMILimitsAndFitsAttribute) };
  private static Type[] swigMethodTypes6 = new Type[] { typeof(ModelData_PMIDatumTargetAttribute) };
  private static Type[] swigMethodTypes7 = new Type[] { typeof(ModelData_PMIDatumRefAttribute) };
  private static Type[] swigMethodTypes8 = new Type[] { typeof(ModelData_PMIDatumRefCompartmentAttribute) };
  private static Type[] swigMethodTypes9 = new Type[] { typeof(ModelData_PMIMaximumValueAttribute) };
  private static Type[] swigMethodTypes10 = new Type[] { typeof(ModelData_PMIDisplacementAttribute) };
  private static Type[] swigMethodTypes11 = new Type[] { typeof(ModelData_PMILengthUnitAttribute) };
  private static Type[] swigMethodTypes12 = new Type[] { typeof(ModelData_PMIAngleUnitAttribute) };
  private static Type[] swigMethodTypes13 = new Type[] { typeof(ModelData_PMIMachiningAllowanceAttribute) };
  /// <summary>
  /// Last entry, read by the slot 14 check just before the connect call.
  /// </summary>
  private static Type[] swigMethodTypes14 = new Type[] { typeof(ModelData_PMISurfaceTextureRequirementAttribute) };
}

}
