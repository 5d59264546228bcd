/*
 * Lets managed code walk a native BIM model through an abstract visitor whose overrides the native
 * library calls back into. The public constructor creates a native visitor and then wires up
 * twenty callback slots. For each Visit, VisitEnter or VisitLeave overload the runtime type
 * overrides, it wraps an instance delegate in a weak GCHandle and hands that handle plus a static
 * dispatcher delegate to the native connect call. When a slot fires, its dispatcher turns the
 * handle back into the instance delegate, which wraps the raw element pointer in a non-owning
 * managed object and calls the override. Dispose and the finalizer release an owned native
 * visitor.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {
/// <summary>
/// Subclasses must override all twenty abstract callbacks. None has a default body, so in a
/// concrete subclass the reflection check in SwigDirectorConnect finds each one declared below this
/// class.
/// </summary>
public abstract class ModelData_BIMVisitor : global::System.IDisposable {
  /// <summary>
  /// Native visitor pointer paired with this object; the HandleRef keeps this wrapper reachable
  /// during a P/Invoke call that receives it. It becomes IntPtr.Zero after Dispose, which is how a
  /// later Dispose call is recognised as having nothing left to do.
  /// </summary>
  private global::System.Runtime.InteropServices.HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native visitor on dispose. It is set from the
  /// constructor argument and cleared just before the delete, so the native object is released at
  /// most once.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Instance delegates, one per callback slot, each bound to this object's override. The weak
  /// GCHandles passed to native code do not keep them alive, so these fields are what keep each
  /// delegate reachable for as long as the visitor itself is.
  /// </summary>
  private SwigDelegateModelData_BIMVisitor_0 swigDelegate0;
  private SwigDelegateModelData_BIMVisitor_1 swigDelegate1;
  private SwigDelegateModelData_BIMVisitor_2 swigDelegate2;
  private SwigDelegateModelData_BIMVisitor_3 swigDelegate3;
  private SwigDelegateModelData_BIMVisitor_4 swigDelegate4;
  private SwigDelegateModelData_BIMVisitor_5 swigDelegate5;
  private SwigDelegateModelData_BIMVisitor_6 swigDelegate6;
  private SwigDelegateModelData_BIMVisitor_7 swigDelegate7;
  private SwigDelegateModelData_BIMVisitor_8 swigDelegate8;
  private SwigDelegateModelData_BIMVisitor_9 swigDelegate9;
  private SwigDelegateModelData_BIMVisitor_10 swigDelegate10;
  private SwigDelegateModelData_BIMVisitor_11 swigDelegate11;
  private SwigDelegateModelData_BIMVisitor_12 swigDelegate12;
  private SwigDelegateModelData_BIMVisitor_13 swigDelegate13;
  private SwigDelegateModelData_BIMVisitor_14 swigDelegate14;
  private SwigDelegateModelData_BIMVisitor_15 swigDelegate15;
  private SwigDelegateModelData_BIMVisitor_16 swigDelegate16;
  private SwigDelegateModelData_BIMVisitor_17 swigDelegate17;
  private SwigDelegateModelData_BIMVisitor_18 swigDelegate18;
  private SwigDelegateModelData_BIMVisitor_19 swigDelegate19;
  /// <summary>
  /// Static-method delegates handed to the native connect call as callback pointers. A marshaled
  /// delegate's function pointer is only usable while the delegate is alive, so they are stored in
  /// fields rather than left as locals in SwigDirectorConnect.
  /// </summary>
  private SwigDelegateModelData_BIMVisitor_0_Dispatcher swigDelegate0dispatcher;
  private SwigDelegateModelData_BIMVisitor_1_Dispatcher swigDelegate1dispatcher;
  private SwigDelegateModelData_BIMVisitor_2_Dispatcher swigDelegate2dispatcher;
  private SwigDelegateModelData_BIMVisitor_3_Dispatcher swigDelegate3dispatcher;
  private SwigDelegateModelData_BIMVisitor_4_Dispatcher swigDelegate4dispatcher;
  private SwigDelegateModelData_BIMVisitor_5_Dispatcher swigDelegate5dispatcher;
  private SwigDelegateModelData_BIMVisitor_6_Dispatcher swigDelegate6dispatcher;
  private SwigDelegateModelData_BIMVisitor_7_Dispatcher swigDelegate7dispatcher;
  private SwigDelegateModelData_BIMVisitor_8_Dispatcher swigDelegate8dispatcher;
  private SwigDelegateModelData_BIMVisitor_9_Dispatcher swigDelegate9dispatcher;
  private SwigDelegateModelData_BIMVisitor_10_Dispatcher swigDelegate10dispatcher;
  private SwigDelegateModelData_BIMVisitor_11_Dispatcher swigDelegate11dispatcher;
  private SwigDelegateModelData_BIMVisitor_12_Dispatcher swigDelegate12dispatcher;
  private SwigDelegateModelData_BIMVisitor_13_Dispatcher swigDelegate13dispatcher;
  private SwigDelegateModelData_BIMVisitor_14_Dispatcher swigDelegate14dispatcher;
  private SwigDelegateModelData_BIMVisitor_15_Dispatcher swigDelegate15dispatcher;
  private SwigDelegateModelData_BIMVisitor_16_Dispatcher swigDelegate16dispatcher;
  private SwigDelegateModelData_BIMVisitor_17_Dispatcher swigDelegate17dispatcher;
  private SwigDelegateModelData_BIMVisitor_18_Dispatcher swigDelegate18dispatcher;
  private SwigDelegateModelData_BIMVisitor_19_Dispatcher swigDelegate19dispatcher;

  /// <summary>
  /// Slot 0. The argument is built with ownership false, so disposing or finalizing it never
  /// deletes the native element.
  /// </summary>
  public abstract void Visit(ModelData_BIMBeam theElement);

  /// <summary>
  /// Slots 1 to 11 follow in declaration order: column, door, furniture, plate, railing, roof,
  /// slab, stair, wall, window, custom geometry element. The same numbers index swigMethodTypes and
  /// the delegate fields.
  /// </summary>
  public abstract void Visit(ModelData_BIMColumn theElement);

  public abstract void Visit(ModelData_BIMDoor theElement);

  public abstract void Visit(ModelData_BIMFurniture theElement);

  public abstract void Visit(ModelData_BIMPlate theElement);

  public abstract void Visit(ModelData_BIMRailing theElement);

  public abstract void Visit(ModelData_BIMRoof theElement);

  public abstract void Visit(ModelData_BIMSlab theElement);

  public abstract void Visit(ModelData_BIMStair theElement);

  public abstract void Visit(ModelData_BIMWall theElement);

  public abstract void Visit(ModelData_BIMWindow theElement);

  /// <summary>
  /// Slot 11, the last plain Visit overload. Each Visit overload returns nothing, so its dispatcher
  /// passes no result back to native code.
  /// </summary>
  public abstract void Visit(ModelData_BIMCustomGeometryElement theElement);

  /// <summary>
  /// Slot 12. Unlike Visit, the bool result travels back unchanged through
  /// SwigDirectorVisitEnter__SWIG_0_Dispatcher to the native caller. VisitEnter and VisitLeave for
  /// one container type share a parameter type, so only the method name tells slots 12 and 13
  /// apart.
  /// </summary>
  public abstract bool VisitEnter(ModelData_BIMCompositeElement theElement);

  /// <summary>
  /// Slot 13, the leave counterpart of the composite VisitEnter; it returns nothing.
  /// </summary>
  public abstract void VisitLeave(ModelData_BIMCompositeElement theElement);

  /// <summary>
  /// Slots 14 and 15 handle buildings, 16 and 17 sites, and 18 and 19 storeys, each as an
  /// enter/leave pair in that order.
  /// </summary>
  public abstract bool VisitEnter(ModelData_BIMBuilding theElement);

  public abstract void VisitLeave(ModelData_BIMBuilding theElement);

  public abstract bool VisitEnter(ModelData_BIMSite theElement);

  public abstract void VisitLeave(ModelData_BIMSite theElement);

  /// <summary>
  /// Slot 18; like the other VisitEnter overloads, its bool result is returned to native code
  /// unchanged.
  /// </summary>
  public abstract bool VisitEnter(ModelData_BIMStorey theElement);

  public abstract void VisitLeave(ModelData_BIMStorey theElement);

  /// <summary>
  /// Wraps an existing native visitor without connecting any callbacks. Only the parameterless
  /// constructor calls SwigDirectorConnect, so this class registers no overrides for an object
  /// built this way. cMemoryOwn decides whether Dispose deletes cPtr.
  /// </summary>
  public ModelData_BIMVisitor(global::System.IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns the raw handle for passing this visitor to native calls. A null visitor maps to a zero
  /// pointer rather than throwing.
  /// </summary>
  public static global::System.Runtime.InteropServices.HandleRef getCPtr(ModelData_BIMVisitor obj) {
    return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path: Dispose(false) still deletes the native visitor if it is owned, since that
  /// object is not managed memory.
  /// </summary>
  ~ModelData_BIMVisitor() {
    Dispose(false);
  }

  /// <summary>
  /// Deterministic release. SuppressFinalize follows because the finalizer would only find a zero
  /// handle and do nothing.
  /// </summary>
  public void Dispose() {
    Dispose(true);
    global::System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Shared by Dispose and the finalizer; the disposing flag is not consulted, so both paths do the
  /// same work. Calls after the first do nothing because the handle has been zeroed.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    // Locks on this instance so that concurrent Dispose calls cannot both pass the zero check and
    // delete the native object twice.
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is recorded as given up before the native delete runs.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMVisitor_csharp(swigCPtr);
        }
        // The handle is zeroed whether or not this object owned the native visitor, so a
        // non-owning wrapper also stops referring to it after Dispose.
        swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// Creates a fresh native visitor and takes ownership of it (true). Only then does it connect
  /// callbacks, because SwigDirectorConnect needs swigCPtr already set to tell the native side
  /// which object to wire.
  /// </summary>
  public ModelData_BIMVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMVisitor_csharp(), true) {
    SwigDirectorConnect();
  }

  /// <summary>
  /// Builds the callback table for the native visitor. Each of the twenty blocks follows one
  /// pattern with its own slot number. It tests for an override, creates the instance delegate and
  /// its static dispatcher, and takes a weak GCHandle to the instance delegate, whose IntPtr form
  /// the native side hands back on every call. A slot whose test fails passes a null dispatcher and
  /// IntPtr.Zero.
  /// </summary>
  private void SwigDirectorConnect() {
    // Stays IntPtr.Zero when slot 0 is not overridden; the native connect call then receives that
    // zero together with a null dispatcher.
    global::System.IntPtr swigDelegate0gcHandlePtr = global::System.IntPtr.Zero;
    // Looks up Visit by exactly the parameter types in swigMethodTypes0, so overloads taking other
    // element types never match this slot.
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes0)) {
      // Bound to this instance, so the static dispatcher can reach the right visitor object
      // through the handle alone.
      swigDelegate0 = new SwigDelegateModelData_BIMVisitor_0(SwigDirectorMethodVisit__SWIG_0);
      // The dispatcher only points to a static method, but it still needs a live delegate object
      // in a field for native code to call through.
      swigDelegate0dispatcher = new SwigDelegateModelData_BIMVisitor_0_Dispatcher(SwigDirectorVisit__SWIG_0_Dispatcher);
      // Weak handle: it yields the delegate while the swigDelegate0 field keeps it alive, but does
      // not itself keep the delegate or this visitor in memory.
      GCHandle swigDelegate0gcHandle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
      // ToIntPtr gives an opaque value that FromIntPtr in the dispatcher converts back to the same
      // handle; it is not the address of the delegate.
      swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(swigDelegate0gcHandle);
    }

    global::System.IntPtr swigDelegate1gcHandlePtr = global::System.IntPtr.Zero;
    // Slots 1 to 11 repeat the slot 0 steps for the remaining Visit overloads. Each block must
    // pair its swigMethodTypesN array, delegate types and matching SWIG method with the same
    // element type, or a callback would wrap the pointer as the wrong class.
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes1)) {
      swigDelegate1 = new SwigDelegateModelData_BIMVisitor_1(SwigDirectorMethodVisit__SWIG_1);
      swigDelegate1dispatcher = new SwigDelegateModelData_BIMVisitor_1_Dispatcher(SwigDirectorVisit__SWIG_1_Dispatcher);
      GCHandle swigDelegate1gcHandle = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
      swigDelegate1gcHandlePtr = GCHandle.ToIntPtr(swigDelegate1gcHandle);
    }

    global::System.IntPtr swigDelegate2gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes2)) {
      swigDelegate2 = new SwigDelegateModelData_BIMVisitor_2(SwigDirectorMethodVisit__SWIG_2);
      swigDelegate2dispatcher = new SwigDelegateModelData_BIMVisitor_2_Dispatcher(SwigDirectorVisit__SWIG_2_Dispatcher);
      GCHandle swigDelegate2gcHandle = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
      swigDelegate2gcHandlePtr = GCHandle.ToIntPtr(swigDelegate2gcHandle);
    }

    global::System.IntPtr swigDelegate3gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes3)) {
      swigDelegate3 = new SwigDelegateModelData_BIMVisitor_3(SwigDirectorMethodVisit__SWIG_3);
      swigDelegate3dispatcher = new SwigDelegateModelData_BIMVisitor_3_Dispatcher(SwigDirectorVisit__SWIG_3_Dispatcher);
      GCHandle swigDelegate3gcHandle = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
      swigDelegate3gcHandlePtr = GCHandle.ToIntPtr(swigDelegate3gcHandle);
    }

    global::System.IntPtr swigDelegate4gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes4)) {
      swigDelegate4 = new SwigDelegateModelData_BIMVisitor_4(SwigDirectorMethodVisit__SWIG_4);
      swigDelegate4dispatcher = new SwigDelegateModelData_BIMVisitor_4_Dispatcher(SwigDirectorVisit__SWIG_4_Dispatcher);
      GCHandle swigDelegate4gcHandle = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
      swigDelegate4gcHandlePtr = GCHandle.ToIntPtr(swigDelegate4gcHandle);
    }

    global::System.IntPtr swigDelegate5gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes5)) {
      swigDelegate5 = new SwigDelegateModelData_BIMVisitor_5(SwigDirectorMethodVisit__SWIG_5);
      swigDelegate5dispatcher = new SwigDelegateModelData_BIMVisitor_5_Dispatcher(SwigDirectorVisit__SWIG_5_Dispatcher);
      GCHandle swigDelegate5gcHandle = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
      swigDelegate5gcHandlePtr = GCHandle.ToIntPtr(swigDelegate5gcHandle);
    }

    global::System.IntPtr swigDelegate6gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes6)) {
      swigDelegate6 = new SwigDelegateModelData_BIMVisitor_6(SwigDirectorMethodVisit__SWIG_6);
      swigDelegate6dispatcher = new SwigDelegateModelData_BIMVisitor_6_Dispatcher(SwigDirectorVisit__SWIG_6_Dispatcher);
      GCHandle swigDelegate6gcHandle = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
      swigDelegate6gcHandlePtr = GCHandle.ToIntPtr(swigDelegate6gcHandle);
    }

    global::System.IntPtr swigDelegate7gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes7)) {
      swigDelegate7 = new SwigDelegateModelData_BIMVisitor_7(SwigDirectorMethodVisit__SWIG_7);
      swigDelegate7dispatcher = new SwigDelegateModelData_BIMVisitor_7_Dispatcher(SwigDirectorVisit__SWIG_7_Dispatcher);
      GCHandle swigDelegate7gcHandle = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
      swigDelegate7gcHandlePtr = GCHandle.ToIntPtr(swigDelegate7gcHandle);
    }

    global::System.IntPtr swigDelegate8gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes8)) {
      swigDelegate8 = new SwigDelegateModelData_BIMVisitor_8(SwigDirectorMethodVisit__SWIG_8);
      swigDelegate8dispatcher = new SwigDelegateModelData_BIMVisitor_8_Dispatcher(SwigDirectorVisit__SWIG_8_Dispatcher);
      GCHandle swigDelegate8gcHandle = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
      swigDelegate8gcHandlePtr = GCHandle.ToIntPtr(swigDelegate8gcHandle);
    }

    global::System.IntPtr swigDelegate9gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes9)) {
      swigDelegate9 = new SwigDelegateModelData_BIMVisitor_9(SwigDirectorMethodVisit__SWIG_9);
      swigDelegate9dispatcher = new SwigDelegateModelData_BIMVisitor_9_Dispatcher(SwigDirectorVisit__SWIG_9_Dispatcher);
      GCHandle swigDelegate9gcHandle = GCHandle.Alloc(swigDelegate9, GCHandleType.Weak);
      swigDelegate9gcHandlePtr = GCHandle.ToIntPtr(swigDelegate9gcHandle);
    }

    global::System.IntPtr swigDelegate10gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes10)) {
      swigDelegate10 = new SwigDelegateModelData_BIMVisitor_10(SwigDirectorMethodVisit__SWIG_10);
      swigDelegate10dispatcher = new SwigDelegateModelData_BIMVisitor_10_Dispatcher(SwigDirectorVisit__SWIG_10_Dispatcher);
      GCHandle swigDelegate10gcHandle = GCHandle.Alloc(swigDelegate10, GCHandleType.Weak);
      swigDelegate10gcHandlePtr = GCHandle.ToIntPtr(swigDelegate10gcHandle);
    }

    global::System.IntPtr swigDelegate11gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("Visit", swigMethodTypes11)) {
      swigDelegate11 = new SwigDelegateModelData_BIMVisitor_11(SwigDirectorMethodVisit__SWIG_11);
      swigDelegate11dispatcher = new SwigDelegateModelData_BIMVisitor_11_Dispatcher(SwigDirectorVisit__SWIG_11_Dispatcher);
      GCHandle swigDelegate11gcHandle = GCHandle.Alloc(swigDelegate11, GCHandleType.Weak);
      swigDelegate11gcHandlePtr = GCHandle.ToIntPtr(swigDelegate11gcHandle);
    }

    global::System.IntPtr swigDelegate12gcHandlePtr = global::System.IntPtr.Zero;
    // From slot 12 on, the looked-up name switches to VisitEnter or VisitLeave while the method
    // suffixes restart: slot 12 uses VisitEnter__SWIG_0, slot 14 uses VisitEnter__SWIG_1, and so
    // on.
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes12)) {
      swigDelegate12 = new SwigDelegateModelData_BIMVisitor_12(SwigDirectorMethodVisitEnter__SWIG_0);
      swigDelegate12dispatcher = new SwigDelegateModelData_BIMVisitor_12_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
      GCHandle swigDelegate12gcHandle = GCHandle.Alloc(swigDelegate12, GCHandleType.Weak);
      swigDelegate12gcHandlePtr = GCHandle.ToIntPtr(swigDelegate12gcHandle);
    }

    global::System.IntPtr swigDelegate13gcHandlePtr = global::System.IntPtr.Zero;
    // Slot 13's type array has the same contents as slot 12's, so the name string is the only
    // thing selecting VisitLeave here.
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes13)) {
      swigDelegate13 = new SwigDelegateModelData_BIMVisitor_13(SwigDirectorMethodVisitLeave__SWIG_0);
      swigDelegate13dispatcher = new SwigDelegateModelData_BIMVisitor_13_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
      GCHandle swigDelegate13gcHandle = GCHandle.Alloc(swigDelegate13, GCHandleType.Weak);
      swigDelegate13gcHandlePtr = GCHandle.ToIntPtr(swigDelegate13gcHandle);
    }

    global::System.IntPtr swigDelegate14gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes14)) {
      swigDelegate14 = new SwigDelegateModelData_BIMVisitor_14(SwigDirectorMethodVisitEnter__SWIG_1);
      swigDelegate14dispatcher = new SwigDelegateModelData_BIMVisitor_14_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
      GCHandle swigDelegate14gcHandle = GCHandle.Alloc(swigDelegate14, GCHandleType.Weak);
      swigDelegate14gcHandlePtr = GCHandle.ToIntPtr(swigDelegate14gcHandle);
    }

    global::System.IntPtr swigDelegate15gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes15)) {
      swigDelegate15 = new SwigDelegateModelData_BIMVisitor_15(SwigDirectorMethodVisitLeave__SWIG_1);
      swigDelegate15dispatcher = new SwigDelegateModelData_BIMVisitor_15_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
      GCHandle swigDelegate15gcHandle = GCHandle.Alloc(swigDelegate15, GCHandleType.Weak);
      swigDelegate15gcHandlePtr = GCHandle.ToIntPtr(swigDelegate15gcHandle);
    }

    global::System.IntPtr swigDelegate16gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes16)) {
      swigDelegate16 = new SwigDelegateModelData_BIMVisitor_16(SwigDirectorMethodVisitEnter__SWIG_2);
      swigDelegate16dispatcher = new SwigDelegateModelData_BIMVisitor_16_Dispatcher(SwigDirectorVisitEnter__SWIG_2_Dispatcher);
      GCHandle swigDelegate16gcHandle = GCHandle.Alloc(swigDelegate16, GCHandleType.Weak);
      swigDelegate16gcHandlePtr = GCHandle.ToIntPtr(swigDelegate16gcHandle);
    }

    global::System.IntPtr swigDelegate17gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes17)) {
      swigDelegate17 = new SwigDelegateModelData_BIMVisitor_17(SwigDirectorMethodVisitLeave__SWIG_2);
      swigDelegate17dispatcher = new SwigDelegateModelData_BIMVisitor_17_Dispatcher(SwigDirectorVisitLeave__SWIG_2_Dispatcher);
      GCHandle swigDelegate17gcHandle = GCHandle.Alloc(swigDelegate17, GCHandleType.Weak);
      swigDelegate17gcHandlePtr = GCHandle.ToIntPtr(swigDelegate17gcHandle);
    }

    global::System.IntPtr swigDelegate18gcHandlePtr = global::System.IntPtr.Zero;
    if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes18)) {
      swigDelegate18 = new SwigDelegateModelData_BIMVisitor_18(SwigDirectorMethodVisitEnter__SWIG_3);
      swigDelegate18dispatcher = new SwigDelegateModelData_BIMVisitor_18_Dispatcher(SwigDirectorVisitEnter__SWIG_3_Dispatcher);
      GCHandle swigDelegate18gcHandle = GCHandle.Alloc(swigDelegate18, GCHandleType.Weak);
      swigDelegate18gcHandlePtr = GCHandle.ToIntPtr(swigDelegate18gcHandle);
    }

    global::System.IntPtr swigDelegate19gcHandlePtr = global::System.IntPtr.Zero;
    // Last block, slot 19, for VisitLeave(ModelData_BIMStorey). Adding a slot would need a new
    // block, a type array, a delegate pair, two fields and an extra argument pair in the connect
    // call.
    if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes19)) {
      swigDelegate19 = new SwigDelegateModelData_BIMVisitor_19(SwigDirectorMethodVisitLeave__SWIG_3);
      swigDelegate19dispatcher = new SwigDelegateModelData_BIMVisitor_19_Dispatcher(SwigDirectorVisitLeave__SWIG_3_Dispatcher);
      GCHandle swigDelegate19gcHandle = GCHandle.Alloc(swigDelegate19, GCHandleType.Weak);
      swigDelegate19gcHandlePtr = GCHandle.ToIntPtr(swigDelegate19gcHandle);
    }

    // Arguments go in slot order 0 to 19, each dispatcher followed by its handle, matching the
    // order of the blocks above.
    EvdaRexCorePINVOKE.evdarex_ModelData_BIMVisitor_director_connect(swigCPtr,
      swigDelegate0dispatcher, swigDelegate0gcHandlePtr,
      swigDelegate1dispatcher, swigDelegate1gcHandlePtr,
      swigDelegate2dispatcher, swigDelegate2gcHandlePtr,
      swigDelegate3dispatcher, swigDelegate3gcHandlePtr,
      swigDelegate4dispatcher, swigDelegate4gcHandlePtr,
      swigDelegate5dispatcher, swigDelegate5gcHandlePtr,
      swigDelegate6dispatcher, swigDelegate6gcHandlePtr,
      swigDelegate7dispatcher, swigDelegate7gcHandlePtr,
      swigDelegate8dispatcher, swigDelegate8gcHandlePtr,
      swigDelegate9dispatcher, swigDelegate9gcHandlePtr,
      swigDelegate10dispatcher, swigDelegate10gcHandlePtr,
      swigDelegate11dispatcher, swigDelegate11gcHandlePtr,
      swigDelegate12dispatcher, swigDelegate12gcHandlePtr,
      swigDelegate13dispatcher, swigDelegate13gcHandlePtr,
      swigDelegate14dispatcher, swigDelegate14gcHandlePtr,
      swigDelegate15dispatcher, swigDelegate15gcHandlePtr,
      swigDelegate16dispatcher, swigDelegate16gcHandlePtr,
      swigDelegate17dispatcher, swigDelegate17gcHandlePtr,
      swigDelegate18dispatcher, swigDelegate18gcHandlePtr,
      swigDelegate19dispatcher, swigDelegate19gcHandlePtr);
  }

  /// <summary>
  /// Returns whether the method named methodName with exactly these parameter types, as seen on the
  /// runtime type, is declared in a class derived from ModelData_BIMVisitor. This class declares
  /// every looked-up method itself, so GetMethod finds one for each call made here. The result is
  /// false only when the found method's declaring type is this base class.
  /// </summary>
  private bool SwigDerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    // GetType() gives the most derived runtime type. Public and NonPublic together let the lookup
    // find an override whatever its access modifier, and Instance limits it to non-static methods.
    global::System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    // IsSubclassOf is false for the type itself, so a method still declared on
    // ModelData_BIMVisitor reports no override. For example, a class Counter :
    // ModelData_BIMVisitor that overrides Visit(ModelData_BIMWall) yields DeclaringType Counter,
    // which is a subclass, so the result is true.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_BIMVisitor));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Instance side of slot 0: turns the raw pointer from native code into a ModelData_BIMBeam with
  /// ownership false, then calls the override.
  /// </summary>
  private void SwigDirectorMethodVisit__SWIG_0(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMBeam(theElement, false));
  }

  /// <summary>
  /// Static entry point the native side calls for slot 0. The first argument is the weak GCHandle
  /// value registered in SwigDirectorConnect; it stands in for the visitor instance that a static
  /// callback cannot carry. The attribute names the delegate type so Mono can marshal this static
  /// method as a native callback.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_0_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_0_Handle, global::System.IntPtr theElement) {
    // Recovers the handle from the value passed back by native code; that value must be the one
    // produced by GCHandle.ToIntPtr in SwigDirectorConnect.
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_0_Handle);
    // Target is the instance delegate swigDelegate0. Because the handle is weak, Target is null
    // once that delegate has been collected.
    SwigDelegateModelData_BIMVisitor_0 target = (SwigDelegateModelData_BIMVisitor_0)handle.Target;
    // Example: the native side calls this with handle h and element pointer p. The delegate runs
    // SwigDirectorMethodVisit__SWIG_0(p) on the visitor it was created for, which calls Visit(new
    // ModelData_BIMBeam(p, false)).
    target(theElement);
  }

  /// <summary>
  /// Slots 1 to 11 pair an instance method and a static dispatcher in the same way. Only the
  /// wrapper class built from the pointer changes; here it is ModelData_BIMColumn.
  /// </summary>
  private void SwigDirectorMethodVisit__SWIG_1(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMColumn(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_1_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_1_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_1_Handle);
    SwigDelegateModelData_BIMVisitor_1 target = (SwigDelegateModelData_BIMVisitor_1)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_2(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMDoor(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_2_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_2_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_2_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_2_Handle);
    SwigDelegateModelData_BIMVisitor_2 target = (SwigDelegateModelData_BIMVisitor_2)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_3(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMFurniture(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_3_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_3_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_3_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_3_Handle);
    SwigDelegateModelData_BIMVisitor_3 target = (SwigDelegateModelData_BIMVisitor_3)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_4(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMPlate(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_4_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_4_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_4_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_4_Handle);
    SwigDelegateModelData_BIMVisitor_4 target = (SwigDelegateModelData_BIMVisitor_4)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_5(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMRailing(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_5_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_5_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_5_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_5_Handle);
    SwigDelegateModelData_BIMVisitor_5 target = (SwigDelegateModelData_BIMVisitor_5)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_6(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMRoof(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_6_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_6_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_6_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_6_Handle);
    SwigDelegateModelData_BIMVisitor_6 target = (SwigDelegateModelData_BIMVisitor_6)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_7(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMSlab(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_7_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_7_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_7_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_7_Handle);
    SwigDelegateModelData_BIMVisitor_7 target = (SwigDelegateModelData_BIMVisitor_7)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_8(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMStair(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_8_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_8_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_8_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_8_Handle);
    SwigDelegateModelData_BIMVisitor_8 target = (SwigDelegateModelData_BIMVisitor_8)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_9(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMWall(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_9_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_9_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_9_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_9_Handle);
    SwigDelegateModelData_BIMVisitor_9 target = (SwigDelegateModelData_BIMVisitor_9)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_10(global::System.IntPtr theElement) {
    Visit(new ModelData_BIMWindow(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_10_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_10_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_10_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_10_Handle);
    SwigDelegateModelData_BIMVisitor_10 target = (SwigDelegateModelData_BIMVisitor_10)handle.Target;
    target(theElement);
  }

  private void SwigDirectorMethodVisit__SWIG_11(global::System.IntPtr theElement) {
    // Slot 11 wraps the pointer as ModelData_BIMCustomGeometryElement.
    Visit(new ModelData_BIMCustomGeometryElement(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_11_Dispatcher))]
  private static void SwigDirectorVisit__SWIG_11_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_11_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_11_Handle);
    SwigDelegateModelData_BIMVisitor_11 target = (SwigDelegateModelData_BIMVisitor_11)handle.Target;
    target(theElement);
  }

  /// <summary>
  /// Instance side of slot 12; it returns the override's bool so the dispatcher can pass it back.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_0(global::System.IntPtr theElement) {
    return VisitEnter(new ModelData_BIMCompositeElement(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_12_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_12_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_12_Handle);
    SwigDelegateModelData_BIMVisitor_12 target = (SwigDelegateModelData_BIMVisitor_12)handle.Target;
    // The only dispatchers that return a value are those for VisitEnter slots 12, 14, 16 and 18.
    // The result comes straight from the override with no conversion here.
    return target(theElement);
  }

  /// <summary>
  /// Slot 13 builds a new non-owning ModelData_BIMCompositeElement, separate from the one passed to
  /// VisitEnter. Reference equality between the two arguments therefore does not hold, even for the
  /// same native element.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_0(global::System.IntPtr theElement) {
    VisitLeave(new ModelData_BIMCompositeElement(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_13_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_13_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_13_Handle);
    SwigDelegateModelData_BIMVisitor_13 target = (SwigDelegateModelData_BIMVisitor_13)handle.Target;
    target(theElement);
  }

  /// <summary>
  /// Slot 14, the building enter callback, wraps the pointer as ModelData_BIMBuilding.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_1(global::System.IntPtr theElement) {
    return VisitEnter(new ModelData_BIMBuilding(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_14_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_14_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_14_Handle);
    SwigDelegateModelData_BIMVisitor_14 target = (SwigDelegateModelData_BIMVisitor_14)handle.Target;
    return target(theElement);
  }

  /// <summary>
  /// Slot 15, building leave; like every leave callback, it returns nothing to the native side.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_1(global::System.IntPtr theElement) {
    VisitLeave(new ModelData_BIMBuilding(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_15_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_15_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_15_Handle);
    SwigDelegateModelData_BIMVisitor_15 target = (SwigDelegateModelData_BIMVisitor_15)handle.Target;
    target(theElement);
  }

  /// <summary>
  /// Slot 16 wraps site elements for VisitEnter; slot 17 below does the same for VisitLeave.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_2(global::System.IntPtr theElement) {
    return VisitEnter(new ModelData_BIMSite(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_16_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_2_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_16_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_16_Handle);
    SwigDelegateModelData_BIMVisitor_16 target = (SwigDelegateModelData_BIMVisitor_16)handle.Target;
    return target(theElement);
  }

  private void SwigDirectorMethodVisitLeave__SWIG_2(global::System.IntPtr theElement) {
    VisitLeave(new ModelData_BIMSite(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_17_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_2_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_17_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_17_Handle);
    SwigDelegateModelData_BIMVisitor_17 target = (SwigDelegateModelData_BIMVisitor_17)handle.Target;
    target(theElement);
  }

  /// <summary>
  /// Slot 18 wraps the pointer as ModelData_BIMStorey for VisitEnter.
  /// </summary>
  private bool SwigDirectorMethodVisitEnter__SWIG_3(global::System.IntPtr theElement) {
    return VisitEnter(new ModelData_BIMStorey(theElement, false));
  }

  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_18_Dispatcher))]
  private static bool SwigDirectorVisitEnter__SWIG_3_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_18_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_18_Handle);
    SwigDelegateModelData_BIMVisitor_18 target = (SwigDelegateModelData_BIMVisitor_18)handle.Target;
    return target(theElement);
  }

  /// <summary>
  /// Slot 19 wraps storeys again, as a separate non-owning object from the one slot 18 created.
  /// </summary>
  private void SwigDirectorMethodVisitLeave__SWIG_3(global::System.IntPtr theElement) {
    VisitLeave(new ModelData_BIMStorey(theElement, false));
  }

  /// <summary>
  /// Last dispatcher, slot 19, the storey leave callback; its handle argument is the value
  /// registered as swigDelegate19gcHandlePtr.
  /// </summary>
  [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVisitor_19_Dispatcher))]
  private static void SwigDirectorVisitLeave__SWIG_3_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_19_Handle, global::System.IntPtr theElement) {
    GCHandle handle = GCHandle.FromIntPtr(swigDelegateModelData_BIMVisitor_19_Handle);
    SwigDelegateModelData_BIMVisitor_19 target = (SwigDelegateModelData_BIMVisitor_19)handle.Target;
    target(theElement);
  }

  /// <summary>
  /// Parameter type lists for SwigDerivedClassHasMethod, indexed by slot. Static initializers run
  /// before the first instance constructor, so they are ready when SwigDirectorConnect reads them
  /// even though they are declared after it.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(ModelData_BIMBeam) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(ModelData_BIMColumn) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(ModelData_BIMDoor) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(ModelData_BIMFurniture) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(ModelData_BIMPlate) };
  private static Type[] swigMethodTypes5 = new Type[] { typeof(ModelData_BIMRailing) };
  private static Type[] swigMethodTypes6 = new Type[] { typeof(ModelData_BIMRoof) };
  private static Type[] swigMethodTypes7 = new Type[] { typeof(ModelData_BIMSlab) };
  private static Type[] swigMethodTypes8 = new Type[] { typeof(ModelData_BIMStair) };
  private static Type[] swigMethodTypes9 = new Type[] { typeof(ModelData_BIMWall) };
  private static Type[] swigMethodTypes10 = new Type[] { typeof(ModelData_BIMWindow) };
  private static Type[] swigMethodTypes11 = new Type[] { typeof(ModelData_BIMCustomGeometryElement) };
  /// <summary>
  /// Slots 12 and 13 share ModelData_BIMCompositeElement, as does each later enter/leave pair. The
  /// method name passed alongside picks VisitEnter or VisitLeave.
  /// </summary>
  private static Type[] swigMethodTypes12 = new Type[] { typeof(ModelData_BIMCompositeElement) };
  private static Type[] swigMethodTypes13 = new Type[] { typeof(ModelData_BIMCompositeElement) };
  private static Type[] swigMethodTypes14 = new Type[] { typeof(ModelData_BIMBuilding) };
  private static Type[] swigMethodTypes15 = new Type[] { typeof(ModelData_BIMBuilding) };
  private static Type[] swigMethodTypes16 = new Type[] { typeof(ModelData_BIMSite) };
  private static Type[] swigMethodTypes17 = new Type[] { typeof(ModelData_BIMSite) };
  private static Type[] swigMethodTypes18 = new Type[] { typeof(ModelData_BIMStorey) };
  private static Type[] swigMethodTypes19 = new Type[] { typeof(ModelData_BIMStorey) };
  /// <summary>
  /// Instance delegate shape for slot 0. It takes only the element pointer, because the target
  /// visitor is bound when the delegate is created.
  /// </summary>
  public delegate void SwigDelegateModelData_BIMVisitor_0(global::System.IntPtr theElement);
  /// <summary>
  /// Dispatcher shape for slot 0. The extra leading IntPtr carries the GCHandle value so the static
  /// method can find the instance delegate.
  /// </summary>
  public delegate void SwigDelegateModelData_BIMVisitor_0_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_0_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_1(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_1_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_1_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_2(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_2_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_2_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_3(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_3_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_3_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_4(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_4_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_4_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_5(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_5_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_5_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_6(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_6_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_6_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_7(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_7_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_7_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_8(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_8_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_8_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_9(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_9_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_9_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_10(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_10_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_10_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_11(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_11_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_11_Handle, global::System.IntPtr theElement);
  /// <summary>
  /// Slot 12's delegates return bool, carrying the VisitEnter result. Enter slots 14, 16 and 18
  /// have the same shape, while the leave slots return void.
  /// </summary>
  public delegate bool SwigDelegateModelData_BIMVisitor_12(global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_12_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_12_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_13(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_13_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_13_Handle, global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_14(global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_14_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_14_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_15(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_15_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_15_Handle, global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_16(global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_16_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_16_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_17(global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_17_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_17_Handle, global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_18(global::System.IntPtr theElement);
  public delegate bool SwigDelegateModelData_BIMVisitor_18_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_18_Handle, global::System.IntPtr theElement);
  public delegate void SwigDelegateModelData_BIMVisitor_19(global::System.IntPtr theElement);
  /// <summary>
  /// Last dispatcher shape, slot 19. Every delegate type here takes only IntPtr arguments, so
  /// element wrappers are built on the managed side after the call crosses over.
  /// </summary>
  public delegate void SwigDelegateModelData_BIMVisitor_19_Dispatcher(global::System.IntPtr swigDelegateModelData_BIMVisitor_19_Handle, global::System.IntPtr theElement);
}

}
