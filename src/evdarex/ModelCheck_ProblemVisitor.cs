/*
 * Wraps a native problem-visitor object so managed code can call its nine Visit overloads and can
 * also subclass it to receive those calls back from native code. Each instance holds a pointer to
 * the native object in swigCPtr and an ownership flag that decides whether Dispose deletes that
 * object. The parameterless constructor creates the native object and then runs
 * SwigDirectorConnect, which uses reflection to find the Visit overloads a subclass declares and
 * registers a callback only for those. A native callback enters a static dispatcher, which
 * recovers the instance's delegate from a GCHandle, wraps the raw problem pointer and calls the
 * virtual Visit overload. Managed calls to Visit go the other way and pick one of two native entry
 * points by the same reflection test.
 */
namespace evdarex {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Disposal happens through Dispose or falls back to the finalizer; once disposed, swigCPtr holds a
/// zero pointer and the wrapper no longer refers to any native object.
/// </summary>
public class ModelCheck_ProblemVisitor : IDisposable {
  /// <summary>
  /// The HandleRef pairs the native pointer with this wrapper, so the wrapper stays reachable for
  /// the whole of any P/Invoke call that receives it.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; Dispose clears it before deleting, so
  /// the delete is attempted at most once per wrapper.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps an existing native pointer without creating anything and without calling
  /// SwigDirectorConnect. Pass cMemoryOwn as true only when this wrapper should delete the object
  /// on Dispose, and false when the object is owned elsewhere.
  /// </summary>
  public ModelCheck_ProblemVisitor(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Static so it can accept null: a null wrapper yields a HandleRef with a zero pointer, which is
  /// how a missing argument reaches native code.
  /// </summary>
  public static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelCheck_ProblemVisitor obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization; it passes
  /// false to mark the finalizer path.
  /// </summary>
  ~ModelCheck_ProblemVisitor() {
    Dispose(false);
  }

  /// <summary>
  /// Releases the native object now, if owned, and then removes this object from the finalizer
  /// queue so the same work does not run again later.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Locks on the instance so that Dispose racing with another thread cannot delete the native
  /// object twice. The zero check makes repeated calls no-ops, because the first call leaves the
  /// pointer at zero. The disposing flag is not read, so the same steps run from both Dispose and
  /// the finalizer.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the native delete, so if the delete throws, a later pass
          // skips the delete and only resets the pointer.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelCheck_ProblemVisitor_csharp(swigCPtr);
        }
        // The reset happens whether or not the object was owned, so a non-owning wrapper also
        // stops referring to the native object after Dispose.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// If the runtime type declares its own Visit(ModelCheck_CurveContinuityProblem), the
  /// SwigExplicit entry point is called; otherwise the plain one is. A null arg0 goes through
  /// getCPtr as a zero pointer. Afterwards, any exception left pending in
  /// EvdaRexCorePINVOKE.SWIGPendingException is retrieved and thrown here, so a failure recorded
  /// during the native call surfaces as a managed exception from Visit.
  /// </summary>
  public virtual void Visit(ModelCheck_CurveContinuityProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes0)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_0(swigCPtr, ModelCheck_CurveContinuityProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_0(swigCPtr, ModelCheck_CurveContinuityProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// This overload follows the same pattern with index 1. Each index ties together a type array, a
  /// delegate pair, a director method and two native entry points, so all of these must stay in
  /// step if overloads are added or reordered.
  /// </summary>
  public virtual void Visit(ModelCheck_PCurveContinuityProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes1)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_1(swigCPtr, ModelCheck_PCurveContinuityProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_1(swigCPtr, ModelCheck_PCurveContinuityProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Visit(ModelCheck_EdgeToleranceProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes2)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_2(swigCPtr, ModelCheck_EdgeToleranceProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_2(swigCPtr, ModelCheck_EdgeToleranceProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Visit(ModelCheck_IntersectionProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes3)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_3(swigCPtr, ModelCheck_IntersectionProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_3(swigCPtr, ModelCheck_IntersectionProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The reflection lookup in SwigDerivedClassHasMethod runs on every Visit call, not just once at
  /// construction.
  /// </summary>
  public virtual void Visit(ModelCheck_OverlapProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes4)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_4(swigCPtr, ModelCheck_OverlapProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_4(swigCPtr, ModelCheck_OverlapProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Visit(ModelCheck_SizeProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes5)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_5(swigCPtr, ModelCheck_SizeProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_5(swigCPtr, ModelCheck_SizeProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Visit(ModelCheck_SurfaceContinuityProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes6)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_6(swigCPtr, ModelCheck_SurfaceContinuityProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_6(swigCPtr, ModelCheck_SurfaceContinuityProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void Visit(ModelCheck_TopologyProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes7)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_7(swigCPtr, ModelCheck_TopologyProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_7(swigCPtr, ModelCheck_TopologyProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// This is the last overload. Index 8 matches swigMethodTypes8, swigDelegate8 and the final
  /// dispatcher and handle pair passed to director_connect.
  /// </summary>
  public virtual void Visit(ModelCheck_VertexToleranceProblem arg0) {
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes8)) EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_VisitSwigExplicitModelCheck_ProblemVisitor__SWIG_8(swigCPtr, ModelCheck_VertexToleranceProblem.getCPtr(arg0)); else EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_Visit__SWIG_8(swigCPtr, ModelCheck_VertexToleranceProblem.getCPtr(arg0));if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Creates a new native object owned by this wrapper and then connects callbacks, which needs
  /// swigCPtr already set by the chained constructor. During a base constructor, GetType() already
  /// returns the subclass type in C#, so the reflection test inside SwigDirectorConnect sees the
  /// subclass overrides.
  /// </summary>
  public ModelCheck_ProblemVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelCheck_ProblemVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Builds one callback pair for each overridden Visit overload and hands all nine slots to native
  /// code in one call. For an overload that is not overridden, the handle stays zero and the
  /// dispatcher field stays null. For example, a subclass that overrides only
  /// Visit(ModelCheck_SizeProblem) fills index 5 alone; the other eight slots pass null and a zero
  /// handle.
  /// </summary>
  private void SwigDirectorConnect() {
    System.IntPtr swigDelegate0Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes0)) {
      swigDelegate0 = new SwigDelegateModelCheck_ProblemVisitor_0(SwigDirectorMethodVisit__SWIG_0);
      swigDelegate0dispatcher = new SwigDelegateModelCheck_ProblemVisitor_0_Dispatcher(SwigDirectorVisit__SWIG_0_Dispatcher);
      // The handle is weak, so by itself it does not keep the delegate alive; the swigDelegate0
      // field does that, which ties the delegate's lifetime to this wrapper. The handle's address
      // is what the dispatcher later receives as its first argument.
      GCHandle gch = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      swigDelegate0Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate1Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelCheck_ProblemVisitor_1(SwigDirectorMethodVisit__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelCheck_ProblemVisitor_1_Dispatcher(SwigDirectorVisit__SWIG_1_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegate1Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate2Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelCheck_ProblemVisitor_2(SwigDirectorMethodVisit__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelCheck_ProblemVisitor_2_Dispatcher(SwigDirectorVisit__SWIG_2_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigDelegate2Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate3Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelCheck_ProblemVisitor_3(SwigDirectorMethodVisit__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelCheck_ProblemVisitor_3_Dispatcher(SwigDirectorVisit__SWIG_3_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigDelegate3Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate4Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateModelCheck_ProblemVisitor_4(SwigDirectorMethodVisit__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateModelCheck_ProblemVisitor_4_Dispatcher(SwigDirectorVisit__SWIG_4_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      swigDelegate4Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate5Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateModelCheck_ProblemVisitor_5(SwigDirectorMethodVisit__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateModelCheck_ProblemVisitor_5_Dispatcher(SwigDirectorVisit__SWIG_5_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      swigDelegate5Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate6Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateModelCheck_ProblemVisitor_6(SwigDirectorMethodVisit__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateModelCheck_ProblemVisitor_6_Dispatcher(SwigDirectorVisit__SWIG_6_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      swigDelegate6Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate7Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateModelCheck_ProblemVisitor_7(SwigDirectorMethodVisit__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateModelCheck_ProblemVisitor_7_Dispatcher(SwigDirectorVisit__SWIG_7_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      swigDelegate7Handle = GCHandle.ToIntPtr(gch);
    }
    System.IntPtr swigDelegate8Handle = new System.IntPtr();
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes8)) {
      swigDelegate8 = new SwigDelegateModelCheck_ProblemVisitor_8(SwigDirectorMethodVisit__SWIG_8);
      swigDelegate8dispatcher = new SwigDelegateModelCheck_ProblemVisitor_8_Dispatcher(SwigDirectorVisit__SWIG_8_Dispatcher);
      GCHandle gch = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
      swigDelegate8Handle = GCHandle.ToIntPtr(gch);
    }
    // The arguments alternate dispatcher then handle for indices 0 through 8. The dispatcher
    // delegates are also kept in fields, which keeps their marshalled function pointers valid
    // while this wrapper lives.
    EvdaRexCorePINVOKE.evdarex_ModelCheck_ProblemVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegate0Handle, swigDelegate1dispatcher, swigDelegate1Handle, swigDelegate2dispatcher, swigDelegate2Handle, swigDelegate3dispatcher, swigDelegate3Handle, swigDelegate4dispatcher, swigDelegate4Handle, swigDelegate5dispatcher, swigDelegate5Handle, swigDelegate6dispatcher, swigDelegate6Handle, swigDelegate7dispatcher, swigDelegate7Handle, swigDelegate8dispatcher, swigDelegate8Handle);
  }

  /// <summary>
  /// Looks up, on the runtime type, the Visit overload whose parameter list exactly matches
  /// methodTypes, searching public and non-public instance methods. It then reports whether the
  /// declaring type is a strict subclass. IsSubclassOf is false for ModelCheck_ProblemVisitor
  /// itself, so a plain instance gets false for every overload. An override inherited from an
  /// intermediate subclass still counts, because its declaring type is a subclass.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelCheck_ProblemVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Runs when native code calls back for overload 0. A zero pointer becomes a null argument;
  /// otherwise the pointer is wrapped in a new ModelCheck_CurveContinuityProblem with the ownership
  /// flag set to true, and the virtual Visit call reaches the subclass override.
  /// </summary>
  private void SwigDirectorMethodVisit__SWIG_0(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_CurveContinuityProblem(arg0, true));
  }

  /// <summary>
  /// The method is static and carries the callback attribute so it can serve as the native-callable
  /// entry. Its first argument is the GCHandle address made in SwigDirectorConnect and leads back
  /// to one instance's delegate, which lets a single static method serve every instance.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_0_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_0_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_0_Handle);
      SwigDelegateModelCheck_ProblemVisitor_0 d = (SwigDelegateModelCheck_ProblemVisitor_0)h.Target;
      // The cast assumes the handle belongs to index 0, which holds because director_connect
      // passes swigDelegate0's handle alongside dispatcher 0.
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_1(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_PCurveContinuityProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_1_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_1_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_1_Handle);
      SwigDelegateModelCheck_ProblemVisitor_1 d = (SwigDelegateModelCheck_ProblemVisitor_1)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_2(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_EdgeToleranceProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_2_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_2_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_2_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_2_Handle);
      SwigDelegateModelCheck_ProblemVisitor_2 d = (SwigDelegateModelCheck_ProblemVisitor_2)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_3(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_IntersectionProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_3_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_3_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_3_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_3_Handle);
      SwigDelegateModelCheck_ProblemVisitor_3 d = (SwigDelegateModelCheck_ProblemVisitor_3)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_4(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_OverlapProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_4_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_4_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_4_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_4_Handle);
      SwigDelegateModelCheck_ProblemVisitor_4 d = (SwigDelegateModelCheck_ProblemVisitor_4)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_5(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_SizeProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_5_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_5_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_5_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_5_Handle);
      SwigDelegateModelCheck_ProblemVisitor_5 d = (SwigDelegateModelCheck_ProblemVisitor_5)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_6(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_SurfaceContinuityProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_6_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_6_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_6_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_6_Handle);
      SwigDelegateModelCheck_ProblemVisitor_6 d = (SwigDelegateModelCheck_ProblemVisitor_6)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_7(global::System.IntPtr arg0) {
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_TopologyProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_7_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_7_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_7_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_7_Handle);
      SwigDelegateModelCheck_ProblemVisitor_7 d = (SwigDelegateModelCheck_ProblemVisitor_7)h.Target;
      d(arg0);
  }

  private void SwigDirectorMethodVisit__SWIG_8(global::System.IntPtr arg0) {
    // As with the other director methods, the wrapper passed to Visit is built with the ownership
    // flag set to true.
    Visit((arg0 == global::System.IntPtr.Zero) ? null : new ModelCheck_VertexToleranceProblem(arg0, true));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelCheck_ProblemVisitor_8_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_8_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_8_Handle, global::System.IntPtr arg0) {
      GCHandle h = GCHandle.FromIntPtr(swigDelegateModelCheck_ProblemVisitor_8_Handle);
      SwigDelegateModelCheck_ProblemVisitor_8 d = (SwigDelegateModelCheck_ProblemVisitor_8)h.Target;
      d(arg0);
  }

  /// <summary>
  /// Each index has two delegate types. The plain one is bound to an instance director method; the
  /// dispatcher one adds the handle argument and is the one native code receives.
  /// </summary>
  public delegate void SwigDelegateModelCheck_ProblemVisitor_0(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_0_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_0_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_1(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_1_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_1_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_2(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_2_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_2_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_3(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_3_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_3_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_4(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_4_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_4_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_5(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_5_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_5_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_6(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_6_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_6_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_7(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_7_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_7_Handle, global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_8(global::System.IntPtr arg0);
  public delegate void SwigDelegateModelCheck_ProblemVisitor_8_Dispatcher(global::System.IntPtr swigDelegateModelCheck_ProblemVisitor_8_Handle, global::System.IntPtr arg0);

  /// <summary>
  /// These are the parameter lists for the reflection lookups. Array N holds exactly the argument
  /// type of Visit overload N, so GetMethod selects that overload and no other.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelCheck_CurveContinuityProblem) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelCheck_PCurveContinuityProblem) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelCheck_EdgeToleranceProblem) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelCheck_IntersectionProblem) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelCheck_OverlapProblem) };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(ModelCheck_SizeProblem) };
  private static Type[] swigMethodTypes6 = new Type[] { typeof(ModelCheck_SurfaceContinuityProblem) };
  private static Type[] swigMethodTypes7 = new Type[] { typeof(ModelCheck_TopologyProblem) };
  private static Type[] swigMethodTypes8 = new Type[] { typeof(ModelCheck_VertexToleranceProblem) };
  /// <summary>
  /// Strong references that keep each instance's callback delegates alive while the wrapper lives,
  /// because the GCHandles refer to them only weakly; they stay null for overloads the subclass
  /// does not declare.
  /// </summary>
  private SwigDelegateModelCheck_ProblemVisitor_0 swigDelegate0;
  private SwigDelegateModelCheck_ProblemVisitor_1 swigDelegate1;
  private SwigDelegateModelCheck_ProblemVisitor_2 swigDelegate2;
  private SwigDelegateModelCheck_ProblemVisitor_3 swigDelegate3;
  private SwigDelegateModelCheck_ProblemVisitor_4 swigDelegate4;
  private SwigDelegateModelCheck_ProblemVisitor_5 swigDelegate5;
  private SwigDelegateModelCheck_ProblemVisitor_6 swigDelegate6;
  private SwigDelegateModelCheck_ProblemVisitor_7 swigDelegate7;
  private SwigDelegateModelCheck_ProblemVisitor_8 swigDelegate8;
  /// <summary>
  /// These are passed to native code by director_connect. Holding them here stops the garbage
  /// collector from reclaiming a delegate whose function pointer native code may still call.
  /// </summary>
  private SwigDelegateModelCheck_ProblemVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_7_Dispatcher swigDelegate7dispatcher;
  private SwigDelegateModelCheck_ProblemVisitor_8_Dispatcher swigDelegate8dispatcher;

}
}
