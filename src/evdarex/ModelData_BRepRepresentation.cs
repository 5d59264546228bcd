/*
 * Wraps a native boundary-representation object so C# code can add shapes to it, attach names,
 * appearances, property tables, PMI data and layers to its subshapes, and walk those subshapes.
 * Each wrapper holds a HandleRef to its native object plus an ownership flag. Every call passes
 * that handle to an EvdaRexCorePINVOKE entry point and turns a returned pointer into a new
 * wrapper, or into null when the pointer is zero. The nested iterators take the representation
 * when they are built and are stepped with HasNext and Next. SubshapeVisitor connects a delegate
 * for Apply, so a traversal started by Accept can call back into managed code.
 */
namespace evdarex {
using System;
using System.Runtime.InteropServices;

public class ModelData_BRepRepresentation : ModelData_Representation {
  /// <summary>
  /// Points at the object as this class's native type. The base class keeps its own pointer,
  /// obtained through the upcast call in the constructor, to the same object seen as the base type.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// cMemoryOwn decides whether disposing deletes the native object. The base receives the upcast
  /// pointer and the same flag, while this class keeps the original pointer for its own calls.
  /// </summary>
  public ModelData_BRepRepresentation(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null argument gives a handle with a zero pointer, so the native call receives a null pointer
  /// instead of this line throwing NullReferenceException. The new keyword hides the base version,
  /// so each class hands out its own typed pointer.
  /// </summary>
  public static new HandleRef getCPtr(ModelData_BRepRepresentation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs under a lock on this wrapper so that two callers cannot both delete the native object.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete, so a later call finds nothing to delete. A
          // non-owning wrapper skips the delete and only drops its pointer.
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_BRepRepresentation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Called whether or not this class's pointer was still set, so the base class always gets
      // its own release step, inside the same lock.
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Backs the public parameterless constructor. The marker object only selects this native
  /// overload, and the wrapper owns the new native object. An exception raised on the native side
  /// is rethrown here as a managed exception.
  /// </summary>
  private ModelData_BRepRepresentation(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BRepRepresentation__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_BRepRepresentation(ModelData_Shape theShape) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BRepRepresentation__SWIG_1(ModelData_Shape.getCPtr(theShape)), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Returns a new owning wrapper for the shape pointer that the native call hands back, or null
  /// when that pointer is zero.
  /// </summary>
  public ModelData_Shape Add(ModelData_Shape theShape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Add(swigCPtr, ModelData_Shape.getCPtr(theShape));
    ModelData_Shape ret = (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
    return ret;
  }

  /// <summary>
  /// The body list comes back as a separate owning wrapper, which is disposed on its own and not
  /// through this representation.
  /// </summary>
  public ModelData_BodyList Get() {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Get(swigCPtr);
    ModelData_BodyList ret = (cPtr == IntPtr.Zero) ? null : new ModelData_BodyList(cPtr, true);
    return ret;
  }

  public void Clear() {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Clear(swigCPtr);
  }

  public bool HasSubshapes() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_HasSubshapes(swigCPtr);
    return ret;
  }

  public uint NumberOfSubshapes() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_NumberOfSubshapes(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Names one subshape. This overload, both Accept overloads and SetName(Base_UTF16String) are the
  /// calls in this class that check for a pending native exception and rethrow it.
  /// </summary>
  public void SetName(ModelData_Shape theSubshape, Base_UTF16String theName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SetName__SWIG_0(swigCPtr, ModelData_Shape.getCPtr(theSubshape), Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetAppearance(ModelData_Shape theSubshape, ModelData_Appearance theAppearance) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SetAppearance(swigCPtr, ModelData_Shape.getCPtr(theSubshape), ModelData_Appearance.getCPtr(theAppearance));
  }

  public void SetPropertyTable(ModelData_Shape theSubshape, ModelData_PropertyTable thePTable) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SetPropertyTable(swigCPtr, ModelData_Shape.getCPtr(theSubshape), ModelData_PropertyTable.getCPtr(thePTable));
  }

  /// <summary>
  /// Attached PMI data is read back by building a PMIDataIterator over the same subshape and
  /// representation.
  /// </summary>
  public void AddPMIData(ModelData_Shape theSubshape, ModelData_PMIData thePMIData) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_AddPMIData(swigCPtr, ModelData_Shape.getCPtr(theSubshape), ModelData_PMIData.getCPtr(thePMIData));
  }

  /// <summary>
  /// Wraps the returned pointer with ownership and without a zero check, unlike Appearance and
  /// PropertyTable, which return null for a zero pointer.
  /// </summary>
  public Base_UTF16String Name(ModelData_Shape theSubshape) {
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Name__SWIG_0(swigCPtr, ModelData_Shape.getCPtr(theSubshape)), true);
    return ret;
  }

  public ModelData_Appearance Appearance(ModelData_Shape theSubshape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Appearance(swigCPtr, ModelData_Shape.getCPtr(theSubshape));
    ModelData_Appearance ret = (cPtr == IntPtr.Zero) ? null : new ModelData_Appearance(cPtr, true);
    return ret;
  }

  public ModelData_PropertyTable PropertyTable(ModelData_Shape theSubshape) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_PropertyTable(swigCPtr, ModelData_Shape.getCPtr(theSubshape));
    ModelData_PropertyTable ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PropertyTable(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Membership is changed here and by RemoveFromLayer, queried by FindInLayer, and listed by
  /// building a LayerIterator over the subshape and this representation.
  /// </summary>
  public void AddToLayer(ModelData_Shape theSubshape, ModelData_Layer theLayer) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_AddToLayer(swigCPtr, ModelData_Shape.getCPtr(theSubshape), ModelData_Layer.getCPtr(theLayer));
  }

  public bool RemoveFromLayer(ModelData_Shape theSubshape, ModelData_Layer theLayer) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_RemoveFromLayer(swigCPtr, ModelData_Shape.getCPtr(theSubshape), ModelData_Layer.getCPtr(theLayer));
    return ret;
  }

  public bool FindInLayer(ModelData_Shape theSubshape, ModelData_Layer theLayer) {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_FindInLayer(swigCPtr, ModelData_Shape.getCPtr(theSubshape), ModelData_Layer.getCPtr(theLayer));
    return ret;
  }

  /// <summary>
  /// Hands the visitor's native pointer to the native traversal. Subshapes reach the C# Apply
  /// through the delegate connected when the visitor was built. A pending native exception is
  /// rethrown after the call returns.
  /// </summary>
  public void Accept(ModelData_BRepRepresentation.SubshapeVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Accept__SWIG_0(swigCPtr, ModelData_BRepRepresentation.SubshapeVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Shape and ShapeId convert between subshapes and the integer ids kept on the native side. Shape
  /// returns null when the native call gives a zero pointer.
  /// </summary>
  public ModelData_Shape Shape(int theId) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Shape(swigCPtr, theId);
    ModelData_Shape ret = (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
    return ret;
  }

  public int ShapeId(ModelData_Shape theShape) {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_ShapeId(swigCPtr, ModelData_Shape.getCPtr(theShape));
    return ret;
  }

  /// <summary>
  /// Overload for a representation-level visitor, separate from the SubshapeVisitor overload above.
  /// C# chooses between them by the argument type.
  /// </summary>
  public void Accept(ModelData_Part.RepresentationVisitor theVisitor) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Accept__SWIG_1_0(swigCPtr, ModelData_Part.RepresentationVisitor.getCPtr(theVisitor));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// This Name and SetName, which take no subshape, act on the representation itself and not on one
  /// of its subshapes.
  /// </summary>
  public Base_UTF16String Name() {
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Name__SWIG_1_0(swigCPtr), true);
    return ret;
  }

  public void SetName(Base_UTF16String theName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SetName__SWIG_1_0(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Yields a new owning wrapper of this type when the native cast returns a non-zero pointer, and
  /// null otherwise, so callers test for null before use.
  /// </summary>
  public static ModelData_BRepRepresentation Cast(ModelData_Representation theBase) {
    IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_Cast(ModelData_Representation.getCPtr(theBase));
    ModelData_BRepRepresentation ret = (cPtr == IntPtr.Zero) ? null : new ModelData_BRepRepresentation(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Creates a native representation with no shape argument, through the private marker
  /// constructor.
  /// </summary>
  public ModelData_BRepRepresentation() : this(new ModelData_BaseObject.initialized()) {
  }

  /// <summary>
  /// Steps over the layers of one subshape within one representation. The native iterator is
  /// created from both and is owned by this wrapper.
  /// </summary>
  public class LayerIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public LayerIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_BRepRepresentation.LayerIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// The finalizer passes false and deletes an owned native iterator if Dispose was never called.
    /// Dispose then suppresses finalization, so the delete is not attempted twice.
    /// </summary>
    ~LayerIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// There is no base Dispose to chain to, because the class derives only from Object. Clearing
    /// the flag and zeroing the handle under the lock make repeat calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BRepRepresentation_LayerIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public LayerIterator(ModelData_Shape theSubshape, ModelData_BRepRepresentation theRep) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BRepRepresentation_LayerIterator(ModelData_Shape.getCPtr(theSubshape), ModelData_BRepRepresentation.getCPtr(theRep)), true) {
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_LayerIterator_HasNext(swigCPtr);
      return ret;
    }

    /// <summary>
    /// Each call returns a fresh owning layer wrapper, or null for a zero pointer. The wrapper
    /// itself does not check HasNext first.
    /// </summary>
    public ModelData_Layer Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_LayerIterator_Next(swigCPtr);
      ModelData_Layer ret = (cPtr == IntPtr.Zero) ? null : new ModelData_Layer(cPtr, true);
      return ret;
    }

  }

  /// <summary>
  /// Same ownership and dispose pattern as LayerIterator, yielding the PMI data attached to one
  /// subshape.
  /// </summary>
  public class PMIDataIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public PMIDataIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_BRepRepresentation.PMIDataIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~PMIDataIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BRepRepresentation_PMIDataIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public PMIDataIterator(ModelData_Shape theSubshape, ModelData_BRepRepresentation theRep) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BRepRepresentation_PMIDataIterator(ModelData_Shape.getCPtr(theSubshape), ModelData_BRepRepresentation.getCPtr(theRep)), true) {
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_PMIDataIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_PMIData Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_PMIDataIterator_Next(swigCPtr);
      ModelData_PMIData ret = (cPtr == IntPtr.Zero) ? null : new ModelData_PMIData(cPtr, true);
      return ret;
    }

  }

  /// <summary>
  /// Walks the subshapes of a whole representation, not ones tied to a single subshape, so its
  /// constructor takes only the representation.
  /// </summary>
  public class SubshapeIterator : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    public SubshapeIterator(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_BRepRepresentation.SubshapeIterator obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~SubshapeIterator() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BRepRepresentation_SubshapeIterator(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public SubshapeIterator(ModelData_BRepRepresentation theRep) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BRepRepresentation_SubshapeIterator(ModelData_BRepRepresentation.getCPtr(theRep)), true) {
    }

    public bool HasNext() {
      bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SubshapeIterator_HasNext(swigCPtr);
      return ret;
    }

    public ModelData_Shape Next() {
      IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SubshapeIterator_Next(swigCPtr);
      ModelData_Shape ret = (cPtr == IntPtr.Zero) ? null : new ModelData_Shape(cPtr, true);
      return ret;
    }

  }

  /// <summary>
  /// Abstract base for managed subshape visitors. A subclass overrides Apply, and native code
  /// reaches that override through the director connection made in the constructor.
  /// </summary>
  public abstract class SubshapeVisitor : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;
    /// <summary>
    /// Both delegates are kept in fields so the garbage collector cannot reclaim them while native
    /// code can still call through them. The GCHandle made in SwigDirectorConnect is weak and does
    /// not keep them alive by itself.
    /// </summary>
    private SwigDelegateSubshapeVisitor_0 swigDelegate0;
    private SwigDelegateSubshapeVisitor_0_Dispatcher swigDelegate0dispatcher;

    public SubshapeVisitor(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    public static HandleRef getCPtr(ModelData_BRepRepresentation.SubshapeVisitor obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~SubshapeVisitor() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            EvdaRexCorePINVOKE.delete_evdarex_ModelData_BRepRepresentation_SubshapeVisitor_csharp(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    /// <summary>
    /// Creates the native visitor first, so swigCPtr is valid before SwigDirectorConnect passes it
    /// to the native connect call.
    /// </summary>
    public SubshapeVisitor() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_BRepRepresentation_SubshapeVisitor_csharp(), true) {
      SwigDirectorConnect();
    }

    private void SwigDirectorConnect() {
      // Stays zero, and the dispatcher field stays null, when no derived Apply is found. The
      // connect call then receives no callback.
      IntPtr swigDelegateSubshapeVisitor_0Handle_local = IntPtr.Zero;

      // Apply is connected only when reflection finds it implemented below SubshapeVisitor, with
      // the signature taken from swigMethodTypes0.
      if (SwigDerivedClassHasMethod("Apply", swigMethodTypes0)) {
        swigDelegate0 = new SwigDelegateSubshapeVisitor_0(SwigDirectorMethodApply);
        swigDelegate0dispatcher = new SwigDelegateSubshapeVisitor_0_Dispatcher(SwigDirectorApply_Dispatcher);
          // The weak handle lets native code refer to this instance's delegate as an IntPtr, which
          // the static dispatcher turns back into the delegate.
          GCHandle swigDelegateSubshapeVisitor_0Handle = GCHandle.Alloc(swigDelegate0, GCHandleType.Weak);
          swigDelegateSubshapeVisitor_0Handle_local = GCHandle.ToIntPtr(swigDelegateSubshapeVisitor_0Handle);
      }
      EvdaRexCorePINVOKE.evdarex_ModelData_BRepRepresentation_SubshapeVisitor_director_connect(swigCPtr, swigDelegate0dispatcher, swigDelegateSubshapeVisitor_0Handle_local);
    }

    /// <summary>
    /// Looks up an instance method of the runtime type by name and exact parameter types, public or
    /// not, and reports whether the class declaring it derives from SubshapeVisitor. Apply is
    /// abstract here, so any concrete subclass declares it somewhere below this class, and the
    /// result is true for every instantiable visitor.
    /// </summary>
    private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
      System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
      bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ModelData_BRepRepresentation.SubshapeVisitor));
      return hasDerivedMethod;
    }

