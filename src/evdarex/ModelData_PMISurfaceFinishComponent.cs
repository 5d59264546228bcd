/*
 * Wraps a native surface finish component whose material removal rule, lay direction, all-around
 * flag and manufacturing method text are held on the native side. Each getter and setter is a
 * direct native call through swigCPtr. Enum values cross as int and are cast back on return.
 */
namespace evdarex {

public class ModelData_PMISurfaceFinishComponent : ModelData_PMISemanticElementComponent {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  /// <summary>
  /// An owning wrapper deletes the native component in Dispose. A non-owning wrapper, such as the
  /// one the visitor callback creates, only drops its handle.
  /// </summary>
  public ModelData_PMISurfaceFinishComponent(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static System.Runtime.InteropServices.HandleRef getCPtr(ModelData_PMISurfaceFinishComponent obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes only while owned, then zeroes the handle so that further calls do nothing beyond the
  /// base release.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISurfaceFinishComponent(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// Values cross as their int positions, from Undefined at 0 to Radial at 7. An int from native
  /// code outside that range still casts without error.
  /// </summary>
  public enum LayDirectionType {
    Undefined,
    Parallel,
    Multidirectional,
    Perpendicular,
    Circular,
    Particulate,
    Crossed,
    Radial
  }

  public enum MaterialRemovalType {
    Any,
    Required,
    Prohibited
  }

  /// <summary>
  /// Both constructors create and own a new native component; the second also sets the material
  /// removal rule at creation.
  /// </summary>
  public ModelData_PMISurfaceFinishComponent() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISurfaceFinishComponent__SWIG_0(), true) {
  }

  public ModelData_PMISurfaceFinishComponent(ModelData_PMISurfaceFinishComponent.MaterialRemovalType theValue) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISurfaceFinishComponent__SWIG_1((int)theValue), true) {
  }

  /// <summary>
  /// Static: the type id comes from native code with no instance needed.
  /// </summary>
  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_GetTypeId();
    return ret;
  }

  public void SetMaterialRemoval(ModelData_PMISurfaceFinishComponent.MaterialRemovalType theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_SetMaterialRemoval(swigCPtr, (int)theValue);
  }

  public ModelData_PMISurfaceFinishComponent.MaterialRemovalType MaterialRemoval() {
    // The native int is cast without a range check, so a number that names no member comes back as
    // that raw value.
    ModelData_PMISurfaceFinishComponent.MaterialRemovalType ret = (ModelData_PMISurfaceFinishComponent.MaterialRemovalType)EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_MaterialRemoval(swigCPtr);
    return ret;
  }

  public void SetLayDirection(ModelData_PMISurfaceFinishComponent.LayDirectionType theDirection) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_SetLayDirection(swigCPtr, (int)theDirection);
  }

  public ModelData_PMISurfaceFinishComponent.LayDirectionType LayDirection() {
    ModelData_PMISurfaceFinishComponent.LayDirectionType ret = (ModelData_PMISurfaceFinishComponent.LayDirectionType)EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_LayDirection(swigCPtr);
    return ret;
  }

  public void SetIsAllAround(bool theAllAroundFlag) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_SetIsAllAround(swigCPtr, theAllAroundFlag);
  }

  public bool IsAllAround() {
    bool ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_IsAllAround(swigCPtr);
    return ret;
  }

  public void SetManufacturingMethod(Base_UTF16String theMethod) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_SetManufacturingMethod(swigCPtr, Base_UTF16String.getCPtr(theMethod));
    // Rethrows an exception that native code recorded while setting the text.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a new owning wrapper on each call, so disposing it frees that native string copy.
  /// </summary>
  public Base_UTF16String ManufacturingMethod() {
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceFinishComponent_ManufacturingMethod(swigCPtr), true);
    return ret;
  }
}
}
