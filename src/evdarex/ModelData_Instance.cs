/*
 * Wraps a native scene-graph instance node that refers to another element and can carry a
 * transformation and a reference configuration name. Lifetime follows the same pattern as the
 * other wrappers: the pointer constructor stores the handle, and Dispose deletes the native object
 * only when it is owned. Reference resolves the referred element by running a
 * ModelData_Model.ElementIterator over this instance and taking its first item. Accept uses it to
 * descend into that element during visitor traversal. Constructors that take a name or a
 * transformation rethrow any pending native exception.
 */
namespace evdarex {

public class ModelData_Instance : ModelData_SceneGraphElement {
  /// <summary>
  /// Native pointer for this type, while the base holds the upcast pointer. Dispose zeroes it.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  public ModelData_Instance(System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_Instance_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so the native constructors and setters below receive a
  /// zero pointer instead of a managed exception.
  /// </summary>
  public static System.Runtime.InteropServices.HandleRef getCPtr(ModelData_Instance obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs under a lock. The ownership flag is cleared before the delete and the handle is zeroed
  /// after it, so a second call does not delete again before reaching base.Dispose.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_Instance(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Builds a new iterator on each call and returns its first element, or null if the iterator has
  /// none. The loop body returns on its first pass, so Next is called at most once.
  /// </summary>
  public ModelData_SceneGraphElement Reference() {
    ModelData_Model.ElementIterator it = new ModelData_Model.ElementIterator(this);
    while (it.HasNext()) {
      return it.Next();
    }
    return null;
  }

  /// <summary>
  /// VisitEnter decides whether to descend; on false the referenced element is skipped. VisitLeave
  /// runs either way, so enter and leave calls stay paired. Reference() is evaluated twice,
  /// creating a fresh iterator each time.
  /// </summary>
  public override void Accept(ModelData_Model.ElementVisitor theVisitor) {
    if (theVisitor.VisitEnter(this)) {
      if (Reference() != null) {
        Reference().Accept(theVisitor);
      }
    }
    theVisitor.VisitLeave(this);
  }

  private ModelData_Instance(ModelData_BaseObject.initialized arg0) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Instance__SWIG_0(ModelData_BaseObject.initialized.getCPtr(arg0)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Instance(Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Instance__SWIG_1(Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Instance(ModelData_SceneGraphElement theElement, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Instance__SWIG_2(ModelData_SceneGraphElement.getCPtr(theElement), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Element-only form; unlike the other public constructors, it has no pending-exception check.
  /// </summary>
  public ModelData_Instance(ModelData_SceneGraphElement theElement) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Instance__SWIG_3(ModelData_SceneGraphElement.getCPtr(theElement)), true) {
  }

  /// <summary>
  /// Element, transformation and name together. A null argument reaches native code as a zero
  /// handle through getCPtr.
  /// </summary>
  public ModelData_Instance(ModelData_SceneGraphElement theElement, ModelData_Transformation theTrsf, Base_UTF16String theName) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Instance__SWIG_4(ModelData_SceneGraphElement.getCPtr(theElement), ModelData_Transformation.getCPtr(theTrsf), Base_UTF16String.getCPtr(theName)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public ModelData_Instance(ModelData_SceneGraphElement theElement, ModelData_Transformation theTrsf) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_Instance__SWIG_5(ModelData_SceneGraphElement.getCPtr(theElement), ModelData_Transformation.getCPtr(theTrsf)), true) {
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// No pending-exception check follows this setter, unlike SetTransformation.
  /// </summary>
  public void SetReference(ModelData_SceneGraphElement theElement) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Instance_SetReference(swigCPtr, ModelData_SceneGraphElement.getCPtr(theElement));
  }

  public void SetTransformation(ModelData_Transformation theTrsf) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Instance_SetTransformation(swigCPtr, ModelData_Transformation.getCPtr(theTrsf));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public bool HasTransformation() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_Instance_HasTransformation(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Always wraps the returned pointer without a zero test, unlike ReferenceBaseConfiguration.
  /// HasTransformation is the separate query for whether one is present.
  /// </summary>
  public ModelData_Transformation Transformation() {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Instance_Transformation(swigCPtr);
    ModelData_Transformation ret = new ModelData_Transformation(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Returns null for a zero pointer. The result is typed as the base ModelData_SceneGraphElement
  /// wrapper, so a Cast method such as ModelData_Instance.Cast is needed to narrow it.
  /// </summary>
  public ModelData_SceneGraphElement ReferenceBaseConfiguration() {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Instance_ReferenceBaseConfiguration(swigCPtr);
    ModelData_SceneGraphElement ret = (cPtr == System.IntPtr.Zero) ? null : new ModelData_SceneGraphElement(cPtr, true);
    return ret;
  }

  public void SetReferenceConfigurationName(Base_UTF16String theName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_Instance_SetReferenceConfigurationName(swigCPtr, Base_UTF16String.getCPtr(theName));
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  public Base_UTF16String ReferenceConfigurationName() {
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_ModelData_Instance_ReferenceConfigurationName(swigCPtr), true);
    return ret;
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_Instance_GetTypeId();
    return ret;
  }

  /// <summary>
  /// Returns null when the native cast gives a zero pointer. Otherwise it returns a new owning
  /// wrapper, separate from theBase.
  /// </summary>
  public static ModelData_Instance Cast(ModelData_SceneGraphElement theBase) {
    System.IntPtr cPtr = EvdaRexCorePINVOKE.evdarex_ModelData_Instance_Cast(ModelData_SceneGraphElement.getCPtr(theBase));
    ModelData_Instance ret = (cPtr == System.IntPtr.Zero) ? null : new ModelData_Instance(cPtr, true);
    return ret;
  }

  /// <summary>
  /// Creates and owns a new native instance through the private initialized constructor.
  /// </summary>
  public ModelData_Instance() : this(new ModelData_BaseObject.initialized()) {
  }
}
}
