/*
 * Wraps a native dimension component that stores a nominal value as a double and a DimensionType
 * kind. The constructor takes only the nominal value. The kind is set afterwards with
 * SetTypeOfDimension and read with TypeOfDimension, and it crosses the native boundary as an int.
 */
using System;
using System.Runtime.InteropServices;

namespace evdarex {

public class ModelData_PMIDimensionComponent : ModelData_PMISemanticElementComponent {
  private HandleRef swigCPtr;

  public ModelData_PMIDimensionComponent(IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMIDimensionComponent_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  public static HandleRef getCPtr(ModelData_PMIDimensionComponent obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  protected override void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMIDimensionComponent(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  public ModelData_PMIDimensionComponent(double theNominalValue) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMIDimensionComponent(theNominalValue), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDimensionComponent_GetTypeId();
    return ret;
  }

  public void SetNominalValue(double theNominalValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDimensionComponent_SetNominalValue(swigCPtr, theNominalValue);
  }

  public double NominalValue() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMIDimensionComponent_NominalValue(swigCPtr);
    return ret;
  }

  public void SetTypeOfDimension(ModelData_PMIDimensionComponent.DimensionType theType) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMIDimensionComponent_SetTypeOfDimension(swigCPtr, (int)theType);
  }

  public ModelData_PMIDimensionComponent.DimensionType TypeOfDimension() {
    // The native int is cast to the enum without a check, so an unknown value comes back as an
    // unnamed DimensionType number rather than as an error.
    ModelData_PMIDimensionComponent.DimensionType ret = (ModelData_PMIDimensionComponent.DimensionType)EvdaRexCorePINVOKE.evdarex_ModelData_PMIDimensionComponent_TypeOfDimension(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Undefined is fixed at 0, and each later member counts up by one in declaration order. For
  /// example, Radius is 4 and CurvedDistance is 17. The ints sent to native code depend on this
  /// order, so inserting or reordering members changes what is sent.
  /// </summary>
  public enum DimensionType {
    Undefined = 0,
    CurveLength,
    Diameter,
    SphericalDiameter,
    Radius,
    SphericalRadius,
    ToroidalMinorDiameter,
    ToroidalMajorDiameter,
    ToroidalMinorRadius,
    ToroidalMajorRadius,
    ToroidalHighMajorDiameter,
    ToroidalLowMajorDiameter,
    ToroidalHighMajorRadius,
    ToroidalLowMajorRadius,
    Thickness,
    Angular,
    LinearDistance,
    CurvedDistance
  }

}

}
