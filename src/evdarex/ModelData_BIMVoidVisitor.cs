/*
 * Exposes a native visitor over building-model elements to C#, so a subclass can override Visit
 * for twelve element kinds and VisitEnter/VisitLeave for four container kinds, and have a native
 * traversal call those overrides. The public constructor creates the native object and then
 * connects callbacks, but only for the overloads that the runtime subclass actually declares. Each
 * connected slot has an instance delegate that wraps the raw element pointer in a non-owning
 * wrapper and calls the virtual method, plus a static dispatcher that native code calls with a
 * weak GCHandle to find that delegate again. Calls made from C# go the other way: each override
 * picks the native "explicit" or plain entry by the same reflection test, then rethrows any
 * exception that is pending.
 */
namespace evdarex {
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// The twenty overload slots are numbered 0 to 19 in one order that runs through the
    /// swigMethodTypes, swigDelegate, dispatcher and delegate-type declarations and the connect
    /// call: 0 to 11 are the Visit overloads from Beam to CustomGeometryElement, and 12 to 19
    /// alternate VisitEnter and VisitLeave for CompositeElement, Building, Site and Storey.
    /// </summary>
    public class ModelData_BIMVoidVisitor : ModelData_BIMVisitor {
        /// <summary>
        /// Releases the native visitor if this wrapper owns it and then hands on to the base class;
        /// repeat calls are harmless, because the pointer is zeroed on the first pass and the guard
        /// below skips the release after that.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The lock covers the ownership test, the delete and the pointer reset together, so
            // two threads disposing the same visitor at once cannot both pass the ownership test.
            lock (this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    // A wrapper built with cMemoryOwn false, such as one made for a pointer that
                    // native code still owns, skips the delete but still has its pointer cleared
                    // below.
                    if (swigCMemOwn) {
                        // The flag is cleared before the native delete, so if Dispose runs again,
                        // or the delete fails partway, the object is not deleted a second time.
                        swigCMemOwn = false;
                        EvdaRexCorePINVOKE.delete_evdarex_ModelData_BIMVoidVisitor_csharp(swigCPtr);
                    }
                    // The zeroed handle makes getCPtr and any later native call on this wrapper
                    // pass a null pointer rather than the address of freed memory.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                // Runs after this class has cleared its own pointer, so the base class handles its
                // upcast copy of the pointer only once the derived pointer is already gone.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Slot 0. Every Visit and VisitEnter/VisitLeave override below follows this pattern: a
        /// reflection test picks one of two native entry points, the element is passed as its raw
        /// handle, and any pending native-side exception is rethrown.
        /// </summary>
        public override void Visit(ModelData_BIMBeam theElement) {
          // True only when the Visit(ModelData_BIMBeam) that is found is declared in a subclass;
          // in that case the explicit entry runs, so that a subclass's base.Visit call reaches the
          // native default and is not sent back through the connected callback to the same
          // override again.
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes0))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_0(swigCPtr, ModelData_BIMBeam.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_0(swigCPtr, ModelData_BIMBeam.getCPtr(theElement));
          // An exception thrown by C# code that native code called back into during this call is
          // held as pending rather than unwinding through native frames; it is rethrown here once
          // the native call has returned.
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 1, matched to swigMethodTypes1 and native suffix __SWIG_1; a null column is passed
        /// as a zero pointer, because getCPtr maps null to IntPtr.Zero.
        /// </summary>
        public override void Visit(ModelData_BIMColumn theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes1))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_1(swigCPtr, ModelData_BIMColumn.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_1(swigCPtr, ModelData_BIMColumn.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 2; the native suffix matches the slot number for every Visit overload, 0 through
        /// 11, unlike the VisitEnter/VisitLeave slots.
        /// </summary>
        public override void Visit(ModelData_BIMDoor theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes2))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_2(swigCPtr, ModelData_BIMDoor.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_2(swigCPtr, ModelData_BIMDoor.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 3, for ModelData_BIMFurniture; the reflection lookup runs again on every call,
        /// because nothing here caches its result.
        /// </summary>
        public override void Visit(ModelData_BIMFurniture theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes3))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_3(swigCPtr, ModelData_BIMFurniture.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_3(swigCPtr, ModelData_BIMFurniture.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 4, for ModelData_BIMPlate, dispatched the same way as slot 0.
        /// </summary>
        public override void Visit(ModelData_BIMPlate theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes4))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_4(swigCPtr, ModelData_BIMPlate.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_4(swigCPtr, ModelData_BIMPlate.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 5, for ModelData_BIMRailing.
        /// </summary>
        public override void Visit(ModelData_BIMRailing theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes5))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_5(swigCPtr, ModelData_BIMRailing.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_5(swigCPtr, ModelData_BIMRailing.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 6, for ModelData_BIMRoof.
        /// </summary>
        public override void Visit(ModelData_BIMRoof theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes6))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_6(swigCPtr, ModelData_BIMRoof.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_6(swigCPtr, ModelData_BIMRoof.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 7, for ModelData_BIMSlab.
        /// </summary>
        public override void Visit(ModelData_BIMSlab theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes7))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_7(swigCPtr, ModelData_BIMSlab.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_7(swigCPtr, ModelData_BIMSlab.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 8, for ModelData_BIMStair.
        /// </summary>
        public override void Visit(ModelData_BIMStair theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes8))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_8(swigCPtr, ModelData_BIMStair.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_8(swigCPtr, ModelData_BIMStair.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 9, for ModelData_BIMWall. Example: a subclass that overrides only this overload
        /// gets only slot 9 connected, so a native traversal calls back into C# for walls and uses
        /// the native default for the other eleven kinds.
        /// </summary>
        public override void Visit(ModelData_BIMWall theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes9))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_9(swigCPtr, ModelData_BIMWall.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_9(swigCPtr, ModelData_BIMWall.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 10, for ModelData_BIMWindow.
        /// </summary>
        public override void Visit(ModelData_BIMWindow theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes10))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_10(swigCPtr, ModelData_BIMWindow.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_10(swigCPtr, ModelData_BIMWindow.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 11, the last Visit slot, for ModelData_BIMCustomGeometryElement.
        /// </summary>
        public override void Visit(ModelData_BIMCustomGeometryElement theElement) {
          if (SwigDerivedClassHasMethod("Visit", swigMethodTypes11))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitSwigExplicitModelData_BIMVoidVisitor__SWIG_11(swigCPtr, ModelData_BIMCustomGeometryElement.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_Visit__SWIG_11(swigCPtr, ModelData_BIMCustomGeometryElement.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 12, which uses native suffix __SWIG_0: the VisitEnter entries are numbered 0 to 3
        /// apart from the Visit ones, so slot n here maps to suffix (n-12)/2.
        /// </summary>
        public override bool VisitEnter(ModelData_BIMCompositeElement theElement) {
          // The reflection test looks the method up by name as well as by parameter type, because
          // swigMethodTypes12 and swigMethodTypes13 hold the same single type and only the names
          // VisitEnter and VisitLeave tell them apart.
          bool ret = SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes12) ? EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnterSwigExplicitModelData_BIMVoidVisitor__SWIG_0(swigCPtr, ModelData_BIMCompositeElement.getCPtr(theElement)) : EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnter__SWIG_0(swigCPtr, ModelData_BIMCompositeElement.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
          // The boolean is held in ret until the pending-exception check has run, so a failing
          // callback raises an exception and does not return a value.
          return ret;
        }

        /// <summary>
        /// Slot 13, the VisitLeave that pairs with slot 12; it returns nothing, so only the
        /// exception check follows the native call.
        /// </summary>
        public override void VisitLeave(ModelData_BIMCompositeElement theElement) {
          if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes13))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeaveSwigExplicitModelData_BIMVoidVisitor__SWIG_0(swigCPtr, ModelData_BIMCompositeElement.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeave__SWIG_0(swigCPtr, ModelData_BIMCompositeElement.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 14, VisitEnter for ModelData_BIMBuilding, native suffix __SWIG_1: (14-12)/2 = 1.
        /// </summary>
        public override bool VisitEnter(ModelData_BIMBuilding theElement) {
          bool ret = SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes14) ? EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnterSwigExplicitModelData_BIMVoidVisitor__SWIG_1(swigCPtr, ModelData_BIMBuilding.getCPtr(theElement)) : EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnter__SWIG_1(swigCPtr, ModelData_BIMBuilding.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        /// <summary>
        /// Slot 15, VisitLeave for ModelData_BIMBuilding, native suffix __SWIG_1.
        /// </summary>
        public override void VisitLeave(ModelData_BIMBuilding theElement) {
          if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes15))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeaveSwigExplicitModelData_BIMVoidVisitor__SWIG_1(swigCPtr, ModelData_BIMBuilding.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeave__SWIG_1(swigCPtr, ModelData_BIMBuilding.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 16, VisitEnter for ModelData_BIMSite, native suffix __SWIG_2.
        /// </summary>
        public override bool VisitEnter(ModelData_BIMSite theElement) {
          bool ret = SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes16) ? EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnterSwigExplicitModelData_BIMVoidVisitor__SWIG_2(swigCPtr, ModelData_BIMSite.getCPtr(theElement)) : EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnter__SWIG_2(swigCPtr, ModelData_BIMSite.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        /// <summary>
        /// Slot 17, VisitLeave for ModelData_BIMSite, native suffix __SWIG_2.
        /// </summary>
        public override void VisitLeave(ModelData_BIMSite theElement) {
          if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes17))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeaveSwigExplicitModelData_BIMVoidVisitor__SWIG_2(swigCPtr, ModelData_BIMSite.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeave__SWIG_2(swigCPtr, ModelData_BIMSite.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Slot 18, VisitEnter for ModelData_BIMStorey, native suffix __SWIG_3: (18-12)/2 = 3.
        /// </summary>
        public override bool VisitEnter(ModelData_BIMStorey theElement) {
          bool ret = SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes18) ? EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnterSwigExplicitModelData_BIMVoidVisitor__SWIG_3(swigCPtr, ModelData_BIMStorey.getCPtr(theElement)) : EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitEnter__SWIG_3(swigCPtr, ModelData_BIMStorey.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        /// <summary>
        /// Slot 19, the last slot, VisitLeave for ModelData_BIMStorey, native suffix __SWIG_3.
        /// </summary>
        public override void VisitLeave(ModelData_BIMStorey theElement) {
          if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes19))
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeaveSwigExplicitModelData_BIMVoidVisitor__SWIG_3(swigCPtr, ModelData_BIMStorey.getCPtr(theElement));
          else
            EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_VisitLeave__SWIG_3(swigCPtr, ModelData_BIMStorey.getCPtr(theElement));
          if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
        }

      /// <summary>
      /// Creates a new native visitor and takes ownership of it (cMemoryOwn true), so Dispose will
      /// delete it; the chained constructor sets swigCPtr before the body runs.
      /// </summary>
      public ModelData_BIMVoidVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BIMVoidVisitor_csharp(), true) {
        // Must run after swigCPtr is set, because the connect call passes it to native code;
        // GetType() here already reports the most-derived subclass, so its overrides are seen
        // while the constructor runs.
        SwigDirectorConnect();
      }

    /// <summary>
    /// Builds one callback pair per overload that the subclass declares and registers all twenty
    /// slots with the native object in one call; a slot that is not overridden passes a null
    /// dispatcher and a zero handle, so the native side can tell which slots have C# code.
    /// </summary>
    private void SwigDirectorConnect() {
      // Starts at zero, so an unconnected slot sends IntPtr.Zero as its handle.
      IntPtr swigDelegate0gcHandlePtr = IntPtr.Zero;
      // Uses the same name-and-types test as the Visit overrides, so a slot is connected exactly
      // when calls from C# would use the explicit entry.
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes0)) {
        // An instance delegate bound to this object; it turns the raw pointer into a typed wrapper
        // and calls the virtual Visit, which reaches the subclass override.
        swigDelegate0 = new SwigDelegateModelData_BIMVoidVisitor_0(SwigDirectorMethodVisit__SWIG_0);
        // A delegate over a static method; native code calls this one and passes the handle back
        // to it. It is kept in a field so that it stays reachable for as long as the visitor,
        // which native code needs while it keeps the function pointer.
        swigDelegate0dispatcher = new SwigDelegateModelData_BIMVoidVisitor_0_Dispatcher(SwigDirectorVisit__SWIG_0_Dispatcher);
        // The handle is weak, so it does not root the delegate; the delegate stays alive only
        // through the swigDelegate0 field of this instance.
        GCHandle gch0 = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
        // Turns the handle into a plain pointer that native code can store and later give back to
        // the static dispatcher.
        swigDelegate0gcHandlePtr = GCHandle.ToIntPtr(gch0);
      }

      // Slot 1 repeats the slot 0 steps for ModelData_BIMColumn; each of the remaining blocks
      // differs only in its index and its target method.
      IntPtr swigDelegate1gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes1)) {
        swigDelegate1 = new SwigDelegateModelData_BIMVoidVisitor_1(SwigDirectorMethodVisit__SWIG_1);
        swigDelegate1dispatcher = new SwigDelegateModelData_BIMVoidVisitor_1_Dispatcher(SwigDirectorVisit__SWIG_1_Dispatcher);
        GCHandle gch1 = GCHandle.Alloc(swigDelegate1, GCHandleType.Weak);
        swigDelegate1gcHandlePtr = GCHandle.ToIntPtr(gch1);
      }

      // Slot 2, for ModelData_BIMDoor.
      IntPtr swigDelegate2gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes2)) {
        swigDelegate2 = new SwigDelegateModelData_BIMVoidVisitor_2(SwigDirectorMethodVisit__SWIG_2);
        swigDelegate2dispatcher = new SwigDelegateModelData_BIMVoidVisitor_2_Dispatcher(SwigDirectorVisit__SWIG_2_Dispatcher);
        GCHandle gch2 = GCHandle.Alloc(swigDelegate2, GCHandleType.Weak);
        swigDelegate2gcHandlePtr = GCHandle.ToIntPtr(gch2);
      }

      // Slot 3, for ModelData_BIMFurniture.
      IntPtr swigDelegate3gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes3)) {
        swigDelegate3 = new SwigDelegateModelData_BIMVoidVisitor_3(SwigDirectorMethodVisit__SWIG_3);
        swigDelegate3dispatcher = new SwigDelegateModelData_BIMVoidVisitor_3_Dispatcher(SwigDirectorVisit__SWIG_3_Dispatcher);
        GCHandle gch3 = GCHandle.Alloc(swigDelegate3, GCHandleType.Weak);
        swigDelegate3gcHandlePtr = GCHandle.ToIntPtr(gch3);
      }

      // Slot 4, for ModelData_BIMPlate.
      IntPtr swigDelegate4gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes4)) {
        swigDelegate4 = new SwigDelegateModelData_BIMVoidVisitor_4(SwigDirectorMethodVisit__SWIG_4);
        swigDelegate4dispatcher = new SwigDelegateModelData_BIMVoidVisitor_4_Dispatcher(SwigDirectorVisit__SWIG_4_Dispatcher);
        GCHandle gch4 = GCHandle.Alloc(swigDelegate4, GCHandleType.Weak);
        swigDelegate4gcHandlePtr = GCHandle.ToIntPtr(gch4);
      }

      // Slot 5, for ModelData_BIMRailing.
      IntPtr swigDelegate5gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes5)) {
        swigDelegate5 = new SwigDelegateModelData_BIMVoidVisitor_5(SwigDirectorMethodVisit__SWIG_5);
        swigDelegate5dispatcher = new SwigDelegateModelData_BIMVoidVisitor_5_Dispatcher(SwigDirectorVisit__SWIG_5_Dispatcher);
        GCHandle gch5 = GCHandle.Alloc(swigDelegate5, GCHandleType.Weak);
        swigDelegate5gcHandlePtr = GCHandle.ToIntPtr(gch5);
      }

      // Slot 6, for ModelData_BIMRoof.
      IntPtr swigDelegate6gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes6)) {
        swigDelegate6 = new SwigDelegateModelData_BIMVoidVisitor_6(SwigDirectorMethodVisit__SWIG_6);
        swigDelegate6dispatcher = new SwigDelegateModelData_BIMVoidVisitor_6_Dispatcher(SwigDirectorVisit__SWIG_6_Dispatcher);
        GCHandle gch6 = GCHandle.Alloc(swigDelegate6, GCHandleType.Weak);
        swigDelegate6gcHandlePtr = GCHandle.ToIntPtr(gch6);
      }

      // Slot 7, for ModelData_BIMSlab.
      IntPtr swigDelegate7gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes7)) {
        swigDelegate7 = new SwigDelegateModelData_BIMVoidVisitor_7(SwigDirectorMethodVisit__SWIG_7);
        swigDelegate7dispatcher = new SwigDelegateModelData_BIMVoidVisitor_7_Dispatcher(SwigDirectorVisit__SWIG_7_Dispatcher);
        GCHandle gch7 = GCHandle.Alloc(swigDelegate7, GCHandleType.Weak);
        swigDelegate7gcHandlePtr = GCHandle.ToIntPtr(gch7);
      }

      // Slot 8, for ModelData_BIMStair.
      IntPtr swigDelegate8gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes8)) {
        swigDelegate8 = new SwigDelegateModelData_BIMVoidVisitor_8(SwigDirectorMethodVisit__SWIG_8);
        swigDelegate8dispatcher = new SwigDelegateModelData_BIMVoidVisitor_8_Dispatcher(SwigDirectorVisit__SWIG_8_Dispatcher);
        GCHandle gch8 = GCHandle.Alloc(swigDelegate8, GCHandleType.Weak);
        swigDelegate8gcHandlePtr = GCHandle.ToIntPtr(gch8);
      }

