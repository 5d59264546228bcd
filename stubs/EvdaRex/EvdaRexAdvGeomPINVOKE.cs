// Stand-in for the CAD kernel's native entry points (advanced geometry): the P/Invoke class of
// the evdarex wrappers, with no native library behind it. Each entry point is one line over the
// kernel stand-in's table of native objects (EvdaRexKernel); the surface follows from the
// wrappers' call sites.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using static evdarex.EvdaRexKernel;

namespace evdarex
{
    /// <summary>
    /// The native entry points of the advanced geometry module (simplifier and projector), answered by the kernel stand-in.
    /// </summary>
    internal static class EvdaRexAdvGeomPINVOKE
    {
        /// <summary>
        /// A native error or an exception thrown in a callback, kept until the wrapper rethrows it.
        /// </summary>
        public static class SWIGPendingException
        {
            public static bool Pending
            {
                get { return EvdaRexKernel.Pending; }
            }

            public static Exception Retrieve()
            {
                return EvdaRexKernel.Retrieve();
            }
        }

        /// <summary>
        /// Marks the static methods native code calls back.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        public sealed class MonoPInvokeCallbackAttribute : Attribute
        {
            public MonoPInvokeCallbackAttribute(Type theDelegateType)
            {
            }
        }

        public static bool ModelProjector_ProjectedModel_CurveIterator_HasNext(HandleRef a1) => HasNext(a1);
        public static IntPtr ModelProjector_ProjectedModel_CurveIterator_Next(HandleRef a1) => Next(a1, true);
        public static IntPtr ModelProjector_ProjectedModel_ProjectionPlane(HandleRef a1) => GetObj(a1, "ProjectionPlane", "ModelData_Plane", true, true);
        public static bool ModelProjector_ProjectorParameters_AllowConcurrency(HandleRef a1) => Get<bool>(a1, "AllowConcurrency");
        public static IntPtr ModelProjector_ProjectorParameters_BodyNameFormer(HandleRef a1) => GetObj(a1, "BodyNameFormer", "SWIGTYPE_p_std__shared_ptrT_evdarex__ModelProjector_BodyNameFormer_t", false, false);
        public static bool ModelProjector_ProjectorParameters_DiscardSmoothEdges(HandleRef a1) => Get<bool>(a1, "DiscardSmoothEdges");
        public static int ModelProjector_ProjectorParameters_Mode(HandleRef a1) => Get<int>(a1, "Mode");
        public static bool ModelProjector_ProjectorParameters_ProcessImplicitIntersections(HandleRef a1) => Get<bool>(a1, "ProcessImplicitIntersections");
        public static void ModelProjector_ProjectorParameters_SetAllowConcurrency(HandleRef a1, bool a2) => Set(a1, "AllowConcurrency", a2);
        public static void ModelProjector_ProjectorParameters_SetBodyNameFormer(HandleRef a1, HandleRef a2) => Set(a1, "BodyNameFormer", a2);
        public static void ModelProjector_ProjectorParameters_SetDiscardSmoothEdges(HandleRef a1, bool a2) => Set(a1, "DiscardSmoothEdges", a2);
        public static void ModelProjector_ProjectorParameters_SetMode(HandleRef a1, int a2) => Set(a1, "Mode", a2);
        public static void ModelProjector_ProjectorParameters_SetProcessImplicitIntersections(HandleRef a1, bool a2) => Set(a1, "ProcessImplicitIntersections", a2);
        public static void ModelProjector_ProjectorParameters_SetSmoothEdgeAngle(HandleRef a1, double a2) => Set(a1, "SmoothEdgeAngle", a2);
        public static double ModelProjector_ProjectorParameters_SmoothEdgeAngle(HandleRef a1) => Get<double>(a1, "SmoothEdgeAngle");
        public static void ModelProjector_Projector_LoadModel(HandleRef a1, HandleRef a2) => Record(a1, "LoadModel", a2);
        public static IntPtr ModelProjector_Projector_Parameters(HandleRef a1) => GetObj(a1, "Parameters", "ModelProjector_ProjectorParameters", false, false);
        public static IntPtr ModelProjector_Projector_Perform__SWIG_0(HandleRef a1, HandleRef a2) => New("ModelProjector_ProjectedModel", "ProjectionPlane", a2);
        public static void ModelProjector_Projector_Perform__SWIG_1(HandleRef a1, HandleRef a2, HandleRef a3) => Record(a1, "Target", a3);
        public static void ModelProjector_Projector_SetParameters(HandleRef a1, HandleRef a2) => Set(a1, "Parameters", a2);
        public static double ModelSimplifier_HoleRemoverTool_DiagonalThreshold(HandleRef a1) => Get<double>(a1, "DiagonalThreshold");
        public static double ModelSimplifier_HoleRemoverTool_ExtentThreshold(HandleRef a1) => Get<double>(a1, "ExtentThreshold");
        public static IntPtr ModelSimplifier_HoleRemoverTool_Perform(HandleRef a1, HandleRef a2) => ToolPerform(a1, a2);
        public static bool ModelSimplifier_HoleRemoverTool_PerformInterferenceCheck(HandleRef a1) => Get<bool>(a1, "PerformInterferenceCheck");
        public static IntPtr ModelSimplifier_HoleRemoverTool_PerformSwigExplicitModelSimplifier_HoleRemoverTool(HandleRef a1, HandleRef a2) => Ref(CopyModel(Obj(a2)));
        public static IntPtr ModelSimplifier_HoleRemoverTool_SWIGSmartPtrUpcast(IntPtr a1) => a1;
        public static void ModelSimplifier_HoleRemoverTool_SetDiagonalThreshold(HandleRef a1, double a2) => Set(a1, "DiagonalThreshold", a2);
        public static void ModelSimplifier_HoleRemoverTool_SetExtentThreshold(HandleRef a1, double a2) => Set(a1, "ExtentThreshold", a2);
        public static void ModelSimplifier_HoleRemoverTool_SetPerformInterferenceCheck(HandleRef a1, bool a2) => Set(a1, "PerformInterferenceCheck", a2);
        public static void ModelSimplifier_HoleRemoverTool_SetVolumeThreshold(HandleRef a1, double a2) => Set(a1, "VolumeThreshold", a2);
        public static double ModelSimplifier_HoleRemoverTool_VolumeThreshold(HandleRef a1) => Get<double>(a1, "VolumeThreshold");
        public static void ModelSimplifier_HoleRemoverTool_director_connect(HandleRef a1, Delegate a2, IntPtr a3) => Connect(a1, a2, a3);
        public static double ModelSimplifier_InternalFacesRemoverTool_AngularTolerance(HandleRef a1) => Get<double>(a1, "AngularTolerance");
        public static bool ModelSimplifier_InternalFacesRemoverTool_IsLinearToleranceRelative(HandleRef a1) => Get<bool>(a1, "IsLinearToleranceRelative");
        public static double ModelSimplifier_InternalFacesRemoverTool_LinearTolerance(HandleRef a1) => Get<double>(a1, "LinearTolerance");
        public static IntPtr ModelSimplifier_InternalFacesRemoverTool_Perform(HandleRef a1, HandleRef a2) => ToolPerform(a1, a2);
        public static IntPtr ModelSimplifier_InternalFacesRemoverTool_PerformSwigExplicitModelSimplifier_InternalFacesRemoverTool(HandleRef a1, HandleRef a2) => Ref(CopyModel(Obj(a2)));
        public static bool ModelSimplifier_InternalFacesRemoverTool_PreserveSharing(HandleRef a1) => Get<bool>(a1, "PreserveSharing");
        public static IntPtr ModelSimplifier_InternalFacesRemoverTool_SWIGSmartPtrUpcast(IntPtr a1) => a1;
        public static void ModelSimplifier_InternalFacesRemoverTool_SetAngularTolerance(HandleRef a1, double a2) => Set(a1, "AngularTolerance", a2);
        public static void ModelSimplifier_InternalFacesRemoverTool_SetIsLinearToleranceRelative(HandleRef a1, bool a2) => Set(a1, "IsLinearToleranceRelative", a2);
        public static void ModelSimplifier_InternalFacesRemoverTool_SetLinearTolerance(HandleRef a1, double a2) => Set(a1, "LinearTolerance", a2);
        public static void ModelSimplifier_InternalFacesRemoverTool_SetPreserveSharing(HandleRef a1, bool a2) => Set(a1, "PreserveSharing", a2);
        public static void ModelSimplifier_InternalFacesRemoverTool_director_connect(HandleRef a1, Delegate a2, IntPtr a3) => Connect(a1, a2, a3);
        public static int ModelSimplifier_MeshSimplifierParameters_DegreeOfSimplification(HandleRef a1) => Get<int>(a1, "DegreeOfSimplification");
        public static bool ModelSimplifier_MeshSimplifierParameters_ForceSimplification(HandleRef a1) => Get<bool>(a1, "ForceSimplification");
        public static double ModelSimplifier_MeshSimplifierParameters_MaxDeviation(HandleRef a1) => Get<double>(a1, "MaxDeviation");
        public static void ModelSimplifier_MeshSimplifierParameters_SetDegreeOfSimplification(HandleRef a1, int a2) => Set(a1, "DegreeOfSimplification", a2);
        public static void ModelSimplifier_MeshSimplifierParameters_SetForceSimplification(HandleRef a1, bool a2) => Set(a1, "ForceSimplification", a2);
        public static void ModelSimplifier_MeshSimplifierParameters_SetMaxDeviation(HandleRef a1, double a2) => Set(a1, "MaxDeviation", a2);
        public static IntPtr ModelSimplifier_MeshSimplifierTool_Parameters(HandleRef a1) => GetObj(a1, "Parameters", "ModelSimplifier_MeshSimplifierParameters", false, false);
        public static IntPtr ModelSimplifier_MeshSimplifierTool_Perform(HandleRef a1, HandleRef a2) => ToolPerform(a1, a2);
        public static IntPtr ModelSimplifier_MeshSimplifierTool_PerformSwigExplicitModelSimplifier_MeshSimplifierTool(HandleRef a1, HandleRef a2) => Ref(CopyModel(Obj(a2)));
        public static IntPtr ModelSimplifier_MeshSimplifierTool_SWIGSmartPtrUpcast(IntPtr a1) => a1;
        public static void ModelSimplifier_MeshSimplifierTool_SetParameters(HandleRef a1, HandleRef a2) => Set(a1, "Parameters", a2);
        public static void ModelSimplifier_MeshSimplifierTool_director_connect(HandleRef a1, Delegate a2, IntPtr a3) => Connect(a1, a2, a3);
        public static IntPtr ModelSimplifier_MeshSimplifier_Parameters(HandleRef a1) => GetObj(a1, "Parameters", "ModelSimplifier_MeshSimplifierParameters", false, false);
        public static IntPtr ModelSimplifier_MeshSimplifier_Perform__SWIG_0(HandleRef a1, HandleRef a2) => Ref(CopyModel(Obj(a2)));
        public static IntPtr ModelSimplifier_MeshSimplifier_Perform__SWIG_1(HandleRef a1, HandleRef a2) => Ref(Obj(a2));
        public static void ModelSimplifier_MeshSimplifier_SetParameters(HandleRef a1, HandleRef a2) => Set(a1, "Parameters", a2);
        public static void ModelSimplifier_ShapePredicate_director_connect(HandleRef a1, Delegate a2, IntPtr a3, Delegate a4, IntPtr a5) => Connect(a1, a2, a3, a4, a5);
        public static IntPtr ModelSimplifier_SimplifierBuilder_CreatePipeline(HandleRef a1) => New("ModelSimplifier_Simplifier", "Level", Get<int>(a1, "Level"), "FeatureSize", Get<int>(a1, "FeatureSize"));
        public static int ModelSimplifier_SimplifierBuilder_FeatureSize(HandleRef a1) => Get<int>(a1, "FeatureSize");
        public static int ModelSimplifier_SimplifierBuilder_Level(HandleRef a1) => Get<int>(a1, "Level");
        public static void ModelSimplifier_SimplifierBuilder_SetFeatureSize(HandleRef a1, int a2) => Set(a1, "FeatureSize", a2);
        public static void ModelSimplifier_SimplifierBuilder_SetLevel(HandleRef a1, int a2) => Set(a1, "Level", a2);
        public static void ModelSimplifier_SimplifierBuilder_SetShapePredicate(HandleRef a1, HandleRef a2) => Set(a1, "ShapePredicate", a2);
        public static void ModelSimplifier_SimplifierTool_SetShapePredicate(HandleRef a1, HandleRef a2) => Set(a1, "ShapePredicate", a2);
        public static void ModelSimplifier_SimplifierTool_director_connect(HandleRef a1, Delegate a2, IntPtr a3) => Connect(a1, a2, a3);
        public static IntPtr ModelSimplifier_Simplifier_AddTool(HandleRef a1, HandleRef a2) { Add(a1, "Tool", a2); return Ref(Obj(a1)); }
        public static IntPtr ModelSimplifier_Simplifier_Perform(HandleRef a1, HandleRef a2) => SimplifierPerform(a1, a2);
        public static IntPtr ModelSimplifier_SmallBodiesRemoverTool_Perform(HandleRef a1, HandleRef a2) => ToolPerform(a1, a2);
        public static IntPtr ModelSimplifier_SmallBodiesRemoverTool_PerformSwigExplicitModelSimplifier_SmallBodiesRemoverTool(HandleRef a1, HandleRef a2) => Ref(CopyModel(Obj(a2)));
        public static bool ModelSimplifier_SmallBodiesRemoverTool_RemovalIsVisualQualityAware(HandleRef a1) => Get<bool>(a1, "RemovalIsVisualQualityAware");
        public static IntPtr ModelSimplifier_SmallBodiesRemoverTool_SWIGSmartPtrUpcast(IntPtr a1) => a1;
        public static void ModelSimplifier_SmallBodiesRemoverTool_SetRemovalIsVisualQualityAware(HandleRef a1, bool a2) => Set(a1, "RemovalIsVisualQualityAware", a2);
        public static void ModelSimplifier_SmallBodiesRemoverTool_SetThreshold(HandleRef a1, double a2) => Set(a1, "Threshold", a2);
        public static void ModelSimplifier_SmallBodiesRemoverTool_SetVisualQualityThreshold(HandleRef a1, double a2) => Set(a1, "VisualQualityThreshold", a2);
        public static double ModelSimplifier_SmallBodiesRemoverTool_Threshold(HandleRef a1) => Get<double>(a1, "Threshold");
        public static double ModelSimplifier_SmallBodiesRemoverTool_VisualQualityThreshold(HandleRef a1) => Get<double>(a1, "VisualQualityThreshold");
        public static void ModelSimplifier_SmallBodiesRemoverTool_director_connect(HandleRef a1, Delegate a2, IntPtr a3) => Connect(a1, a2, a3);
        public static void delete_ModelProjector_ProjectedModel(HandleRef a1) => Delete(a1);
        public static void delete_ModelProjector_ProjectedModel_CurveIterator(HandleRef a1) => Delete(a1);
        public static void delete_ModelProjector_Projector(HandleRef a1) => Delete(a1);
        public static void delete_ModelProjector_ProjectorParameters(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_HoleRemoverTool_csharp(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_InternalFacesRemoverTool_csharp(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_MeshSimplifier(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_MeshSimplifierParameters(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_MeshSimplifierTool_csharp(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_ShapePredicate_csharp(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_Simplifier(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_SimplifierBuilder(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_SimplifierTool_csharp(HandleRef a1) => Delete(a1);
        public static void delete_ModelSimplifier_SmallBodiesRemoverTool_csharp(HandleRef a1) => Delete(a1);
        public static IntPtr new_ModelProjector_ProjectedModel_CurveIterator(HandleRef a1) => Iter("ModelProjector_ProjectedModel.CurveIterator", "Curve", a1);
        public static IntPtr new_ModelProjector_Projector() => New("ModelProjector_Projector");
        public static IntPtr new_ModelProjector_ProjectorParameters() => New("ModelProjector_ProjectorParameters");
        public static IntPtr new_ModelSimplifier_HoleRemoverTool_csharp() => New("ModelSimplifier_HoleRemoverTool");
        public static IntPtr new_ModelSimplifier_InternalFacesRemoverTool_csharp() => New("ModelSimplifier_InternalFacesRemoverTool");
        public static IntPtr new_ModelSimplifier_MeshSimplifier() => New("ModelSimplifier_MeshSimplifier");
        public static IntPtr new_ModelSimplifier_MeshSimplifierParameters() => New("ModelSimplifier_MeshSimplifierParameters");
        public static IntPtr new_ModelSimplifier_MeshSimplifierTool_csharp() => New("ModelSimplifier_MeshSimplifierTool");
        public static IntPtr new_ModelSimplifier_ShapePredicate_csharp() => New("ModelSimplifier_ShapePredicate");
        public static IntPtr new_ModelSimplifier_Simplifier() => New("ModelSimplifier_Simplifier");
        public static IntPtr new_ModelSimplifier_SimplifierBuilder() => New("ModelSimplifier_SimplifierBuilder");
        public static IntPtr new_ModelSimplifier_SimplifierTool_csharp() => New("ModelSimplifier_SimplifierTool");
        public static IntPtr new_ModelSimplifier_SmallBodiesRemoverTool_csharp() => New("ModelSimplifier_SmallBodiesRemoverTool");
    }
}
