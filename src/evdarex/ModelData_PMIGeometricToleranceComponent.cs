/*
 * Wraps a native geometric tolerance component, which holds a magnitude, a tolerance type and a
 * tolerance zone form, as a managed object. Every getter and setter forwards through swigCPtr to a
 * native call. Enum values cross the boundary as their int ordinals. Objects built from a
 * magnitude and a type own their native object and free it in Dispose. Objects built from a raw
 * pointer own it only when cMemoryOwn is true.
 */
namespace evdarex {

public class ModelData_PMIGeometricToleranceComponent : ModelData_PMISemanticElementComponent {
  /// <summary>
  /// Pointer typed as this class. The base class receives the upcast pointer from the constructor,
  /// so calls specific to this class must use this field.
  /// </summary>
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  public ModelData_PMIGeometricToleranceComponent(System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static System.Runtime.InteropServices.HandleRef getCPtr(ModelData_PMIGeometricToleranceComponent obj) {
    // A null wrapper maps to a zero handle, so it can still be passed to native calls.
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      // Zeroing swigCPtr below makes a second Dispose skip the delete. Clearing swigCMemOwn before
      // the delete stops this wrapper from freeing its native object twice.
      if(swigCPtr.Handle != System.IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIGeometricToleranceComponent(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// theType is sent as its enum ordinal, so Flatness becomes 6. The wrapper owns the new native
  /// object.
  /// </summary>
  public ModelData_PMIGeometricToleranceComponent(double theMagnitude, ModelData_PMIGeometricToleranceComponent.ToleranceType theType) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIGeometricToleranceComponent(theMagnitude, (int)theType), true) {
  }

  public static new int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_GetTypeId();
    return ret;
  }

  public void SetMagnitude(double theMagnitude) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_SetMagnitude(swigCPtr, theMagnitude);
  }

  public double Magnitude() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_Magnitude(swigCPtr);
    return ret;
  }

  public void SetToleranceZoneForm(ModelData_PMIGeometricToleranceComponent.ToleranceZoneFormType theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_SetToleranceZoneForm(swigCPtr, (int)theType);
  }

  public ModelData_PMIGeometricToleranceComponent.ToleranceZoneFormType ToleranceZoneForm() {
    // The int from native code is cast straight to the enum, so 3 reads as WithinACircle.
    ModelData_PMIGeometricToleranceComponent.ToleranceZoneFormType ret = (ModelData_PMIGeometricToleranceComponent.ToleranceZoneFormType)EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_ToleranceZoneForm(swigCPtr);
    return ret;
  }

  public void SetTypeOfTolerance(ModelData_PMIGeometricToleranceComponent.ToleranceType theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_SetTypeOfTolerance(swigCPtr, (int)theType);
  }

  public ModelData_PMIGeometricToleranceComponent.ToleranceType TypeOfTolerance() {
    ModelData_PMIGeometricToleranceComponent.ToleranceType ret = (ModelData_PMIGeometricToleranceComponent.ToleranceType)EvdaRexCorePINVOKE.evdarex_ModelData_PMIGeometricToleranceComponent_TypeOfTolerance(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Member order defines the int that is sent to and read from native code, so inserting or
  /// reordering members changes what is stored.
  /// </summary>
  public enum ToleranceType {
    UndefinedTolerance,
    Angularity,
    CircularRunout,
    Coaxiality,
    Concentricity,
    Cylindricity,
    Flatness,
    LineProfile,
    Parallelism,
    Perpendicularity,
    Position,
    Roundness,
    Straightness,
    SurfaceProfile,
    Symmetry,
    TotalRunout
  }

  public enum ToleranceZoneFormType {
    Undefined,
    CylindricalOrCircular,
    Spherical,
    WithinACircle,
    BetweenTwoConcentricCircles,
    BetweenTwoEquidistantCurves,
    WithinACylinder,
    BetweenTwoCoaxialCylinders,
    BetweenTwoEquidistantSurfaces,
    NonUniform
  }

}

}
