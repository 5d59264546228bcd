/*
 * Wraps a native visitor object so managed code can call it for fifteen attribute types, and so a
 * managed subclass can receive those calls back from native code. Each wrapper holds a pointer to
 * its native counterpart. The public constructor creates that native object and then connects
 * callbacks, while the pointer constructor wraps an existing object without connecting anything.
 * For each Apply overload, reflection checks whether the runtime type overrides it; managed calls
 * then pick one of two native entry points, and native calls arrive through a static dispatcher
 * that finds a per-instance delegate and runs the matching override. Dispose deletes the native
 * object only when this wrapper owns it.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Visitor for the PMISemanticAttribute classes without return value.
/// </summary>
public class ModelData_PMISemanticAttributeVoidVisitor : ModelData_PMISemanticAttributeVisitor {
  /// <summary>
  /// Pointer to this class's native object, kept apart from the base class's pointer, which gets
  /// the upcast value. The HandleRef pairs the pointer with this wrapper, so the wrapper stays
  /// reachable for the length of each native call it is passed to.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// Wraps an existing native object: the base class is given the value returned by the upcast
  /// entry point, and this class keeps the raw cPtr. cMemoryOwn decides whether Dispose may delete
  /// the native object. This constructor does not call SwigDirectorConnect, so a wrapper made this
  /// way has no callbacks wired.
  /// </summary>
  public ModelData_PMISemanticAttributeVoidVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
    // Set after the base constructor has run, so swigCPtr is valid before any method of this class
    // can use it.
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Gives the handle that P/Invoke calls take for obj. Apply uses the same getCPtr pattern to pass
  /// attribute wrappers.
  /// </summary>
  public static HandleRef getCPtr(ModelData_PMISemanticAttributeVoidVisitor obj) {
    // A null obj yields a HandleRef with a zero pointer instead of throwing, so a null argument is
    // passed to native code as a zero pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Releases the native object at most once. The disposing flag is not checked here; it is only
  /// forwarded to the base class.
  /// </summary>
  protected override void Dispose(bool disposing) {
    // Locking on this makes concurrent Dispose calls on the same wrapper run one after another, so
    // only one of them can see a nonzero handle with ownership still set.
    lock(this) {
      // After a first Dispose the handle is zero, so a repeat call skips straight to base.Dispose.
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Only an owning wrapper deletes the native object; a non-owning one just forgets its
        // pointer.
        if (swigCMemOwn) {
          // The flag is cleared before the delete call, so if that call throws, a later Dispose
          // will not try to delete the same object again.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISemanticAttributeVoidVisitor_csharp(swigCPtr);
        }
        // Zeroing the handle marks the wrapper as released. From then on getCPtr returns a zero
        // pointer, and any later Apply passes a zero visitor pointer to native code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs on every path, including repeat calls and non-owning wrappers, so the base class
      // always gets to release whatever it holds through its own pointer.
      base.Dispose(disposing);
    }
  }

/// <summary>
/// Apply method for the PMIModifierAttribute.
/// </summary>
  public override void Apply(ModelData_PMIModifierAttribute theAttribute) {
  // The entry point is chosen by reflection on every call. If the runtime type declares its own
  // override of this overload, this body only runs when that override calls base.Apply, and then
  // the ApplySwigExplicit entry point is taken. Otherwise the plain Apply__SWIG_0 entry point is
  // used.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_0(swigCPtr, ModelData_PMIModifierAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_0(swigCPtr, ModelData_PMIModifierAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIModifierWithValueAttribute.
/// </summary>
  public override void Apply(ModelData_PMIModifierWithValueAttribute theAttribute) {
  // A null theAttribute is not rejected here; getCPtr turns it into a zero pointer, and the native
  // entry point receives that as is.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_1(swigCPtr, ModelData_PMIModifierWithValueAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_1(swigCPtr, ModelData_PMIModifierWithValueAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIQualifierAttribute.
/// </summary>
  public override void Apply(ModelData_PMIQualifierAttribute theAttribute) {
  // Index 2 is used in three places: swigMethodTypes2 and both __SWIG_2 entry points. Changing one
  // of them without the others would pair this overload with another attribute type's check or
  // native function.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_2(swigCPtr, ModelData_PMIQualifierAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_2(swigCPtr, ModelData_PMIQualifierAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIPlusMinusBoundsAttribute.
/// </summary>
  public override void Apply(ModelData_PMIPlusMinusBoundsAttribute theAttribute) {
  // Because SwigDerivedClassHasMethod calls GetMethod each time, every call of this or any sibling
  // overload pays one reflection lookup before the native call.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_3(swigCPtr, ModelData_PMIPlusMinusBoundsAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_3(swigCPtr, ModelData_PMIPlusMinusBoundsAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIRangeAttribute.
/// </summary>
  public override void Apply(ModelData_PMIRangeAttribute theAttribute) {
  // Example: a subclass that overrides only this range overload takes the plain path in the other
  // fourteen overloads, and the explicit path here when its override calls base.Apply with a range
  // attribute.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_4(swigCPtr, ModelData_PMIRangeAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_4(swigCPtr, ModelData_PMIRangeAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMILimitsAndFitsAttribute.
/// </summary>
  public override void Apply(ModelData_PMILimitsAndFitsAttribute theAttribute) {
  // No exception check follows this call, so the result of the native entry point is not inspected
  // on the managed side.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_5(swigCPtr, ModelData_PMILimitsAndFitsAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_5(swigCPtr, ModelData_PMILimitsAndFitsAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIDatumTargetAttribute.
/// </summary>
  public override void Apply(ModelData_PMIDatumTargetAttribute theAttribute) {
  // Same dispatch as overload 0, keyed on swigMethodTypes6 and the __SWIG_6 entry points.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_6(swigCPtr, ModelData_PMIDatumTargetAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_6(swigCPtr, ModelData_PMIDatumTargetAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIDatumRefAttribute.
/// </summary>
  public override void Apply(ModelData_PMIDatumRefAttribute theAttribute) {
  // Same dispatch, keyed on swigMethodTypes7; getCPtr of a disposed attribute wrapper gives a zero
  // pointer, which is passed on unchanged.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_7(swigCPtr, ModelData_PMIDatumRefAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_7(swigCPtr, ModelData_PMIDatumRefAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIDatumRefCompartmentAttribute.
/// </summary>
  public override void Apply(ModelData_PMIDatumRefCompartmentAttribute theAttribute) {
  // Same dispatch, keyed on swigMethodTypes8 and the __SWIG_8 entry points.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes8)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_8(swigCPtr, ModelData_PMIDatumRefCompartmentAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_8(swigCPtr, ModelData_PMIDatumRefCompartmentAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIMaximumValueAttribute.
/// </summary>
  public override void Apply(ModelData_PMIMaximumValueAttribute theAttribute) {
  // Same dispatch, keyed on swigMethodTypes9 and the __SWIG_9 entry points.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes9)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_9(swigCPtr, ModelData_PMIMaximumValueAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_9(swigCPtr, ModelData_PMIMaximumValueAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIDisplacementAttribute.
/// </summary>
  public override void Apply(ModelData_PMIDisplacementAttribute theAttribute) {
  // Same dispatch, keyed on swigMethodTypes10; the visitor handle swigCPtr is passed first and the
  // attribute handle second, in every overload.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes10)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_10(swigCPtr, ModelData_PMIDisplacementAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_10(swigCPtr, ModelData_PMIDisplacementAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMILengthUnitAttribute.
/// </summary>
  public override void Apply(ModelData_PMILengthUnitAttribute theAttribute) {
  // Same dispatch, keyed on swigMethodTypes11 and the __SWIG_11 entry points.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes11)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_11(swigCPtr, ModelData_PMILengthUnitAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_11(swigCPtr, ModelData_PMILengthUnitAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIAngleUnitAttribute.
/// </summary>
  public override void Apply(ModelData_PMIAngleUnitAttribute theAttribute) {
  // Same dispatch, keyed on swigMethodTypes12; this is the last overload with no exception check
  // after the call.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes12)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_12(swigCPtr, ModelData_PMIAngleUnitAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_12(swigCPtr, ModelData_PMIAngleUnitAttribute.getCPtr(theAttribute));
  }

/// <summary>
/// Apply method for the PMIMachiningAllowanceAttribute.
/// </summary>
  public override void Apply(ModelData_PMIMachiningAllowanceAttribute theAttribute) {
  // Dispatch is the same as in the earlier overloads; what differs is the check on the next line.
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes13)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_13(swigCPtr, ModelData_PMIMachiningAllowanceAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_13(swigCPtr, ModelData_PMIMachiningAllowanceAttribute.getCPtr(theAttribute));
    // Unlike overloads 0 through 12, this one checks the pending-exception slot after the native
    // call. Any exception recorded there during the call is retrieved and thrown to the managed
    // caller.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

/// <summary>
/// Apply method for the PMISurfaceTextureRequirementAttribute.
/// </summary>
  public override void Apply(ModelData_PMISurfaceTextureRequirementAttribute theAttribute) {
  if (SwigDerivedClassHasMethod("Apply", swigMethodTypes14)) EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_ApplySwigExplicitModelData_PMISemanticAttributeVoidVisitor__SWIG_14(swigCPtr, ModelData_PMISurfaceTextureRequirementAttribute.getCPtr(theAttribute)); else EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_Apply__SWIG_14(swigCPtr, ModelData_PMISurfaceTextureRequirementAttribute.getCPtr(theAttribute));
    // Same check as overload 13. Retrieve is only called when Pending is set, so a call with
    // nothing recorded returns normally.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates a new native object and marks this wrapper as its owner by passing true. The chained
  /// constructor sets swigCPtr first, which SwigDirectorConnect needs.
  /// </summary>
  public ModelData_PMISemanticAttributeVoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISemanticAttributeVoidVisitor_csharp(), true) {
    // GetType() already returns the most-derived type while this constructor runs, so overrides in
    // a subclass are found even though the subclass constructor body has not run yet.
    SwigDirectorConnect();
  }

  /// <summary>
  /// For each of the fifteen overloads the runtime type overrides, builds an instance delegate, a
  /// dispatcher delegate and a handle pointer, then passes all fifteen dispatcher and pointer pairs
  /// to the native connect function in one call. Example: a subclass overriding only the range
  /// overload ends up with pair 4 set and fourteen pairs of null dispatcher and zero pointer.
  /// </summary>
  private void SwigDirectorConnect() {
    // Stays zero unless overload 0 is overridden; in that case it is passed together with a null
    // dispatcher.
    IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
      // Instance delegate bound to this object; it wraps the incoming pointer and calls the
      // virtual Apply, which reaches the subclass override.
      swigDelegate0 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0(SwigDirectorMethodApply__SWIG_0);
      // The dispatcher targets a static method, so native code can call it without holding a
      // managed reference; it finds the instance delegate again through the handle pointer.
      swigDelegate0dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Dispatcher(SwigDirectorApply__SWIG_0_Dispatcher);
      // A weak handle does not keep the delegate alive on its own. The delegate stays reachable
      // through the swigDelegate0 field, so it lives as long as this visitor does.
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      // The handle becomes a plain pointer value, which the dispatcher later receives as its first
      // argument.
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }
    IntPtr swigDelegate1gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1(SwigDirectorMethodApply__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Dispatcher(SwigDirectorApply__SWIG_1_Dispatcher);
      GCHandle swigDelegate1gcHandle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegate1gcHandlePtr = GCHandle.ToIntPtr(swigDelegate1gcHandle);
    }
    IntPtr swigDelegate2gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2(SwigDirectorMethodApply__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Dispatcher(SwigDirectorApply__SWIG_2_Dispatcher);
      GCHandle swigDelegate2gcHandle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigDelegate2gcHandlePtr = GCHandle.ToIntPtr(swigDelegate2gcHandle);
    }
    IntPtr swigDelegate3gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3(SwigDirectorMethodApply__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Dispatcher(SwigDirectorApply__SWIG_3_Dispatcher);
      GCHandle swigDelegate3gcHandle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigDelegate3gcHandlePtr = GCHandle.ToIntPtr(swigDelegate3gcHandle);
    }
    IntPtr swigDelegate4gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4(SwigDirectorMethodApply__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Dispatcher(SwigDirectorApply__SWIG_4_Dispatcher);
      GCHandle swigDelegate4gcHandle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      swigDelegate4gcHandlePtr = GCHandle.ToIntPtr(swigDelegate4gcHandle);
    }
    IntPtr swigDelegate5gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5(SwigDirectorMethodApply__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Dispatcher(SwigDirectorApply__SWIG_5_Dispatcher);
      GCHandle swigDelegate5gcHandle = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      swigDelegate5gcHandlePtr = GCHandle.ToIntPtr(swigDelegate5gcHandle);
    }
    IntPtr swigDelegate6gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6(SwigDirectorMethodApply__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Dispatcher(SwigDirectorApply__SWIG_6_Dispatcher);
      GCHandle swigDelegate6gcHandle = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      swigDelegate6gcHandlePtr = GCHandle.ToIntPtr(swigDelegate6gcHandle);
    }
    IntPtr swigDelegate7gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7(SwigDirectorMethodApply__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Dispatcher(SwigDirectorApply__SWIG_7_Dispatcher);
      GCHandle swigDelegate7gcHandle = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      swigDelegate7gcHandlePtr = GCHandle.ToIntPtr(swigDelegate7gcHandle);
    }
    IntPtr swigDelegate8gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes8)) {
      swigDelegate8 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8(SwigDirectorMethodApply__SWIG_8);
      swigDelegate8dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Dispatcher(SwigDirectorApply__SWIG_8_Dispatcher);
      GCHandle swigDelegate8gcHandle = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
      swigDelegate8gcHandlePtr = GCHandle.ToIntPtr(swigDelegate8gcHandle);
    }
    IntPtr swigDelegate9gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes9)) {
      swigDelegate9 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9(SwigDirectorMethodApply__SWIG_9);
      swigDelegate9dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Dispatcher(SwigDirectorApply__SWIG_9_Dispatcher);
      GCHandle swigDelegate9gcHandle = GCHandle.Alloc(swigDelegate9, GCHandleType.Weak);
      swigDelegate9gcHandlePtr = GCHandle.ToIntPtr(swigDelegate9gcHandle);
    }
    IntPtr swigDelegate10gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes10)) {
      swigDelegate10 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10(SwigDirectorMethodApply__SWIG_10);
      swigDelegate10dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Dispatcher(SwigDirectorApply__SWIG_10_Dispatcher);
      GCHandle swigDelegate10gcHandle = GCHandle.Alloc(swigDelegate10, GCHandleType.Weak);
      swigDelegate10gcHandlePtr = GCHandle.ToIntPtr(swigDelegate10gcHandle);
    }
    IntPtr swigDelegate11gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes11)) {
      swigDelegate11 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11(SwigDirectorMethodApply__SWIG_11);
      swigDelegate11dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Dispatcher(SwigDirectorApply__SWIG_11_Dispatcher);
      GCHandle swigDelegate11gcHandle = GCHandle.Alloc(swigDelegate11, GCHandleType.Weak);
      swigDelegate11gcHandlePtr = GCHandle.ToIntPtr(swigDelegate11gcHandle);
    }
    IntPtr swigDelegate12gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes12)) {
      swigDelegate12 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12(SwigDirectorMethodApply__SWIG_12);
      swigDelegate12dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Dispatcher(SwigDirectorApply__SWIG_12_Dispatcher);
      GCHandle swigDelegate12gcHandle = GCHandle.Alloc(swigDelegate12, GCHandleType.Weak);
      swigDelegate12gcHandlePtr = GCHandle.ToIntPtr(swigDelegate12gcHandle);
    }
    IntPtr swigDelegate13gcHandlePtr = IntPtr.Zero;
    // Slots 13 and 14 are connected the same way, but their instance methods wrap the attribute
    // pointer differently from slots 0 through 12.
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes13)) {
      swigDelegate13 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13(SwigDirectorMethodApply__SWIG_13);
      swigDelegate13dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Dispatcher(SwigDirectorApply__SWIG_13_Dispatcher);
      GCHandle swigDelegate13gcHandle = GCHandle.Alloc(swigDelegate13, GCHandleType.Weak);
      swigDelegate13gcHandlePtr = GCHandle.ToIntPtr(swigDelegate13gcHandle);
    }
    IntPtr swigDelegate14gcHandlePtr = IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Apply", swigMethodTypes14)) {
      swigDelegate14 = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14(SwigDirectorMethodApply__SWIG_14);
      swigDelegate14dispatcher = new SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Dispatcher(SwigDirectorApply__SWIG_14_Dispatcher);
      GCHandle swigDelegate14gcHandle = GCHandle.Alloc(swigDelegate14, GCHandleType.Weak);
      swigDelegate14gcHandlePtr = GCHandle.ToIntPtr(swigDelegate14gcHandle);
    }
    // Arguments go in dispatcher-then-pointer pairs for slots 0 through 14, in index order. The
    // dispatcher delegates are also kept in fields, which stops the garbage collector from
    // reclaiming them while native code may still call them as function pointers.
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISemanticAttributeVoidVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0gcHandlePtr, swigDelegate1dispatcher, swigDelegate1gcHandlePtr, swigDelegate2dispatcher, swigDelegate2gcHandlePtr, swigDelegate3dispatcher, swigDelegate3gcHandlePtr, swigDelegate4dispatcher, swigDelegate4gcHandlePtr, swigDelegate5dispatcher, swigDelegate5gcHandlePtr, swigDelegate6dispatcher, swigDelegate6gcHandlePtr, swigDelegate7dispatcher, swigDelegate7gcHandlePtr, swigDelegate8dispatcher, swigDelegate8gcHandlePtr, swigDelegate9dispatcher, swigDelegate9gcHandlePtr, swigDelegate10dispatcher, swigDelegate10gcHandlePtr, swigDelegate11dispatcher, swigDelegate11gcHandlePtr, swigDelegate12dispatcher, swigDelegate12gcHandlePtr, swigDelegate13dispatcher, swigDelegate13gcHandlePtr, swigDelegate14dispatcher, swigDelegate14gcHandlePtr);
  }

  /// <summary>
  /// Reports whether the runtime type, rather than this class, declares the named method with
  /// exactly the given parameter types.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // The exact parameter array selects one Apply overload out of fifteen. This class declares a
    // public Apply for each of the fifteen type arrays below, so the lookup finds a method for
    // each of them.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // If no subclass overrides the method, DeclaringType is this class, and Type.IsSubclassOf
    // returns false for a type compared with itself, so the result is false. If a class deriving
    // from this one declares the override, the result is true.
    bool hasDerived = (methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_PMISemanticAttributeVoidVisitor)));
    return hasDerived;
  }

  /// <summary>
  /// Runs when native code calls back through swigDelegate0. A zero pointer becomes null; any other
  /// pointer gets a new wrapper created with cMemoryOwn true, so that wrapper is marked as owning
  /// the attribute.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_0(IntPtr theAttribute) {
    // A fresh wrapper is made on each callback, so attributes received in different calls are
    // never the same managed object, even for the same pointer.
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIModifierAttribute(theAttribute, true));
  }

  /// <summary>
  /// The attribute names the dispatcher delegate type through which this static method is handed to
  /// native code.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Dispatcher))]
  private static void SwigDirectorApply__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Handle, IntPtr theAttribute) {
    // Turns the pointer made in SwigDirectorConnect back into the handle.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Handle);
    // If the delegate had been collected, Target would be null and the call below would throw a
    // NullReferenceException; the swigDelegate0 field prevents that while the visitor is alive.
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0)gch.Target;
    // Passes the attribute pointer unchanged to the instance method, which does the null mapping
    // and wrapping.
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 1; same zero-to-null mapping and owning wrapper as slot 0.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_1(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIModifierWithValueAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Dispatcher))]
  private static void SwigDirectorApply__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 2; the pointer is wrapped as a qualifier attribute with cMemoryOwn true.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_2(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIQualifierAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Dispatcher))]
  private static void SwigDirectorApply__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 3, handled like slot 0 but with the plus-minus bounds wrapper type.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_3(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIPlusMinusBoundsAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Dispatcher))]
  private static void SwigDirectorApply__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 4; only runs if a subclass overrode the range overload, since otherwise no
  /// delegate was created.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_4(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIRangeAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Dispatcher))]
  private static void SwigDirectorApply__SWIG_4_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 5; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_5(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMILimitsAndFitsAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Dispatcher))]
  private static void SwigDirectorApply__SWIG_5_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 6; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_6(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDatumTargetAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Dispatcher))]
  private static void SwigDirectorApply__SWIG_6_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 7; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_7(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDatumRefAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Dispatcher))]
  private static void SwigDirectorApply__SWIG_7_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 8; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_8(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDatumRefCompartmentAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Dispatcher))]
  private static void SwigDirectorApply__SWIG_8_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 9; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_9(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIMaximumValueAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Dispatcher))]
  private static void SwigDirectorApply__SWIG_9_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 10; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_10(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIDisplacementAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Dispatcher))]
  private static void SwigDirectorApply__SWIG_10_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 11; same zero check and owning wrapper.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_11(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMILengthUnitAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Dispatcher))]
  private static void SwigDirectorApply__SWIG_11_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Callback for slot 12; the last slot that maps a zero pointer to null.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_12(IntPtr theAttribute) {
    Apply((theAttribute == IntPtr.Zero) ? null : new ModelData_PMIAngleUnitAttribute(theAttribute, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Dispatcher))]
  private static void SwigDirectorApply__SWIG_12_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Handle, IntPtr theAttribute) {
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Unlike slots 0 through 12, the pointer goes straight to the constructor with no zero check,
  /// and the wrapper is created with cMemoryOwn false, so it is not marked as owning the attribute.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_13(IntPtr theAttribute) {
    // The override always receives a wrapper object, even when the incoming pointer is zero.
    Apply(new ModelData_PMIMachiningAllowanceAttribute(theAttribute, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Dispatcher))]
  private static void SwigDirectorApply__SWIG_13_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Handle, IntPtr theAttribute) {
    // Same handle lookup as the other dispatchers; the handle pointer must come from slot 13 for
    // the cast to succeed.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Handled like slot 13: no zero check, and the wrapper is created with cMemoryOwn false.
  /// </summary>
  private void SwigDirectorMethodApply__SWIG_14(IntPtr theAttribute) {
    Apply(new ModelData_PMISurfaceTextureRequirementAttribute(theAttribute, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Dispatcher))]
  private static void SwigDirectorApply__SWIG_14_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Handle, IntPtr theAttribute) {
    // Same handle lookup; a handle from another slot would make this cast throw
    // InvalidCastException.
    GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Handle);
    SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14 callbackDelegate = (SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14)gch.Target;
    callbackDelegate(theAttribute);
  }

  /// <summary>
  /// Instance delegates, one per overload index. They are the only strong references to what the
  /// weak handles point at, so setting one of them to null while native code can still call back
  /// would let the handle's target be collected.
  /// </summary>
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0 swigDelegate0;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1 swigDelegate1;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2 swigDelegate2;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3 swigDelegate3;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4 swigDelegate4;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5 swigDelegate5;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6 swigDelegate6;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7 swigDelegate7;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8 swigDelegate8;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9 swigDelegate9;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10 swigDelegate10;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11 swigDelegate11;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12 swigDelegate12;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13 swigDelegate13;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14 swigDelegate14;
  /// <summary>
  /// Dispatcher delegates handed to native code; each stays null for an overload the runtime type
  /// does not override.
  /// </summary>
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Dispatcher swigDelegate7dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Dispatcher swigDelegate8dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Dispatcher swigDelegate9dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Dispatcher swigDelegate10dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Dispatcher swigDelegate11dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Dispatcher swigDelegate12dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Dispatcher swigDelegate13dispatcher;
  private SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Dispatcher swigDelegate14dispatcher;

  /// <summary>
  /// Parameter signatures for the reflection lookup. Index n here must match delegate n, dispatcher
  /// n and the __SWIG_n entry points. They are static, so all instances share them.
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
  private static Type[] swigMethodTypes14 = new Type[] { typeof(ModelData_PMISurfaceTextureRequirementAttribute) };
  /// <summary>
  /// Per-instance callback signature: it takes only the attribute pointer, because the visitor is
  /// already bound into the delegate.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0(IntPtr theAttribute);
  /// <summary>
  /// Dispatcher signature: the extra first argument is the handle pointer that identifies which
  /// instance delegate to call.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_0_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1(IntPtr theAttribute);
  /// <summary>
  /// The declarations are in name order, so 10 through 14 come before 2; only the names link them
  /// to their slots.
  /// </summary>
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_10_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_11_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_12_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_13_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_14_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_1_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_2_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_3_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_4_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_5_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_6_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_7_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_8_Handle, IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9(IntPtr theAttribute);
  public delegate void SwigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Dispatcher(IntPtr swigDelegateModelData_PMISemanticAttributeVoidVisitor_9_Handle, IntPtr theAttribute);
}
}
