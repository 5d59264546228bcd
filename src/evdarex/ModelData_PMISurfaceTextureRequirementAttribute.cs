/*
 * Wraps a native surface texture requirement attribute: a surface parameter with a limit value,
 * plus precedence, specification limit, filter name, short and long wave filter values, evaluation
 * length and comparison rule. Each accessor is a single native call on swigCPtr. Enums cross as
 * int, and doubles and the unsigned precedence pass through unchanged. Only the filter name setter
 * checks for a pending native exception.
 */
namespace evdarex {

public class ModelData_PMISurfaceTextureRequirementAttribute : ModelData_PMISemanticAttribute {
  private System.Runtime.InteropServices.HandleRef swigCPtr;

  /// <summary>
  /// Ownership decides whether Dispose deletes the native attribute or only drops the handle.
  /// </summary>
  public ModelData_PMISurfaceTextureRequirementAttribute(global::System.IntPtr cPtr, bool cMemoryOwn) : base(EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new System.Runtime.InteropServices.HandleRef(this, cPtr);
  }

  public static System.Runtime.InteropServices.HandleRef getCPtr(ModelData_PMISurfaceTextureRequirementAttribute obj) {
    return (obj == null) ? new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Deletes only while owned, clears ownership first, and zeroes the handle, so repeated calls do
  /// no further native work.
  /// </summary>
  protected override void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != global::System.IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          EvdaRexCorePINVOKE.delete_evdarex_ModelData_PMISurfaceTextureRequirementAttribute(swigCPtr);
        }
        swigCPtr = new System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// SixteenPercent crosses as 0 and Max as 1.
  /// </summary>
  public enum ComparisonRuleType {
    SixteenPercent,
    Max
  }

  /// <summary>
  /// UndefinedLimit crosses as 0, Upper as 1 and Lower as 2.
  /// </summary>
  public enum SpecificationLimitType {
    UndefinedLimit,
    Upper,
    Lower
  }

  /// <summary>
  /// Members fall into numbered blocks: UndefinedParameter 0 and the R group 1 to 9, W 100 to 108,
  /// P 200 to 208, N 300 to 311. Integer division by 100 gives the block, for example Wa is 105 and
  /// 105 / 100 = 1. UndefinedParameter shares block 0 with the R group.
  /// </summary>
  public enum SurfaceParameterType {
    UndefinedParameter,
    Rp,
    Rv,
    Rz,
    Rc,
    Rt,
    Ra,
    Rq,
    Rsk,
    Rku,
    /// <summary>
    /// The explicit value restarts the count, and each later member adds one, so Wku is 108.
    /// </summary>
    Wp = 100,
    Wv,
    Wz,
    Wc,
    Wt,
    Wa,
    Wq,
    Wsk,
    Wku,
    /// <summary>
    /// P members run from 200 at Pp to 208 at Pku.
    /// </summary>
    Pp = 200,
    Pv,
    Pz,
    Pc,
    Pt,
    Pa,
    Pq,
    Psk,
    Pku,
    /// <summary>
    /// N1 to N12 run from 300 to 311.
    /// </summary>
    N1 = 300,
    N2,
    N3,
    N4,
    N5,
    N6,
    N7,
    N8,
    N9,
    N10,
    N11,
    N12
  }

  /// <summary>
  /// Creates and owns a native attribute with whatever values native code sets by default.
  /// </summary>
  public ModelData_PMISurfaceTextureRequirementAttribute() : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISurfaceTextureRequirementAttribute__SWIG_0(), true) {
  }

  /// <summary>
  /// Sets precedence, parameter and limit value at creation. The parameter is sent as its int
  /// value, for example Rz as 3 and Wa as 105.
  /// </summary>
  public ModelData_PMISurfaceTextureRequirementAttribute(uint thePrecedence, ModelData_PMISurfaceTextureRequirementAttribute.SurfaceParameterType theParameter, double theLimitValue) : this(EvdaRexCorePINVOKE.new_evdarex_ModelData_PMISurfaceTextureRequirementAttribute__SWIG_1(thePrecedence, (int)theParameter, theLimitValue), true) {
  }