      // Slot 9, for ModelData_BIMWall.
      IntPtr swigDelegate9gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes9)) {
        swigDelegate9 = new SwigDelegateModelData_BIMVoidVisitor_9(SwigDirectorMethodVisit__SWIG_9);
        swigDelegate9dispatcher = new SwigDelegateModelData_BIMVoidVisitor_9_Dispatcher(SwigDirectorVisit__SWIG_9_Dispatcher);
        GCHandle gch9 = GCHandle.Alloc(swigDelegate9, GCHandleType.Weak);
        swigDelegate9gcHandlePtr = GCHandle.ToIntPtr(gch9);
      }

      // Slot 10, for ModelData_BIMWindow.
      IntPtr swigDelegate10gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes10)) {
        swigDelegate10 = new SwigDelegateModelData_BIMVoidVisitor_10(SwigDirectorMethodVisit__SWIG_10);
        swigDelegate10dispatcher = new SwigDelegateModelData_BIMVoidVisitor_10_Dispatcher(SwigDirectorVisit__SWIG_10_Dispatcher);
        GCHandle gch10 = GCHandle.Alloc(swigDelegate10, GCHandleType.Weak);
        swigDelegate10gcHandlePtr = GCHandle.ToIntPtr(gch10);
      }

      // Slot 11, for ModelData_BIMCustomGeometryElement, the last of the Visit slots.
      IntPtr swigDelegate11gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("Visit", swigMethodTypes11)) {
        swigDelegate11 = new SwigDelegateModelData_BIMVoidVisitor_11(SwigDirectorMethodVisit__SWIG_11);
        swigDelegate11dispatcher = new SwigDelegateModelData_BIMVoidVisitor_11_Dispatcher(SwigDirectorVisit__SWIG_11_Dispatcher);
        GCHandle gch11 = GCHandle.Alloc(swigDelegate11, GCHandleType.Weak);
        swigDelegate11gcHandlePtr = GCHandle.ToIntPtr(gch11);
      }

      // Slot 12 is the first slot whose delegate returns bool, and it binds to
      // SwigDirectorMethodVisitEnter__SWIG_0; the local suffix numbering switches here to the
      // 0-to-3 scheme used for VisitEnter and VisitLeave.
      IntPtr swigDelegate12gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes12)) {
        swigDelegate12 = new SwigDelegateModelData_BIMVoidVisitor_12(SwigDirectorMethodVisitEnter__SWIG_0);
        swigDelegate12dispatcher = new SwigDelegateModelData_BIMVoidVisitor_12_Dispatcher(SwigDirectorVisitEnter__SWIG_0_Dispatcher);
        GCHandle gch12 = GCHandle.Alloc(swigDelegate12, GCHandleType.Weak);
        swigDelegate12gcHandlePtr = GCHandle.ToIntPtr(gch12);
      }

      // Slot 13 tests for VisitLeave with the same parameter type as slot 12, so a subclass can
      // override the enter and leave hooks separately.
      IntPtr swigDelegate13gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes13)) {
        swigDelegate13 = new SwigDelegateModelData_BIMVoidVisitor_13(SwigDirectorMethodVisitLeave__SWIG_0);
        swigDelegate13dispatcher = new SwigDelegateModelData_BIMVoidVisitor_13_Dispatcher(SwigDirectorVisitLeave__SWIG_0_Dispatcher);
        GCHandle gch13 = GCHandle.Alloc(swigDelegate13, GCHandleType.Weak);
        swigDelegate13gcHandlePtr = GCHandle.ToIntPtr(gch13);
      }

      // Slot 14, VisitEnter for ModelData_BIMBuilding.
      IntPtr swigDelegate14gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes14)) {
        swigDelegate14 = new SwigDelegateModelData_BIMVoidVisitor_14(SwigDirectorMethodVisitEnter__SWIG_1);
        swigDelegate14dispatcher = new SwigDelegateModelData_BIMVoidVisitor_14_Dispatcher(SwigDirectorVisitEnter__SWIG_1_Dispatcher);
        GCHandle gch14 = GCHandle.Alloc(swigDelegate14, GCHandleType.Weak);
        swigDelegate14gcHandlePtr = GCHandle.ToIntPtr(gch14);
      }

      // Slot 15, VisitLeave for ModelData_BIMBuilding.
      IntPtr swigDelegate15gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes15)) {
        swigDelegate15 = new SwigDelegateModelData_BIMVoidVisitor_15(SwigDirectorMethodVisitLeave__SWIG_1);
        swigDelegate15dispatcher = new SwigDelegateModelData_BIMVoidVisitor_15_Dispatcher(SwigDirectorVisitLeave__SWIG_1_Dispatcher);
        GCHandle gch15 = GCHandle.Alloc(swigDelegate15, GCHandleType.Weak);
        swigDelegate15gcHandlePtr = GCHandle.ToIntPtr(gch15);
      }

      // Slot 16, VisitEnter for ModelData_BIMSite.
      IntPtr swigDelegate16gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes16)) {
        swigDelegate16 = new SwigDelegateModelData_BIMVoidVisitor_16(SwigDirectorMethodVisitEnter__SWIG_2);
        swigDelegate16dispatcher = new SwigDelegateModelData_BIMVoidVisitor_16_Dispatcher(SwigDirectorVisitEnter__SWIG_2_Dispatcher);
        GCHandle gch16 = GCHandle.Alloc(swigDelegate16, GCHandleType.Weak);
        swigDelegate16gcHandlePtr = GCHandle.ToIntPtr(gch16);
      }

      // Slot 17, VisitLeave for ModelData_BIMSite.
      IntPtr swigDelegate17gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes17)) {
        swigDelegate17 = new SwigDelegateModelData_BIMVoidVisitor_17(SwigDirectorMethodVisitLeave__SWIG_2);
        swigDelegate17dispatcher = new SwigDelegateModelData_BIMVoidVisitor_17_Dispatcher(SwigDirectorVisitLeave__SWIG_2_Dispatcher);
        GCHandle gch17 = GCHandle.Alloc(swigDelegate17, GCHandleType.Weak);
        swigDelegate17gcHandlePtr = GCHandle.ToIntPtr(gch17);
      }

      // Slot 18, VisitEnter for ModelData_BIMStorey.
      IntPtr swigDelegate18gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitEnter", swigMethodTypes18)) {
        swigDelegate18 = new SwigDelegateModelData_BIMVoidVisitor_18(SwigDirectorMethodVisitEnter__SWIG_3);
        swigDelegate18dispatcher = new SwigDelegateModelData_BIMVoidVisitor_18_Dispatcher(SwigDirectorVisitEnter__SWIG_3_Dispatcher);
        GCHandle gch18 = GCHandle.Alloc(swigDelegate18, GCHandleType.Weak);
        swigDelegate18gcHandlePtr = GCHandle.ToIntPtr(gch18);
      }

      // Slot 19, VisitLeave for ModelData_BIMStorey.
      IntPtr swigDelegate19gcHandlePtr = IntPtr.Zero;
      if (SwigDerivedClassHasMethod("VisitLeave", swigMethodTypes19)) {
        swigDelegate19 = new SwigDelegateModelData_BIMVoidVisitor_19(SwigDirectorMethodVisitLeave__SWIG_3);
        swigDelegate19dispatcher = new SwigDelegateModelData_BIMVoidVisitor_19_Dispatcher(SwigDirectorVisitLeave__SWIG_3_Dispatcher);
        GCHandle gch19 = GCHandle.Alloc(swigDelegate19, GCHandleType.Weak);
        swigDelegate19gcHandlePtr = GCHandle.ToIntPtr(gch19);
      }

      // The arguments go in slot order 0 to 19, each as a dispatcher followed by its handle, and
      // that order has to match the parameter order of the native connect function; a dispatcher
      // field that was never assigned passes null.
      EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_director_connect(swigCPtr,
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
    /// Returns true only when the method with this name and these exact parameter types, as found
    /// on the runtime type, is declared in a strict subclass; for a plain ModelData_BIMVoidVisitor
    /// the declaring type is the class itself, and IsSubclassOf returns false for the same type.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      // Public and non-public instance methods are both searched, and the parameter types are
      // matched exactly, so the single overload for that element type is chosen rather than any
      // other overload with the same name.
      var methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      // A method overridden by a grandchild class also counts, because IsSubclassOf accepts any
      // depth of derivation.
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_BIMVoidVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Runs when native code calls slot 0; wraps the element pointer with cMemoryOwn false, so
    /// disposing or finalizing the wrapper leaves the native element alone, since native code still
    /// owns it.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_0(IntPtr theElement) {
      // A virtual call, so the subclass override runs; an exception thrown in it passes back
      // through the dispatcher and the native call.
      Visit(new ModelData_BIMBeam(theElement, false));
    }

    /// <summary>
    /// Marks the dispatcher as a callback entry point, for runtimes that can only let native code
    /// call static methods; the handle argument is what leads it back to the right instance.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_0_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_0_Handle, IntPtr theElement) {
      // Recovers the weak handle created in SwigDirectorConnect from the pointer that native code
      // gives back.
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_0_Handle);
      // Target is the instance delegate for slot 0; the cast must match the delegate type stored
      // for this slot.
      SwigDelegateModelData_BIMVoidVisitor_0 d = (SwigDelegateModelData_BIMVoidVisitor_0)gch.Target;
      // Calls SwigDirectorMethodVisit__SWIG_0 on the owning visitor.
      d(theElement);
    }

    /// <summary>
    /// Slot 1: the same non-owning wrap, for ModelData_BIMColumn.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_1(IntPtr theElement) {
      Visit(new ModelData_BIMColumn(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 1, which resolves its handle exactly as slot 0 does.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_1_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_1_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_1_Handle);
      SwigDelegateModelData_BIMVoidVisitor_1 d = (SwigDelegateModelData_BIMVoidVisitor_1)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 2: a non-owning ModelData_BIMDoor wrapper is built for each callback, so there is one
    /// short-lived managed object per visited door.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_2(IntPtr theElement) {
      Visit(new ModelData_BIMDoor(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 2.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_2_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_2_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_2_Handle);
      SwigDelegateModelData_BIMVoidVisitor_2 d = (SwigDelegateModelData_BIMVoidVisitor_2)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 3: a non-owning ModelData_BIMFurniture wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_3(IntPtr theElement) {
      Visit(new ModelData_BIMFurniture(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 3.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_3_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_3_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_3_Handle);
      SwigDelegateModelData_BIMVoidVisitor_3 d = (SwigDelegateModelData_BIMVoidVisitor_3)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 4: a non-owning ModelData_BIMPlate wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_4(IntPtr theElement) {
      Visit(new ModelData_BIMPlate(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 4.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_4_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_4_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_4_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_4_Handle);
      SwigDelegateModelData_BIMVoidVisitor_4 d = (SwigDelegateModelData_BIMVoidVisitor_4)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 5: a non-owning ModelData_BIMRailing wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_5(IntPtr theElement) {
      Visit(new ModelData_BIMRailing(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 5.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_5_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_5_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_5_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_5_Handle);
      SwigDelegateModelData_BIMVoidVisitor_5 d = (SwigDelegateModelData_BIMVoidVisitor_5)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 6: a non-owning ModelData_BIMRoof wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_6(IntPtr theElement) {
      Visit(new ModelData_BIMRoof(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 6.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_6_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_6_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_6_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_6_Handle);
      SwigDelegateModelData_BIMVoidVisitor_6 d = (SwigDelegateModelData_BIMVoidVisitor_6)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 7: a non-owning ModelData_BIMSlab wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_7(IntPtr theElement) {
      Visit(new ModelData_BIMSlab(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 7.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_7_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_7_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_7_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_7_Handle);
      SwigDelegateModelData_BIMVoidVisitor_7 d = (SwigDelegateModelData_BIMVoidVisitor_7)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 8: a non-owning ModelData_BIMStair wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_8(IntPtr theElement) {
      Visit(new ModelData_BIMStair(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 8.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_8_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_8_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_8_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_8_Handle);
      SwigDelegateModelData_BIMVoidVisitor_8 d = (SwigDelegateModelData_BIMVoidVisitor_8)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 9: a non-owning ModelData_BIMWall wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_9(IntPtr theElement) {
      Visit(new ModelData_BIMWall(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 9.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_9_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_9_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_9_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_9_Handle);
      SwigDelegateModelData_BIMVoidVisitor_9 d = (SwigDelegateModelData_BIMVoidVisitor_9)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 10: a non-owning ModelData_BIMWindow wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_10(IntPtr theElement) {
      Visit(new ModelData_BIMWindow(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 10.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_10_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_10_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_10_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_10_Handle);
      SwigDelegateModelData_BIMVoidVisitor_10 d = (SwigDelegateModelData_BIMVoidVisitor_10)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 11: a non-owning ModelData_BIMCustomGeometryElement wrapper.
    /// </summary>
    private void SwigDirectorMethodVisit__SWIG_11(IntPtr theElement) {
      Visit(new ModelData_BIMCustomGeometryElement(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 11, the last one that returns void for a Visit.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_11_Dispatcher))]
    private static void SwigDirectorVisit__SWIG_11_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_11_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_11_Handle);
      SwigDelegateModelData_BIMVoidVisitor_11 d = (SwigDelegateModelData_BIMVoidVisitor_11)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 12: the result of the subclass's VisitEnter is returned unchanged to the native code
    /// that called it.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_0(IntPtr theElement) {
      return VisitEnter(new ModelData_BIMCompositeElement(theElement, false));
    }

    /// <summary>
    /// The bool-returning dispatchers, slots 12, 14, 16 and 18, pass the delegate's result through
    /// as their own return value.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_12_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_12_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_12_Handle);
      SwigDelegateModelData_BIMVoidVisitor_12 d = (SwigDelegateModelData_BIMVoidVisitor_12)gch.Target;
      // This return value is the one native code receives from the callback.
      return d(theElement);
    }

    /// <summary>
    /// Slot 13: VisitLeave for a composite element, wrapped without ownership like all the other
    /// callbacks.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_0(IntPtr theElement) {
      VisitLeave(new ModelData_BIMCompositeElement(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 13.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_13_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_0_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_13_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_13_Handle);
      SwigDelegateModelData_BIMVoidVisitor_13 d = (SwigDelegateModelData_BIMVoidVisitor_13)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 14: VisitEnter for ModelData_BIMBuilding, whose result goes back to native code.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_1(IntPtr theElement) {
      return VisitEnter(new ModelData_BIMBuilding(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 14.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_14_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_14_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_14_Handle);
      SwigDelegateModelData_BIMVoidVisitor_14 d = (SwigDelegateModelData_BIMVoidVisitor_14)gch.Target;
      return d(theElement);
    }

    /// <summary>
    /// Slot 15: VisitLeave for ModelData_BIMBuilding.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_1(IntPtr theElement) {
      VisitLeave(new ModelData_BIMBuilding(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 15.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_15_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_1_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_15_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_15_Handle);
      SwigDelegateModelData_BIMVoidVisitor_15 d = (SwigDelegateModelData_BIMVoidVisitor_15)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 16: VisitEnter for ModelData_BIMSite.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_2(IntPtr theElement) {
      return VisitEnter(new ModelData_BIMSite(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 16.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_16_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_16_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_16_Handle);
      SwigDelegateModelData_BIMVoidVisitor_16 d = (SwigDelegateModelData_BIMVoidVisitor_16)gch.Target;
      return d(theElement);
    }

    /// <summary>
    /// Slot 17: VisitLeave for ModelData_BIMSite.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_2(IntPtr theElement) {
      VisitLeave(new ModelData_BIMSite(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 17.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_17_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_2_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_17_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_17_Handle);
      SwigDelegateModelData_BIMVoidVisitor_17 d = (SwigDelegateModelData_BIMVoidVisitor_17)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// Slot 18: VisitEnter for ModelData_BIMStorey.
    /// </summary>
    private bool SwigDirectorMethodVisitEnter__SWIG_3(IntPtr theElement) {
      return VisitEnter(new ModelData_BIMStorey(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 18.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_18_Dispatcher))]
    private static bool SwigDirectorVisitEnter__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_18_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_18_Handle);
      SwigDelegateModelData_BIMVoidVisitor_18 d = (SwigDelegateModelData_BIMVoidVisitor_18)gch.Target;
      return d(theElement);
    }

    /// <summary>
    /// Slot 19: VisitLeave for ModelData_BIMStorey.
    /// </summary>
    private void SwigDirectorMethodVisitLeave__SWIG_3(IntPtr theElement) {
      VisitLeave(new ModelData_BIMStorey(theElement, false));
    }

    /// <summary>
    /// Static entry for slot 19, the last dispatcher.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallback(typeof(SwigDelegateModelData_BIMVoidVisitor_19_Dispatcher))]
    private static void SwigDirectorVisitLeave__SWIG_3_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_19_Handle, IntPtr theElement) {
      GCHandle gch = GCHandle.FromIntPtr(swigDelegateModelData_BIMVoidVisitor_19_Handle);
      SwigDelegateModelData_BIMVoidVisitor_19 d = (SwigDelegateModelData_BIMVoidVisitor_19)gch.Target;
      d(theElement);
    }

    /// <summary>
    /// The native pointer for this derived type, kept apart from the upcast pointer given to the
    /// base class; it is zeroed by Dispose, and the HandleRef's wrapper reference keeps this object
    /// alive for the length of each native call that uses it.
    /// </summary>
    private HandleRef swigCPtr;
    /// <summary>
    /// The static parameter-type arrays are shared by every instance and used for the reflection
    /// lookups; index n is the type of slot n's single parameter.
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
    /// Slots 12 and 13 hold the same type; the two lookups are kept apart only by the method name
    /// passed with them.
    /// </summary>
    private static Type[] swigMethodTypes12 = new Type[] { typeof(ModelData_BIMCompositeElement) };
    private static Type[] swigMethodTypes13 = new Type[] { typeof(ModelData_BIMCompositeElement) };
    /// <summary>
    /// Slots 14 and 15, like the later Site and Storey pairs, repeat one type for the VisitEnter
    /// and VisitLeave lookups.
    /// </summary>
    private static Type[] swigMethodTypes14 = new Type[] { typeof(ModelData_BIMBuilding) };
    private static Type[] swigMethodTypes15 = new Type[] { typeof(ModelData_BIMBuilding) };
    private static Type[] swigMethodTypes16 = new Type[] { typeof(ModelData_BIMSite) };
    private static Type[] swigMethodTypes17 = new Type[] { typeof(ModelData_BIMSite) };
    private static Type[] swigMethodTypes18 = new Type[] { typeof(ModelData_BIMStorey) };
    private static Type[] swigMethodTypes19 = new Type[] { typeof(ModelData_BIMStorey) };
    /// <summary>
    /// The instance delegates stay null for any slot that is not connected; in a connected slot the
    /// field is the only strong reference to the delegate, because its GCHandle is weak.
    /// </summary>
    private SwigDelegateModelData_BIMVoidVisitor_0 swigDelegate0;
    private SwigDelegateModelData_BIMVoidVisitor_1 swigDelegate1;
    private SwigDelegateModelData_BIMVoidVisitor_2 swigDelegate2;
    private SwigDelegateModelData_BIMVoidVisitor_3 swigDelegate3;
    private SwigDelegateModelData_BIMVoidVisitor_4 swigDelegate4;
    private SwigDelegateModelData_BIMVoidVisitor_5 swigDelegate5;
    private SwigDelegateModelData_BIMVoidVisitor_6 swigDelegate6;
    private SwigDelegateModelData_BIMVoidVisitor_7 swigDelegate7;
    private SwigDelegateModelData_BIMVoidVisitor_8 swigDelegate8;
    private SwigDelegateModelData_BIMVoidVisitor_9 swigDelegate9;
    private SwigDelegateModelData_BIMVoidVisitor_10 swigDelegate10;
    private SwigDelegateModelData_BIMVoidVisitor_11 swigDelegate11;
    private SwigDelegateModelData_BIMVoidVisitor_12 swigDelegate12;
    private SwigDelegateModelData_BIMVoidVisitor_13 swigDelegate13;
    private SwigDelegateModelData_BIMVoidVisitor_14 swigDelegate14;
    private SwigDelegateModelData_BIMVoidVisitor_15 swigDelegate15;
    private SwigDelegateModelData_BIMVoidVisitor_16 swigDelegate16;
    private SwigDelegateModelData_BIMVoidVisitor_17 swigDelegate17;
    private SwigDelegateModelData_BIMVoidVisitor_18 swigDelegate18;
    private SwigDelegateModelData_BIMVoidVisitor_19 swigDelegate19;
    /// <summary>
    /// The dispatcher delegates whose function pointers native code keeps; they live in instance
    /// fields so that they stay alive as long as this visitor.
    /// </summary>
    private SwigDelegateModelData_BIMVoidVisitor_0_Dispatcher swigDelegate0dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_1_Dispatcher swigDelegate1dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_2_Dispatcher swigDelegate2dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_3_Dispatcher swigDelegate3dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_4_Dispatcher swigDelegate4dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_5_Dispatcher swigDelegate5dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_6_Dispatcher swigDelegate6dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_7_Dispatcher swigDelegate7dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_8_Dispatcher swigDelegate8dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_9_Dispatcher swigDelegate9dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_10_Dispatcher swigDelegate10dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_11_Dispatcher swigDelegate11dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_12_Dispatcher swigDelegate12dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_13_Dispatcher swigDelegate13dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_14_Dispatcher swigDelegate14dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_15_Dispatcher swigDelegate15dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_16_Dispatcher swigDelegate16dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_17_Dispatcher swigDelegate17dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_18_Dispatcher swigDelegate18dispatcher;
    private SwigDelegateModelData_BIMVoidVisitor_19_Dispatcher swigDelegate19dispatcher;

    /// <summary>
    /// Instance delegate shapes: each takes the raw element pointer, slots 12, 14, 16 and 18 return
    /// bool for VisitEnter, and all the rest return void.
    /// </summary>
    public delegate void SwigDelegateModelData_BIMVoidVisitor_0(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_1(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_2(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_3(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_4(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_5(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_6(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_7(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_8(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_9(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_10(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_11(IntPtr theElement);
    /// <summary>
    /// The first bool-returning shape, for VisitEnter on a composite element.
    /// </summary>
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_12(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_13(IntPtr theElement);
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_14(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_15(IntPtr theElement);
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_16(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_17(IntPtr theElement);
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_18(IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_19(IntPtr theElement);

    /// <summary>
    /// Dispatcher shapes add a leading handle pointer to the element pointer; this first parameter
    /// is how a static callback finds its instance.
    /// </summary>
    public delegate void SwigDelegateModelData_BIMVoidVisitor_0_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_0_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_1_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_1_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_2_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_2_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_3_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_3_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_4_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_4_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_5_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_5_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_6_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_6_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_7_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_7_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_8_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_8_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_9_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_9_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_10_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_10_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_11_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_11_Handle, IntPtr theElement);
    /// <summary>
    /// The first bool-returning dispatcher shape, for slot 12.
    /// </summary>
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_12_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_12_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_13_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_13_Handle, IntPtr theElement);
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_14_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_14_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_15_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_15_Handle, IntPtr theElement);
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_16_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_16_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_17_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_17_Handle, IntPtr theElement);
    public delegate bool SwigDelegateModelData_BIMVoidVisitor_18_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_18_Handle, IntPtr theElement);
    public delegate void SwigDelegateModelData_BIMVoidVisitor_19_Dispatcher(IntPtr swigDelegateModelData_BIMVoidVisitor_19_Handle, IntPtr theElement);

    /// <summary>
    /// Passes the upcast pointer to the base class and keeps the original pointer here, because the
    /// two classes may need different addresses for the same native object; the public constructor
    /// uses this with cMemoryOwn true, and the callback wrappers use the element constructors with
    /// false.
    /// </summary>
    public ModelData_BIMVoidVisitor(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BIMVoidVisitor_SWIGUpcast(cPtr), cMemoryOwn) {
      // Set after the base constructor has run, so swigCPtr is still unset while the base
      // constructor executes.
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Gives the native pointer for a wrapper; used when a visitor is passed to native functions.
    /// </summary>
    public static HandleRef getCPtr(ModelData_BIMVoidVisitor obj) {
      // A null wrapper maps to a zero pointer, so native code receives null rather than the caller
      // getting a NullReferenceException.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
  }
}