    /// <summary>
    /// Runs on each native callback. A zero pointer becomes null; otherwise a new owning
    /// ModelData_Shape is created for that call and passed to Apply.
    /// </summary>
    private void SwigDirectorMethodApply(IntPtr theShape) {
      Apply((theShape == IntPtr.Zero) ? null : new ModelData_Shape(theShape, true));
    }

    public abstract void Apply(ModelData_Shape theShape);

    /// <summary>
    /// Parameter list used to find the overriding Apply by reflection. It must match
    /// Apply(ModelData_Shape) exactly for the lookup to find it.
    /// </summary>
    private static Type[] swigMethodTypes0 = new Type[]{ typeof(ModelData_Shape) };
    public delegate void SwigDelegateSubshapeVisitor_0(IntPtr theShape);
    /// <summary>
    /// The signature native code calls: the weak handle value from SwigDirectorConnect, followed by
    /// the shape pointer.
    /// </summary>
    public delegate void SwigDelegateSubshapeVisitor_0_Dispatcher(IntPtr swigDelegateSubshapeVisitor_0_Handle, IntPtr theShape);
    /// <summary>
    /// Static, so native code can call it without an instance. It recovers the visitor's delegate
    /// from the handle and invokes it, which forwards to SwigDirectorMethodApply on the right
    /// instance. The attribute marks the method as a native callback target for Mono.
    /// </summary>
    [EvdaRexCorePINVOKE.MonoPInvokeCallbackAttribute(typeof(SwigDelegateSubshapeVisitor_0_Dispatcher))]
    private static void SwigDirectorApply_Dispatcher(IntPtr swigDelegateSubshapeVisitor_0_Handle, IntPtr theShape) {
      GCHandle gcHandle = GCHandle.FromIntPtr(swigDelegateSubshapeVisitor_0_Handle);
      // Target is read from a weak handle, so it depends on swigDelegate0 still being referenced
      // by the visitor.
      SwigDelegateSubshapeVisitor_0 domainDelegate = (SwigDelegateSubshapeVisitor_0)gcHandle.Target;
      domainDelegate(theShape);
    }
  }

}

}