  public static int GetTypeId() {
    int ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_GetTypeId();
    return ret;
  }

  /// <summary>
  /// The precedence is unsigned, so a negative value cannot be passed.
  /// </summary>
  public void SetPrecedence(uint thePrecedence) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetPrecedence(swigCPtr, thePrecedence);
  }

  public uint Precedence() {
    uint ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_Precedence(swigCPtr);
    return ret;
  }

  public void SetSpecificationLimit(ModelData_PMISurfaceTextureRequirementAttribute.SpecificationLimitType theLimit) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetSpecificationLimit(swigCPtr, (int)theLimit);
  }

  public ModelData_PMISurfaceTextureRequirementAttribute.SpecificationLimitType SpecificationLimit() {
    ModelData_PMISurfaceTextureRequirementAttribute.SpecificationLimitType ret = (ModelData_PMISurfaceTextureRequirementAttribute.SpecificationLimitType)EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SpecificationLimit(swigCPtr);
    return ret;
  }

  public void SetFilterName(Base_UTF16String theFilterName) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetFilterName(swigCPtr, Base_UTF16String.getCPtr(theFilterName));
    // Rethrows an exception that native code recorded while setting the filter name.
    if (EvdaRexCorePINVOKE.SWIGPendingException.Pending) throw EvdaRexCorePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a new owning wrapper on each call; disposing it frees that native string.
  /// </summary>
  public Base_UTF16String FilterName() {
    Base_UTF16String ret = new Base_UTF16String(EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_FilterName(swigCPtr), true);
    return ret;
  }

  public void SetShortWaveFilter(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetShortWaveFilter(swigCPtr, theValue);
  }

  public double ShortWaveFilter() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_ShortWaveFilter(swigCPtr);
    return ret;
  }

  public void SetLongWaveFilter(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetLongWaveFilter(swigCPtr, theValue);
  }

  public double LongWaveFilter() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_LongWaveFilter(swigCPtr);
    return ret;
  }

  public void SetSurfaceParameter(ModelData_PMISurfaceTextureRequirementAttribute.SurfaceParameterType theParameter) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetSurfaceParameter(swigCPtr, (int)theParameter);
  }

  public ModelData_PMISurfaceTextureRequirementAttribute.SurfaceParameterType SurfaceParameter() {
    // The native int is cast without a range check, so a number that names no member comes back as
    // that raw value.
    ModelData_PMISurfaceTextureRequirementAttribute.SurfaceParameterType ret = (ModelData_PMISurfaceTextureRequirementAttribute.SurfaceParameterType)EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SurfaceParameter(swigCPtr);
    return ret;
  }

  public void SetEvaluationLength(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetEvaluationLength(swigCPtr, theValue);
  }

  public double EvaluationLength() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_EvaluationLength(swigCPtr);
    return ret;
  }

  public void SetComparisonRule(ModelData_PMISurfaceTextureRequirementAttribute.ComparisonRuleType theRule) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetComparisonRule(swigCPtr, (int)theRule);
  }

  public ModelData_PMISurfaceTextureRequirementAttribute.ComparisonRuleType ComparisonRule() {
    ModelData_PMISurfaceTextureRequirementAttribute.ComparisonRuleType ret = (ModelData_PMISurfaceTextureRequirementAttribute.ComparisonRuleType)EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_ComparisonRule(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Stored as given; this wrapper does not check the value against the specification limit or the
  /// parameter.
  /// </summary>
  public void SetLimitValue(double theValue) {
    EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_SetLimitValue(swigCPtr, theValue);
  }

  public double LimitValue() {
    double ret = EvdaRexCorePINVOKE.evdarex_ModelData_PMISurfaceTextureRequirementAttribute_LimitValue(swigCPtr);
    return ret;
  }
}
}
